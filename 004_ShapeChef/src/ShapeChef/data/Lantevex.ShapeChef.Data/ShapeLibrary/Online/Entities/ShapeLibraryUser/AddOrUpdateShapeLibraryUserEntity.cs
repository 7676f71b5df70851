/*
 * Carries the name, email address and access rights of a shape library user to add or update, all
 * plain strings that the constructor sets to null.
 */
namespace Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.ShapeLibraryUser
{
	public class AddOrUpdateShapeLibraryUserEntity
	{
		string m_Name;
		string m_EmailAddress;
		string m_AccessRights;

		public AddOrUpdateShapeLibraryUserEntity()
		{
			Name = null;
			EmailAddress = null;
			AccessRights = null;
		}

		public string Name { get { return m_Name; } set { m_Name = value; } }
		public string EmailAddress { get { return m_EmailAddress; } set { m_EmailAddress = value; } }
		public string AccessRights { get { return m_AccessRights; } set { m_AccessRights = value; } }
	}
}
