namespace Lantevex.QuataTor.Common.Abstractions.Settings
{
    /// <summary>
    /// File names of the settings files that older versions kept in the data folder.
    /// </summary>
    public static class DefaultSettingsRepository
    {
        public const string CustomSettingsFileName = "ShapeChef.settings.xml";
        public const string LogSettingsFileName = "ShapeChef.log.config";
    }
}
