/*
 * Manages one shape library kept as password-protected zip archives, in one of two layouts chosen
 * at construction: a single archive holding every category under a "QuataTor" path, or a directory
 * holding the library archive plus one archive file per category. Every public operation locks on
 * the user-state object of the library archive, and category archives are built over that same
 * object, so library and category work goes through one lock. Saving the library config first
 * renames the file or directory to fit the new name and then writes the config entry. Change
 * notifications from the archive are relayed as ArchiveFileNameChanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Local
{
    internal sealed class ShapeLibraryArchive : IShapeLibraryArchive
    {
        /// <summary>
        /// Selects the layout for every operation: true keeps categories inside the one archive,
        /// false keeps each category as its own archive file beside the library archive.
        /// </summary>
        private readonly bool singleFile;
        private readonly string passwordClear;
        /// <summary>
        /// Suffix for category archive files in the multiple-file layout; GetCategories finds them
        /// with the pattern "*." + id.
        /// </summary>
        private readonly string id;

        private readonly IConfigRepository<IShapeLibraryConfig> shapeLibraryConfigRepository;
        private readonly IConfigRepository<ICategoryConfig> categoryConfigRepository;
        private readonly IConfigRepository<IShapeConfig> shapeConfigRepository;

        /// <summary>
        /// Used by every method both as the library archive and, through GetUserState, as the lock
        /// object; category archives created here receive the same user-state object.
        /// </summary>
        private ProtectedZipArchive archiveFile;

        public ShapeLibraryArchive(string archiveFileName, string filePassword, bool singleFile, string id)
        {
            if (archiveFileName == null)
                throw new ArgumentNullException("archiveFileName");
            if (id == null)
                throw new ArgumentNullException("id");
            this.id = id;
            this.singleFile = singleFile;
            this.passwordClear = filePassword;

            shapeLibraryConfigRepository = new ShapeLibraryConfigSerializer();
            categoryConfigRepository = new CategoryConfigSerializer();
            shapeConfigRepository = new ShapeConfigRepository();

            // Change notifications from the archive reach ArchiveFileNameChanged through
            // ArchiveFileChangedHandler, registered right after construction.
            archiveFile = new ProtectedZipArchive(archiveFileName, filePassword);
            archiveFile.AddChangedListener(ArchiveFileChangedHandler);

            // Creates the folder that will hold the archive, so later writes and, in the
            // multiple-file layout, category files have a place to go.
            var directoryName = Path.GetDirectoryName(archiveFileName);
            if (!Directory.Exists(directoryName))
                Directory.CreateDirectory(directoryName);
        }

        public event EventHandler ArchiveFileNameChanged;

        public string ArchiveFileName
        {
            // Read under the lock because saving the config can move the archive to a new path.
            get { lock (archiveFile.GetUserState()) { return archiveFile.GetArchiveFileName(); } }
        }

        public bool IsSingleFile
        {
            get { return singleFile; }
        }

        /// <summary>
        /// Returns a category archive whose config is written at once, so the category exists on
        /// disk before the caller adds shapes; LastModifiedBy is set from createdBy before that
        /// first save.
        /// </summary>
        public ICategoryArchive AddCategory(string name, string createdBy)
        {
            var categoryConfig = new CategoryConfig(name);
            categoryConfig.LastModifiedBy = createdBy;

            ICategoryArchive categoryArchive;
            lock (archiveFile.GetUserState())
            {
                if (singleFile)
                {
                    // The name is made unique among the entries under "QuataTor", and the category
                    // is rooted at that combined path inside the same archive file.
                    var newCategoryFileName = FileNameHelper.GenerateUniqueName(archiveFile, name, "QuataTor", null);
                    categoryArchive = new CategoryArchive(archiveFile, this, null, Utils.CombinePaths("QuataTor", newCategoryFileName, archiveFile.GetPathSeparator()), categoryConfigRepository, shapeConfigRepository);
                }
                else
                {
                    // In this layout the category is a separate archive in the library's
                    // directory; its file name must end with the id suffix for GetCategories to
                    // list it again.
                    var newCategoryDirectoryName = Utils.GenerateUniqueFileName(categoryConfig.Name, id, Path.GetDirectoryName(archiveFile.GetArchiveFileName()), string.Empty);
                    categoryArchive = new CategoryArchive(new ProtectedZipArchive(archiveFile.GetUserState(), newCategoryDirectoryName, passwordClear), this,
                        null, string.Empty, categoryConfigRepository, shapeConfigRepository);
                }
                //  Zip can't save an empty directory so we save the category config.
                categoryArchive.SaveCategoryConfig(categoryConfig);
            }

            return categoryArchive;
        }

        /// <summary>
        /// Builds new category archive objects on every call; nothing is cached, so two calls
        /// return distinct instances for the same categories.
        /// </summary>
        public IList<ICategoryArchive> GetCategories()
        {
            var categoryArchives = new List<ICategoryArchive>();
            lock (archiveFile.GetUserState())
            {
                if (singleFile)
                {
                    categoryArchives.AddRange(CategoryArchive.LoadSubCategories(archiveFile, "QuataTor", this,
                        null, categoryConfigRepository, shapeConfigRepository));
                }
                else
                {
                    string[] directoryNames;
                    var archiveDirectoryName = Path.GetDirectoryName(archiveFile.GetArchiveFileName());
                    // Only the top level of the library directory is searched, and package.cfg is
                    // filtered out so the library's own archive is never listed as a category, for
                    // example when id is "cfg".
                    if (Directory.Exists(archiveDirectoryName))
                        directoryNames = Directory.GetFiles(archiveDirectoryName, "*." + id).Where(p => Path.GetFileName(p) != "package.cfg").ToArray();
                    else
                        directoryNames = new string[0];

                    // Each matching file becomes its own category archive over the shared
                    // user-state object; a missing or empty directory yields an empty list.
                    for (var i = 0; i < directoryNames.Length; i++)
                    {
                        var categoryArchive = new CategoryArchive(
                            new ProtectedZipArchive(archiveFile.GetUserState(), directoryNames[i], passwordClear), this,
                            null, string.Empty, categoryConfigRepository, shapeConfigRepository);
                        categoryArchives.Add(categoryArchive);
                    }
                }
            }

            return categoryArchives;
        }

        /// <summary>
        /// In the single-file layout only the archive file is removed, skipped if already gone; in
        /// the multiple-file layout the whole directory is removed recursively with every category
        /// archive in it, and Directory.Delete throws if that directory no longer exists.
        /// </summary>
        public void Delete()
        {
            lock (archiveFile.GetUserState())
            {
                if (singleFile)
                {
                    if (File.Exists(archiveFile.GetArchiveFileName()))
                        File.Delete(archiveFile.GetArchiveFileName());
                }
                else
                {
                    Directory.Delete(Path.GetDirectoryName(archiveFile.GetArchiveFileName()), true);
                }

            }
        }

        public IShapeLibraryConfig LoadShapeLibraryConfig()
        {
            lock (archiveFile.GetUserState())
            {
                // The stream is disposed before the lock is released; a missing entry comes back
                // as null and becomes FileNotFoundException instead of reaching the serializer.
                using (var stream = archiveFile.GetStream("QuataTorConfigFileName"))
                {
                    if (stream == null)
                        throw new FileNotFoundException(string.Format("The configuration file {0} does not exists in the shape library archive.", "QuataTorConfigFileName"));

                    return shapeLibraryConfigRepository.Load(stream);
                }
            }
        }

        public void SaveShapeLibraryConfig(IShapeLibraryConfig shapeLibraryConfig)
        {
            // Checked before taking the lock or renaming anything, so an empty name leaves the
            // files untouched.
            if (string.IsNullOrEmpty(shapeLibraryConfig.Name))
                throw new ArgumentException("The name of a shape library cannot be empty.");

            lock (archiveFile.GetUserState())
            {
                // Renaming comes before writing so the config lands in the archive at its final
                // path.
                if (singleFile)
                {
                    RenameShapeLibrarySingleFile(shapeLibraryConfig.Name);
                }
                else
                {
                    // Whe we are using multiple file shape library strategy, we handle renaming the shape library by renaming the directory holding the package contents.
                    RenameShapeLibraryMultipleFiles(shapeLibraryConfig.Name);
                }

                // The config is serialized to memory first and handed to WriteFile as one complete
                // stream.
                using (var stream = new MemoryStream())
                {
                    shapeLibraryConfigRepository.Save(shapeLibraryConfig, stream);
                    archiveFile.WriteFile("QuataTorConfigFileName", stream);
                }
            }
        }

        protected void OnArchiveFileNameChanged()
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list even if a subscriber detaches in between.
            var handler = ArchiveFileNameChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void RenameShapeLibrarySingleFile(string name)
        {
            // The rename itself is left to FileNameHelper and happens only when the archive file
            // already exists, so a library whose file has not been written yet keeps its current
            // name.
            IArchive archiveFile = this.archiveFile;
            if (archiveFile == null)
                throw new InvalidOperationException("Package Archibe File objet coould not be found.");

            if (File.Exists(archiveFile.GetArchiveFileName()))
                FileNameHelper.EnsureUniqueFileName(archiveFile, name);
        }

        private void RenameShapeLibraryMultipleFiles(string name)
        {
            var archiveFile = this.archiveFile;
            if (archiveFile == null)
                throw new InvalidOperationException("Package Archibe File objet coould not be found.");

            // The library lock is taken again here; a C# lock is re-entrant, so the call from
            // SaveShapeLibraryConfig, which already holds it, does not block.
            lock (this.archiveFile.GetUserState())
            {
                // Example: archive C:\Libs\abc\package.cfg gives install directory C:\Libs\abc and
                // parent C:\Libs, where the new directory name is made unique.
                var installDirectoryName = Path.GetDirectoryName(archiveFile.GetArchiveFileName());
                var parentDirectoryName = Path.GetDirectoryName(installDirectoryName);

                var renameDirectoryName = Utils.GenerateUniqueFileName(name, null, parentDirectoryName, installDirectoryName);
                // When the unique name equals the current directory nothing moves; otherwise the
                // directory and every category archive in it move together, and the archive is
                // pointed at the same file name inside the new directory.
                if (renameDirectoryName != installDirectoryName)
                {
                    Directory.Move(installDirectoryName, renameDirectoryName);
                    var renamfeArchiveFileName = Path.Combine(renameDirectoryName, Path.GetFileName(archiveFile.GetArchiveFileName()));
                    archiveFile.UpdateFilePath(renamfeArchiveFileName);
                }
            }
        }

        /// <summary>
        /// Forwards any change notification from the archive as ArchiveFileNameChanged, with this
        /// object as sender.
        /// </summary>
        private void ArchiveFileChangedHandler(object sender, EventArgs eventArgs)
        {
            OnArchiveFileNameChanged();
        }
    }
}
