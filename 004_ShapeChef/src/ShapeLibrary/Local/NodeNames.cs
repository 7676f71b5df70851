namespace Lantevex.QuataTor.Data.ShapeLibrary.Local
{
    internal static class NodeNames
    {
        public const string ShapeLibrary = "ShapeLibrary";
        public const string Id = "Id";
        public const string Revision = "Revision";
        public const string Name = "Name";
        public const string SortKey = "SortKey";
        public const string IsPublic = "IsPublic";
        public const string AccessRights = "AccessRights";
    }

    internal static class AttributeNames
    {
        public const string Version = "Version";
    }
}
