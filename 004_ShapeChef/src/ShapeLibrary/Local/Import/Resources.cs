namespace Lantevex.QuataTor.Data.ShapeLibrary.Local.Import
{
    internal static class Resources
    {
        public const string FileVersionIsNotCompatible = "The file version is not compatible.";
        public const string Scripting_CouldNotDeleteTemporaryFile = "Could not delete the temporary file '{0}'.";
        public const string Scripting_InvalidXmlFormat = "The XML data has an invalid format.";
        public const string Scripting_ShapeDataReadError = "Could not read the data of shape '{0}'.";
        public const string Scripting_XmlFormatError = "The XML data could not be read.";
        public const string ShapeLibrary_InvalidCategoryName = "The category name is invalid.";
        public const string ShapeLibrary_InvalidDataFormat = "The file has an invalid data format.";
        public const string ShapeLibrary_InvalidDataFormatDetailed = "The shape metadata has an invalid data format.";
        public const string ShapeLibrary_InvalidShapeName = "The shape name is invalid.";
        public const string ShapeLibrary_InvalidShowShapeNamesAttribute = "The value 'showshapenames' could not be read.";
        public const string ShapeLibrary_MissingNameAttribute = "The name is missing.";
        public const string ShapeLibrary_ShapeDataNotFound = "The shape data was not found.";
        public const string StoryboardPptFileReaderFactoryParameter = "storyboardPptFileReaderFactory";
    }
}
