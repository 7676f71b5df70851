namespace Lantevex.QuataTor.Common.Utilities.Collections
{
    /// <summary>
    /// Holds the comparison result for a particular item.
    /// </summary>
    /// <typeparam name="T">The type of item (in the collection) that is being compared.</typeparam>
    public class ComparisonResult<T>
    {
        /// <summary>
        /// Holds the modification type of the item.
        /// </summary>
        private ModificationType _modificationType;

        /// <summary>
        /// Holds the item in the baseline collection.
        /// </summary>
        private T _baselineItem;

        /// <summary>
        /// Holds the item in the revision collection.
        /// </summary>
        private T _revisionItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComparisonResult&lt;T&gt;"/> class.
        /// </summary>
        public ComparisonResult()
        {
        }

        /// <summary>
        /// Gets or sets the type of the modification.
        /// </summary>
        /// <value>The type of the modification.</value>
        public ModificationType ModificationType
        {
            // Holds the enum's zero value until set.
            get { return _modificationType; }
            set { _modificationType = value; }
        }

        /// <summary>
        /// Gets or sets the baseline item.
        /// </summary>
        /// <value>The baseline item.</value>
        public T BaselineItem
        {
            // Left at default(T) for Inserted results from CollectionDiffer, since there is no
            // baseline counterpart.
            get { return _baselineItem; }
            set { _baselineItem = value; }
        }

        /// <summary>
        /// Gets or sets the revision item.
        /// </summary>
        /// <value>The revision item.</value>
        public T RevisionItem
        {
            // Left at default(T) for Deleted results. Only results with ModificationType.None
            // carry both items.
            get { return _revisionItem; }
            set { _revisionItem = value; }
        }
    }
}
