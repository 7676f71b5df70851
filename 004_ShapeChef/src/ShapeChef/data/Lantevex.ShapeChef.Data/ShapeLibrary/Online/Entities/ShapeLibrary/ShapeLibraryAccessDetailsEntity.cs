/*
 * Holds only the id string of a shape library's access details.
 */
namespace Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.ShapeLibrary
{
	public class ShapeLibraryAccessDetailsEntity
	{
		string m_Id;

		public ShapeLibraryAccessDetailsEntity()
		{ }

		public string Id { get { return m_Id; } set { m_Id = value; } }
	}
}
