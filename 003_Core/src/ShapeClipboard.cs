using System;

using Lantevex.QuataTor.Common.Model.ShapeLibrary;

/// <summary>
/// Holds a copied or cut shape or category of a shape library.
/// </summary>
internal sealed class ShapeClipboard : IShapeLibraryClipboard
{
  #region Fields (2)

  /// <summary>
  /// A single slot holds either a category or a shape. Setting one replaces the other, so both are
  /// never held at once.
  /// </summary>
  private Object _data;
  private Boolean _isCut;

  #endregion

  #region Public Methods

  /// <summary>
  /// Gets the category on the clipboard, or <c>null</c> if it holds none.
  /// </summary>
  /// <param name="isCut">Whether the category was cut.</param>
  public ICategory GetCategory(out Boolean isCut)
  {
    // isCut is reported even when the clipboard holds a shape instead, in which case the return
    // value is null.
    isCut = _isCut;
    return _data as ICategory;
  }

  /// <summary>
  /// Gets the shape on the clipboard, or <c>null</c> if it holds none.
  /// </summary>
  /// <param name="isCut">Whether the shape was cut.</param>
  public IShape GetShape(out Boolean isCut)
  {
    isCut = _isCut;
    return _data as IShape;
  }

  /// <summary>
  /// Puts a category on the clipboard.
  /// </summary>
  /// <param name="category">The category.</param>
  /// <param name="isCut">Whether the category was cut.</param>
  public void SetCategory(ICategory category, Boolean isCut)
  {
    _data = category;
    _isCut = isCut;
  }

  /// <summary>
  /// Puts a shape on the clipboard.
  /// </summary>
  /// <param name="shape">The shape.</param>
  /// <param name="isCut">Whether the shape was cut.</param>
  public void SetShape(IShape shape, Boolean isCut)
  {
    _data = shape;
    _isCut = isCut;
  }

  /// <summary>
  /// Determines whether the clipboard holds a category.
  /// </summary>
  public Boolean ContainsCategory()
  {
    return _data is ICategory;
  }

  /// <summary>
  /// Determines whether the clipboard holds a shape.
  /// </summary>
  public Boolean ContainsShape()
  {
    return _data is IShape;
  }

  /// <summary>
  /// Empties the clipboard.
  /// </summary>
  public void Clear()
  {
    _data = null;
    _isCut = false;
  }

  /// <summary>
  /// Empties the clipboard if its content belongs to the <paramref name="shapeLibrary"/>.
  /// </summary>
  /// <param name="shapeLibrary">The shape library.</param>
  public Boolean ClearIfDataBelongsTo(IShapeLibrary shapeLibrary)
  {
    if (_data == null) return false;

    ICategory category = _data as ICategory;
    // Comparison by reference. A shape whose Category is null is never treated as part of any
    // library.
    if (category != null && category.ShapeLibrary == shapeLibrary)
    {
      Clear();
      return true;
    }

    IShape shape = _data as IShape;
    if (shape != null && shape.Category != null && shape.Category.ShapeLibrary == shapeLibrary)
    {
      Clear();
      return true;
    }

    return false;
  }

  /// <summary>
  /// Empties the clipboard if its content is or lies within the <paramref name="category"/>.
  /// </summary>
  /// <param name="category">The category.</param>
  public Boolean ClearIfDataBelongsTo(ICategory category)
  {
    if (_data == null) return false;

    // The Object cast forces reference identity and bypasses any overloaded == on the interfaces.
    // The category itself counts as belonging.
    if (_data == (Object)category)
    {
      Clear();
      return true;
    }

    // A held category is cleared only if it lies under the given one. A different, unrelated
    // category stays on the clipboard.
    ICategory dataCategory = _data as ICategory;
    if (dataCategory != null)
    {
      if (dataCategory.IsDescendantOf(category))
      {
        Clear();
        return true;
      }
      return false;
    }

    IShape dataShape = _data as IShape;
    if (dataShape != null)
    {
      if (dataShape.IsDescendantOf(category))
      {
        Clear();
        return true;
      }
      return false;
    }

    return false;
  }

  /// <summary>
  /// Empties the clipboard if it holds the <paramref name="shape"/>.
  /// </summary>
  /// <param name="shape">The shape.</param>
  public Boolean ClearIfDataBelongsTo(IShape shape)
  {
    // Only the same instance counts, so an equal but distinct shape leaves the clipboard
    // untouched. A null argument clears nothing unless the clipboard is empty.
    if (_data == (Object)shape)
    {
      Clear();
      return true;
    }

    return false;
  }

  #endregion
}
