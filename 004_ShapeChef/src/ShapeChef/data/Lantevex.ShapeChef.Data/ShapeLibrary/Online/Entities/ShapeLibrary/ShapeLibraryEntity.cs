/*
 * Describes a shape library in the online entity model: its id, optional revision and
 * from-revision numbers, an optional public flag, access rights, and root categories keyed by
 * string. Here AccessRights is a plain string, unlike the ShapeLibraryAccessRights type that
 * ShapeLibraryConfig uses.
 */
using System.Collections.Generic;
using Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.RootCategory;

namespace Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.ShapeLibrary
{
	public class ShapeLibraryEntity : ShapeLibraryEntityBase
	{
		string m_Id;
		int? m_Revision;
		bool? m_IsPublic;
		string m_AccessRights;
		int? m_FromRevision;
		IDictionary<string, RootCategoryEntity> m_Categories;

		public ShapeLibraryEntity()
		{ }

		public string Id { get { return m_Id; } set { m_Id = value; } }
		public int? Revision { get { return m_Revision; } set { m_Revision = value; } }
		public bool? IsPublic { get { return m_IsPublic; } set { m_IsPublic = value; } }
		public string AccessRights { get { return m_AccessRights; } set { m_AccessRights = value; } }
		public int? FromRevision { get { return m_FromRevision; } set { m_FromRevision = value; } }
		public IDictionary<string, RootCategoryEntity> Categories { get { return m_Categories; } set { m_Categories = value; } }
	}
}
