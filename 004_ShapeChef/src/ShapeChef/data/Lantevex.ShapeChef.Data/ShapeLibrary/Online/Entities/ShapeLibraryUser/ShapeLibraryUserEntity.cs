// ReSharper disable InconsistentNaming
namespace Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.ShapeLibraryUser
{
	/// <summary>
	/// Holds only the id string of a shape library user, which starts null.
	/// </summary>
	public class ShapeLibraryUserEntity
	{
		string m_Id;

		public ShapeLibraryUserEntity()
		{ }

		public string Id { get { return m_Id; } set { m_Id = value; } }
	}
}
