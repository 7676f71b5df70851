namespace Lantevex.QuataTor.Core.Properties
{
    /// <summary>
    /// Settings of the shape library archives, passed to ShapeLibraryCollectionArchive (password, category file extension).
    /// The original values are not known; these are plain ones.
    /// </summary>
    internal sealed class Strings
    {
        public static Strings Default { get; } = new Strings();

        /// <summary>Password of the local shape library archives.</summary>
        public string ShapesSubdirectory { get { return "ShapeChef.Local"; } }

        /// <summary>File extension of the local category archives.</summary>
        public string LocalArchiveName { get { return "sccat"; } }

        /// <summary>Password of the online shape library archives.</summary>
        public string OnlineShapesSubdirectory { get { return "ShapeChef.Online"; } }

        /// <summary>Password of the downloaded shape library archives.</summary>
        public string DownloadsSubdirectory { get { return "ShapeChef.Download"; } }

        /// <summary>File extension of the online and downloaded category archives.</summary>
        public string Downloads { get { return "scocat"; } }
    }
}
