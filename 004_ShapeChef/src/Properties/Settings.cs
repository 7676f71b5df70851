namespace Lantevex.QuataTor.Data.Properties
{
    /// <summary>
    /// Form part names and file names of the files sent to the web api.
    /// </summary>
    internal sealed class Settings
    {
        public static Settings Default { get; } = new Settings();

        public string Icon => "icon";
        public string IconExtension => "icon.png";
        public string Preview => "preview";
        public string PreviewExtension => "preview.png";
        public string Screenshot => "screenshot";
        public string ScreenshotExtension => "screenshot.png";
        public string ShapeData => "data";
        public string ShapeDataExtension => "data.bin";
    }
}
