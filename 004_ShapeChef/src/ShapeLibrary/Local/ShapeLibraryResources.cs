namespace Lantevex.QuataTor.Data.ShapeLibrary.Local
{
    internal static class ShapeLibraryResources
    {
        public const string CouldNotFindShapeConfig = "The shape configuration file \"{0}\" could not be found.";
        public const string IncompatibleArchive = "The target category belongs to an incompatible archive.";
        public const string InvalidShapeLibraryConfigFile = "The shape library configuration file could not be read.";
        public const string InvalidShapeLibraryConfigFileRevision = "The revision in the shape library configuration file is invalid.";
        public const string InvalidShapeLibraryConfigFileVersion = "The version of the shape library configuration file is missing or invalid.";
        public const string ShapeLibraryConfigFileRootElementMissing = "The shape library configuration file has no shape library element.";
        public const string ShapeLibraryNameEmpty = "The shape library name is empty.";
        public const string ShapeLibraryNameMissing = "The shape library configuration file has no name.";
        public const string UnableToReadValueFromShapeLibraryConfigFile = "A value of the shape library configuration file could not be read.";
        public const string UnsupportedShapeLibraryConfigFileVersion = "The shape library configuration file was written by a newer version.";
    }
}
