/*
 * Stores a local shape library's id, name, revision, public flag and access rights behind
 * IShapeLibraryConfig. Revision and AccessRights are nullable, so a new instance has both null,
 * IsPublic false and both strings null.
 */
using Lantevex.ShapeChef.Common.Model.ShapeLibrary;

// ReSharper disable InconsistentNaming
// ReSharper disable once CheckNamespace
namespace Lantevex.ShapeChef.Data.ShapeLibrary.Local.Config
{
	public class ShapeLibraryConfig : IShapeLibraryConfig
	{
		string m_Id;
		int? m_Revision;
		string m_Name;
		bool m_IsPublic;
		ShapeLibraryAccessRights? m_AccessRights;

		public ShapeLibraryConfig()
		{ }

		public string Id { get { return m_Id; } set { m_Id = value; } }
		public int? Revision { get { return m_Revision; } set { m_Revision = value; } }
		public string Name { get { return m_Name; } set { m_Name = value; } }
		public bool IsPublic { get { return m_IsPublic; } set { m_IsPublic = value; } }
		public ShapeLibraryAccessRights? AccessRights { get { return m_AccessRights; } set { m_AccessRights = value; } }
	}
}
