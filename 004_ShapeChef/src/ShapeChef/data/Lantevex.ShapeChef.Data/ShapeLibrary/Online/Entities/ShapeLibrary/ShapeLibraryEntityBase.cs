/*
 * Holds the name shared by the shape library entity and its add-or-update form.
 */
namespace Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.ShapeLibrary
{
	public abstract class ShapeLibraryEntityBase
	{
		string m_Name;

		protected ShapeLibraryEntityBase()
		{ }

		public string Name { get { return m_Name; } set { m_Name = value; } }
	}
}
