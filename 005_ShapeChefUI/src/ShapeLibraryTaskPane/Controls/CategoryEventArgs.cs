namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls
{
    using System;

    /// <summary>
    /// Carries the category control an event is raised for.
    /// </summary>
    internal sealed class CategoryEventArgs : EventArgs
    {
        private readonly CategoryControl _category;

        public CategoryEventArgs(CategoryControl category)
        {
            _category = category;
        }

        public CategoryControl GetCategory()
        {
            return _category;
        }
    }
}
