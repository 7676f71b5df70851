namespace Lantevex.QuataTor.Data.ShapeLibrary.Local
{
    internal static class StandardFileNames
    {
        // CategoryArchive.GetShapes cuts 9 characters (the config file name) from the listed paths.
        public const string ShapeConfig = "Shape.xml";
        public const string ShapeData = "ShapeData.bin";
        public const string ShapeIcon = "ShapeIcon.png";
        public const string ShapePreviewImage = "ShapePreview.png";
    }
}
