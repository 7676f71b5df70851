/*
 * Carries a shape library name to add or update, together with account email, name and password
 * strings. The constructor sets all four to null, and nothing here checks their content.
 */
namespace Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.ShapeLibrary
{
	public class AddOrUpdateShapeLibraryEntity : ShapeLibraryEntityBase
	{
		string m_AccountEmailAddress;
		string m_AccountName;
		string m_AccountPassword;

		public AddOrUpdateShapeLibraryEntity()
		{
			Name = null;
			AccountName = null;
			AccountEmailAddress = null;
			AccountPassword = null;
		}

		public string AccountEmailAddress { get { return m_AccountEmailAddress; } set { m_AccountEmailAddress = value; } }
		public string AccountName { get { return m_AccountName; } set { m_AccountName = value; } }
		public string AccountPassword { get { return m_AccountPassword; } set { m_AccountPassword = value; } }
	}
}
