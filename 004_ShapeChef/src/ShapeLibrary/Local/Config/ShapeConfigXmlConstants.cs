namespace Lantevex.QuataTor.Data.ShapeLibrary.Local.Config
{
    internal static class ShapeConfigXmlConstants
    {
        public const string ConfigElement = "Config";
        public const string ConfigVersionAttribute = "Version";
        public const string IdElement = "Id";
        public const string NameElement = "Name";
        public const string SortKeyElement = "SortKey";
        public const string TagsElement = "Tags";
        public const string PositionElement = "Position";
        public const string IconHashElement = "IconHash";
        public const string PreviewHashElement = "PreviewHash";
        public const string DataHashElement = "DataHash";
        public const string DataFormatElement = "DataFormat";
        public const string EditorShapeNameElement = "EditShapeName";
    }

    internal static class ShapeConfigConstants
    {
        public const string TagSeparator = ", ";
    }
}
