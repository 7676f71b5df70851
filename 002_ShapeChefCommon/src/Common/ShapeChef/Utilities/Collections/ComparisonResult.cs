/*
 * One diff entry: None fills both items, Inserted fills only RevisionItem, and Deleted fills only
 * BaselineItem.
 */
namespace Lantevex.ShapeChef.Common.Utilities.Collections;

public class ComparisonResult<T>
{
  public ModificationType ModificationType { get; set; }

  public T BaselineItem { get; set; }

  public T RevisionItem { get; set; }
}
