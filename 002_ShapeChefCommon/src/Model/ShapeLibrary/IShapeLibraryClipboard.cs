/*
 * Clipboard for categories and shapes. Each getter returns the item and reports through isCut
 * whether it was cut or copied.
 */
namespace Lantevex.QuataTor.Common.Model.ShapeLibrary {
    public interface IShapeLibraryClipboard {

        // Methods
        ICategory GetCategory(out bool isCut);
        IShape GetShape(out bool isCut);

        void SetCategory(ICategory category, bool isCut);
        void SetShape(IShape shape, bool isCut);

        bool ContainsCategory();
        bool ContainsShape();

        void Clear();
        /// <summary>
        /// All three overloads return a bool, so callers can tell whether clearing happened for the
        /// given library, category or shape.
        /// </summary>
        bool ClearIfDataBelongsTo(IShapeLibrary shapeLibrary);
        bool ClearIfDataBelongsTo(ICategory category);
        bool ClearIfDataBelongsTo(IShape shape);
    }
}
