/*
 * Creates and lists shape libraries under one base directory, building a ShapeLibraryArchive for
 * each in the layout given at construction. In the single-file layout each library is one file
 * with the configured extension directly in the base directory; otherwise each library is a
 * subdirectory holding a package.cfg archive. Adding a library writes its config immediately and,
 * if that fails, removes an empty directory left behind before rethrowing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Local
{
    public class ShapeLibraryCollectionArchive : IShapeLibraryCollectionArchive
    {
        private readonly string baseDirectory;
        private readonly string convertPassword;
        private readonly bool singleFile;
        private readonly string fileExtension;

        public ShapeLibraryCollectionArchive(string baseDirectory, string filePassword, bool singleFile, string categoryFileExtension)
        {
            if (baseDirectory == null)
                throw new ArgumentNullException("baseDirectory");
            if (categoryFileExtension == null)
                throw new ArgumentNullException("idSuffix");

            // Trailing backslashes are stripped so the path can equal DirectoryInfo.FullName in
            // GetShapeLibraries, e.g. "C:\Libs\" becomes "C:\Libs".
            this.baseDirectory = baseDirectory.TrimEnd('\\');
            this.convertPassword = filePassword;
            this.singleFile = singleFile;
            // A leading dot is stripped and re-added wherever the extension is used, so ".qlib"
            // and "qlib" both give the pattern "*.qlib".
            this.fileExtension = categoryFileExtension.TrimStart('.');
        }

        public IShapeLibraryArchive AddShapeLibrary(string name)
        {
            return AddShapeLibrary(name, null);
        }

        /// <summary>
        /// A non-empty id seeds the file or directory name, otherwise a random one is used; in the
        /// multiple-file layout SaveShapeLibraryConfig then renames the directory after the library
        /// name.
        /// </summary>
        public IShapeLibraryArchive AddShapeLibrary(string name, string id)
        {
            string archiveFileName;
            if (singleFile)
            {
                if (!string.IsNullOrEmpty(id))
                    archiveFileName = Utils.GenerateUniqueFileName(id, "." + fileExtension, baseDirectory, string.Empty);
                else
                    archiveFileName = Utils.GenerateRandomFileName(baseDirectory, "." + fileExtension);
            }
            else
            {
                string installShapeLibraryDirectory;
                if (!string.IsNullOrEmpty(id))
                    installShapeLibraryDirectory = Utils.GenerateUniqueFileName(id, string.Empty, baseDirectory, string.Empty);
                else
                    installShapeLibraryDirectory = Utils.GenerateRandomDirectoryName(baseDirectory);

                archiveFileName = Path.Combine(installShapeLibraryDirectory, "package.cfg");
            }

            // The extension is passed as the library's id, which becomes the suffix its category
            // files use in the multiple-file layout.
            var shapeLibraryArchive = new ShapeLibraryArchive(archiveFileName, convertPassword, singleFile, fileExtension);
            try
            {
                shapeLibraryArchive.SaveShapeLibraryConfig(new Config.ShapeLibraryConfig { Name = name, Id = id });
            }
            catch
            {
                // Any failure from the first save triggers this rollback; the directory is deleted
                // only when it exists and is empty, so nothing written before the failure is
                // removed.
                var directoryName = Path.GetDirectoryName(shapeLibraryArchive.ArchiveFileName);
                if (Directory.Exists(directoryName) && Utils.IsDirectoryEmpty(directoryName))
                {
                    try
                    {
                        Directory.Delete(directoryName);
                    }
                    catch (Exception ex)
                    {
                        // A failed rollback is only logged; the original exception still
                        // propagates from the rethrow below.
                        Logger.Warn("Unable to do rollback delete of installation diretory.", ex, directoryName);
                    }
                }
                throw;
            }

            return shapeLibraryArchive;
        }

        public IList<IShapeLibraryArchive> GetShapeLibraries()
        {
            var shapeLibraries = new List<IShapeLibraryArchive>();
            var archiveFileNames = new List<string>();

            if (Directory.Exists(baseDirectory))
            {
                if (singleFile)
                {
                    // Only files directly in the base directory are taken.
                    foreach (var archiveFileName in Directory.GetFiles(baseDirectory, "*." + fileExtension, SearchOption.TopDirectoryOnly))
                    {
                        archiveFileNames.Add(archiveFileName);
                    }
                }
                else
                {
                    // Every package.cfg at any depth is found, but only those exactly one level
                    // down are kept: base\Lib\package.cfg passes, base\Lib\Sub\package.cfg and
                    // base\package.cfg do not. The check is an exact string match with the
                    // absolute FullName, so baseDirectory must be given in that same absolute
                    // form.
                    foreach (var archiveFileName in Directory.GetFiles(baseDirectory, "package.cfg", SearchOption.AllDirectories))
                    {
                        var archiveFileNamesDirectory = Directory.GetParent(Path.GetDirectoryName(archiveFileName));
                        if (archiveFileNamesDirectory != null && archiveFileNamesDirectory.FullName == baseDirectory)
                            archiveFileNames.Add(archiveFileName);
                    }
                }
            }

            // An archive object is only constructed for each path here and no config is loaded; a
            // missing base directory gives an empty list.
            foreach (var archiveFileName in archiveFileNames)
            {
                IShapeLibraryArchive shapeLibraryArchive = new ShapeLibraryArchive(archiveFileName, convertPassword, singleFile, fileExtension);

                shapeLibraries.Add(shapeLibraryArchive);
            }

            return shapeLibraries;
        }
    }
}
