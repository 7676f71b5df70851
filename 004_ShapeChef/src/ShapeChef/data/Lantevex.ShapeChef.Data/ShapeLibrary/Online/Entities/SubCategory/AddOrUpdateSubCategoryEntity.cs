using Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.Shape;

// ReSharper disable InconsistentNaming
// ReSharper disable once CheckNamespace
namespace Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.SubCategory
{
	/// <summary>
	/// Only Name exists to send, and it starts null.
	/// </summary>
	public class AddOrUpdateSubCategoryEntity : SubCategoryEntityBase
	{
		public AddOrUpdateSubCategoryEntity()
		{
			Name = null;
		}
	}
}
