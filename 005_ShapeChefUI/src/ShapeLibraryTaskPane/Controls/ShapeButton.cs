/*
 * Draws one library shape as a clickable tile and decides whether that shape falls inside the
 * trial allowance. The constructor checks its arguments, stores the shape, subscribes to the
 * shape's property changes and sets a 120 by 50 raw size; Dispose removes that subscription.
 * Painting passes the shape, bounds, state flags and the result of IsAvailableInTrial to the color
 * provider. Trial availability follows one of two rules: a per-category limit inherited up the
 * category tree, or a count of capped shapes in earlier categories compared with a library-wide
 * total.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;


namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls
{
	/// <summary>
	/// Displays an IShape model element in the ShapeLibraryTaskPane.
	/// </summary>
	internal sealed class ShapeButton :
		VisualElement
	{
	    /// <summary>
	    /// Every paint call goes through this provider; the constructor rejects null, so OnPaint
	    /// never checks it.
	    /// </summary>
	    private IColorProvider m_shapeRenderer;
        /// <summary>
        /// Changed only by SetHighlighted and ClearHighlighted, and passed to DrawShape as the
        /// highlight flag.
        /// </summary>
        private bool m_isHighlighted;
        private IShape m_shape;

		/// <summary>
		/// Initializes a new instance of the ShapeButton class
		/// with the specified parent, shape and renderer.
		/// </summary>
		/// <param name="parent">The CategoryControl containing the shape.</param>
		/// <param name="shape">The shape.</param>
		/// <param name="shapeRenderer">The shape renderer.</param>
		public ShapeButton( CategoryControl parent, IShape shape, IColorProvider shapeRenderer )
			: base( parent )
		{
			if( parent == null )
			{
				throw new ArgumentNullException( "parent" );
			}
			if( shape == null )
			{
				throw new ArgumentNullException( "shape" );
			}
			if( shapeRenderer == null )
			{
				throw new ArgumentNullException( "shapeRenderer" );
			}
            // The shape must be stored before RegisterEvents, which subscribes through GetShape().
            SetShape(shape);
		    m_shapeRenderer = shapeRenderer;
            RegisterEvents();
			rawBounds = new RectangleF( 0, 0, 120, 50 );
		}

	    public override bool IsFocusable()
	    {
	        return IsEffectivelyEnabled();
	    }

        /// <summary>
        /// Gets the object represented by the ShapeButton.
        /// </summary>
	    public IShape GetShape()
	    {
	        return m_shape;
	    }

	    private void SetShape(IShape shape)
	    {
	        m_shape = shape;
	    }


        /// <summary>
        /// Determines whether the shape is available in the trial
        /// </summary>
        /// <returns>
        /// bool indicates whether the shape is available
        /// </returns>
        public bool IsAvailableInTrial()
        {
            // Without a CategoryContainer host, or when the host ignores ownership, control falls
            // through to return true and the shape counts as available.
            var parent = GetHostControl() as CategoryContainer;
            if (parent != null && !parent.IsOwnershipIgnored())
            {
                int shapeIndex = GetShape().Index;
                // Shapes whose root category carries this fixed LastModifiedBy value use only the
                // inherited per-category limit: with a limit of 3, indexes 0 to 2 are available
                // and 3 onward are not, and a limit of -1 makes every index available.
                if (GetShape().Category.RootCategory.LastModifiedBy == "Microsoft")
                {
                    // Trial limit inherited from the category tree
                    int shapeTotal = GetCategoryTrialLimit(GetShape().Category);
                    // Check to see if this Shape is before the total in the list, we're available otherwise we're not available
                    return shapeTotal == -1 || shapeIndex < shapeTotal;
                }

                // An index at or beyond either library limit can never fit, so it is rejected
                // before any tree walk. If the shape's library is missing, both getters return 0
                // and any index fails here.
                if (shapeIndex >= GetTrialShapesPerCategory()
                    || shapeIndex >= GetTrialShapesTotal())
                {
                    return false;
                }
                // Counts capped shapes in the categories before this one, with the count capped at
                // the room left after this shape's index. Example with total 10, per-category 3
                // and index 2: the count is capped at 8; a count of 7 gives 9 < 10, which is
                // available, while 8 gives 10, which is not.
                return CountUntilShape(GetShape().Category,
                                       GetTrialShapesTotal() -
                                       shapeIndex,
                                       GetTrialShapesPerCategory(),
                                       true,
                                       "Microsoft") + shapeIndex <
                       GetTrialShapesTotal();
            }
            return true;
        }

        /// <summary>
        /// Follows shape, then category, then library, and returns 0 when any link is missing;
        /// GetTrialShapesPerCategory below does the same for the per-category value.
        /// </summary>
        private int GetTrialShapesTotal()
        {
            IShape shape = GetShape();
            if (shape != null)
            {
                ICategory category = shape.Category;
                if (category != null)
                {
                    IShapeLibrary shapeLibrary = category.ShapeLibrary;
                    if (shapeLibrary != null)
                    {
                        return shapeLibrary.TrialShapesTotal;
                    }
                }
            }
            return 0;
        }

        private int GetTrialShapesPerCategory()
        {
            IShape shape = GetShape();
            if (shape != null)
            {
                ICategory category = shape.Category;
                if (category != null)
                {
                    IShapeLibrary shapeLibrary = category.ShapeLibrary;
                    if (shapeLibrary != null)
                    {
                        return shapeLibrary.TrialShapesPerCategory;
                    }
                }
            }
            return 0;
        }

        public override void Dispose()
        {
            // Unsubscribes before base disposal, so the shape's event no longer refers to this
            // button.
            UnRegisterEvents();
            base.Dispose();
        }
	    public override void OnMouseEnter()
	    {
            UpdateTokens();
            base.OnMouseEnter();
	    }

        public override void OnMouseLeave()
	    {
            UpdateTokens();
            base.OnMouseLeave();
	    }

        public void SetHighlighted()
        {
            m_isHighlighted = true;
            UpdateTokens();
        }

        public void ClearHighlighted()
        {
            m_isHighlighted = false;
            UpdateTokens();
        }


        #region Paint

        protected override void OnPaint( PaintEventArgs e )
		{
                try
                {
                    // Availability is worked out again on every paint, walking the category tree
                    // each time; the edge flag is true for either the first or the last active
                    // child.
                    m_shapeRenderer.DrawShape(GetHostControl(), GetDisplayBounds(), e, GetShape(), null, 1, IsAvailableInTrial(),
                                              IsPressedState(), IsLastActiveChild() || IsFirstActiveChild(), Focused, m_isHighlighted, GetScale(), FontSizeScaleFactor);
                }
                catch (Exception ex)
                {
                    // A drawing failure is logged with the shape name and swallowed, so no
                    // exception leaves OnPaint.
                    Logger.Error("Error painting shape {0}", ex, GetShape().Name);    
                }
		}
        #endregion

        #region Item Enabling/Disabling

        protected override void OnPressedChanged()
	    {
            UpdateTokens();
            base.OnPressedChanged();
	    }

        #endregion

        #region Utility
        //Recurses into parents to find max trial shapes per category, defaults to shapeLibrary's value if it isn't smaller
	    protected int GetCategoryTrialLimit(ICategory category)
        {
            // A null category, reached by walking past the root, falls back to the library's
            // per-category value.
            if (category == null)
                return GetTrialShapesPerCategory();
            // Values below -1 mean inherit: a category holding -2 under a parent holding 5 yields
            // 5. Values of -1 and above are returned as they are, and the caller reads -1 as
            // unlimited.
            if (category.TrialShapesPerCategory < -1)
                return GetCategoryTrialLimit(category.ParentCategory);
            return category.TrialShapesPerCategory;
        }

	    /// <summary>
	    /// Counts a whole subtree, nested categories first and then the category's own shapes, each
	    /// category capped at maxShapesPerCategory; the result never exceeds maxShapesToCount. A
	    /// category whose LastModifiedBy equals lastModifiedBy is skipped along with its subtree,
	    /// while a null lastModifiedBy skips nothing. Example: with per-category 3, a category
	    /// holding 5 shapes and one child holding 2 gives 2 + 3 = 5.
	    /// </summary>
	    private static int CountUntilShapeSectionSubTree(ICategory category, int maxShapesToCount, int maxShapesPerCategory, string lastModifiedBy)
	    {
            int shapeCount = 0;
            if (maxShapesToCount > 0 && maxShapesPerCategory > 0)
            {
                // If the category didn't come from us do not step into it.
                if (lastModifiedBy == null || lastModifiedBy != category.LastModifiedBy)
                {
                	//check sub-tree of categories
                    foreach (ICategory cat in category.Categories)
                    {
                        // Each child gets only the budget still left, so the running total stops
                        // at the cap.
                        shapeCount += CountUntilShapeSectionSubTree(cat, maxShapesToCount - shapeCount, maxShapesPerCategory, lastModifiedBy);
                        if (shapeCount >= maxShapesToCount)
                        {
                            return maxShapesToCount;
                        }
                    }
                    shapeCount += Math.Min(category.Shapes.Count(), maxShapesPerCategory);

                    if (shapeCount >= maxShapesToCount)
                    {
                        return maxShapesToCount;
                    }
                }
            }
            return shapeCount;
	    }

        /// <summary>
        /// Counts capped shapes in categories that come before category: its own subcategories when
        /// checkCategories is true, then earlier siblings in the parent's or library's list, then,
        /// through recursion with checkCategories false, the earlier siblings of each ancestor. The
        /// ancestors' own shapes are not added. Returns at most maxShapesToCount, and 0 for a null
        /// category or a budget that is not positive.
        /// </summary>
        private static int CountUntilShape(ICategory category, int maxShapesToCount, int maxShapesPerCategory, bool checkCategories, string lastModifiedBy)
        {
            int shapeCount = 0;
            if (maxShapesToCount > 0 && maxShapesPerCategory > 0 && category != null)
            {
                // If the category didn't come from us, do not step into it.
                if (lastModifiedBy == null || lastModifiedBy != category.LastModifiedBy)
                {
                    //Check sub-tree of categories
                    if (checkCategories)
                    {
                        foreach (ICategory subCategory in category.Categories)
                        {
                            shapeCount += CountUntilShapeSectionSubTree(subCategory, maxShapesToCount - shapeCount, maxShapesPerCategory, lastModifiedBy);
                            if (shapeCount >= maxShapesToCount)
                            {
                                return maxShapesToCount;
                            }
                        }
                    }

                    //Check side, retrieve parent's categories
                    IEnumerable<ICategory> cats = null;
                    if (category.ParentCategory != null)
                        cats = category.ParentCategory.Categories;
                    else if (category.ShapeLibrary != null)
                        cats = category.ShapeLibrary.Categories;
                    if (cats != null)
                    {
                        foreach (ICategory cat in cats)
                        {
                            // Siblings are visited in list order up to this category, so later
                            // siblings never count.
                            if (cat == category)
                                break; //we reached the give category.  do not count it
                            shapeCount += CountUntilShapeSectionSubTree(cat, maxShapesToCount - shapeCount,
                                                                        maxShapesPerCategory, lastModifiedBy);
                            if (shapeCount >= maxShapesToCount)
                            {
                                return maxShapesToCount;
                            }
                        }
                        // The parent call counts the parent's own earlier siblings. For a
                        // top-level category ParentCategory is null and this call adds 0.
                        shapeCount += CountUntilShape(category.ParentCategory, maxShapesToCount - shapeCount,
                                                      maxShapesPerCategory, false, lastModifiedBy);
                    }
                }
            }
            return shapeCount;
        }

        #endregion


        #region Shape Model Events

        private void RegisterEvents()
        {
            GetShape().PropertiesChanged += OnShapePropertiesChanged;
        }

        private void UnRegisterEvents()
        {
            GetShape().PropertiesChanged -= OnShapePropertiesChanged;
        }


        private void OnShapePropertiesChanged(object sender, Lantevex.QuataTor.Common.Utilities.PropertyEvents.PropertiesChangedEventArgs<ShapeProperty> e)
        {
            // Other property changes are ignored; UpdateTokens is posted through
            // ExecuteOnUiThreadAsync rather than run on the thread that raised the event.
            if (e.Properties.Contains(ShapeProperty.Thumbnail) || e.Properties.Contains(ShapeProperty.Name))
            {
                ExecuteOnUiThreadAsync(() => UpdateTokens());
            }
        }

        #endregion
	}
}
