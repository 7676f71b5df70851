namespace Lantevex.QuataTor.Common.Properties
{
    /// <summary>
    /// Texts and values of the shape configuration files.
    /// </summary>
    internal static class Resources
    {
        internal const string ConfigFileVersion = "1.0";
        internal const string ConfigFileCouldNotBeLoaded = "The shape configuration file could not be loaded.";
        internal const string ConfigFileConfigElementMissing = "The shape configuration file has no <Config> element.";
        internal const string ConfigFileWrongVersion = "The shape configuration file was written by a newer version.";
        internal const string ConfigFileVersionMissingOrInvalid = "The version of the shape configuration file is missing or invalid.";
        internal const string ConfigFileNameElementMissing = "The shape configuration file has no <Name> element.";
        internal const string ConfigFileNameElementIsEmpty = "The shape name in the shape configuration file is empty.";
        internal const string ConfigFileTagsElementMissing = "The shape configuration file has no <Tags> element.";
    }
}
