#region Using directives
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Lantevex.QuataTor.Common.Utilities;
#endregion

namespace Lantevex.QuataTor.Data.Common.Archive
{
    /// <summary>
    /// Base class for zip archives.
    /// </summary>
    internal abstract class ZipArchive : IFileSystem
    {
        #region Protected fields
        /// <summary>
        /// The user defined lock object.
        /// </summary>
        private object syncLock;
        /// <summary>
        /// A reference to the DotNetZip object representing the zip archive.
        /// </summary>
        protected ZipFile CurrentZip;
        private bool dirty = true;
        /// <summary>
        /// The maximum file size that will trigger a Save() after adding it to a zip archive.
        /// The zip archive uses a buffer for the file size if it is smaller than BufferSizeThreshold,
        /// but writes directly to disk if the file size is larger than BufferThresholdSize.
        /// Buffering is considerably faster than direct access if the Save() method is not called
        /// after each file creation.
        /// </summary>
        protected const long BufferSizeThreshold = 5 * 1024 * 1024;
        /// <summary>
        /// Specifies whether the zip is open (<code>true</code>) or closed (<code>false</code>).
        /// </summary>
        protected bool IsOpen;
        /// <summary>
        /// The password if uses for encrpytion.
        /// </summary>
        protected string Password;

        /// <summary>
        /// The size of the entries that are currently written in buffer.
        /// </summary>
        private long bufferedFilesSize;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="password">The password used for encryption.</param>
        public ZipArchive(string password = null) : this(null, password) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="lockObject">An object for user defined locking.</param>
        /// <param name="password">The password used for encryption.</param>
        public ZipArchive(object lockObject, string password = null)
        {
            SetLock((lockObject == null) ? new object() : lockObject);
            Password = password;
        } 
        #endregion

        #region IFileSystem implementation

        /// <summary>
        /// Gets the object used for locking.
        /// </summary>
        /// <returns>The lock object.</returns>
        public object GetUserState()
        {
            return syncLock;
        }

        private void SetLock(object lockObject)
        {
            syncLock = lockObject;
        }

        /// <summary>
        /// The directory separator character.
        /// </summary>
        /// <returns>The separator.</returns>
        public char GetPathSeparator()
        {
            return '/';
        }

        #region Open/close members
        /// <summary>
        /// This method checks the zip and opens it if what has been requested.
        /// </summary>
        public void Flush()
        {
            lock (GetUserState())
            {
                if (!IsOpen)
                {
                    CurrentZip = OpenZip();
                    IsOpen = true;
                    bufferedFilesSize = 0;
                }
            }
        }

        /// <summary>
        /// This method checks the zip and closes it if requested.
        /// </summary>
        /// <param name="updateProgress">The progress delegate.</param>
        public void Close(ProgressDelegate updateProgress = null)
        {
            // default progress delegate
            if (updateProgress == null)
                updateProgress = delegate(double p) { };
            // lock operation
            lock (GetUserState())
            {
                // current progress
                double progress = updateProgress.Invoke(0.0, double.NaN);
                if (CurrentZip != null)
                {
                    // update progress
                    EventHandler<SaveProgressEventArgs> saveProgess = delegate(object sender, SaveProgressEventArgs e)
                    {
                        if (e.EventType == ZipProgressEventType.Saving_AfterWriteEntry && e.EntriesTotal > 0)
                        {
                            updateProgress.Invoke(((double)e.EntriesSaved / (double)e.EntriesTotal) * 0.99f, progress);
                        }
                    };
                    if (!dirty)
                    {
                        // save buffered data
                        CurrentZip.SaveProgress += saveProgess;
                        try { CurrentZip.Save(); }
                        finally { CurrentZip.SaveProgress -= saveProgess; }
                        dirty = true;
                        bufferedFilesSize = 0;
                    }
                    // close zip
                    CurrentZip.Dispose();
                    CurrentZip = null;
                }
                IsOpen = false;
                // update progress
                progress = updateProgress.Invoke(1.0, progress);
            }
        }

        /// <summary>
        /// Constructs and returns a zip file that can be written to a file.
        /// </summary>
        /// <returns>ZipFile</returns>
        protected abstract ZipFile OpenZip();
        #endregion

        #region File members
        /// <summary>
        /// Creates a file in the zip archive and saves a copy of the stream as buffer.
        /// </summary>
        /// <param name="name">The name in the zip archive.</param>
        /// <param name="input">The file content.</param>
        public virtual void WriteFile(string name, Stream input)
        {
            input.Seek(0, SeekOrigin.Begin);
            // lock operation
            lock (GetUserState())
            {
                // new backend instance if necessary
                using (ZipFile __ = !IsOpen ? OpenZip() : null)
                {
                    ZipFile tmp = __ == null ? CurrentZip : __;
                    // add file
                    if (IsOpen && (bufferedFilesSize + input.Length) <= BufferSizeThreshold)
                    {
                        // some deep calling structures make it necessary to copy the content
                        MemoryStream copyInput = new MemoryStream();
                        Utils.CopyStream(input, copyInput, 32768, null);
                        copyInput.Seek(0, SeekOrigin.Begin);
                        tmp.UpdateEntry(name, copyInput);
                        // keep intermediate
                        dirty = false;
                        bufferedFilesSize += copyInput.Length;
                        return;
                    }
                    // store buffered files
                    tmp.UpdateEntry(name, input);
                    tmp.Save();
                    if (IsOpen)
                    {
                        CurrentZip.Dispose();
                        CurrentZip = OpenZip();
                        tmp = CurrentZip;
                    }
                    dirty = true;
                    bufferedFilesSize = 0;
                }
            }
        }

        /// <summary>
        /// Gets an output stream containing the file, null if not existing.
        /// </summary>
        /// <param name="name">The name in the zip archive.</param>
        /// <returns>A stream containing the file content or null if the path doesn't exist.</returns>
        public Stream GetStream(string name)
        {
            MemoryStream memoryStream = new MemoryStream();
            // lock operation
            lock (GetUserState())
            {
                // new backend instance if necessary
                using (ZipFile __ = !IsOpen ? OpenZip() : null)
                {
                    ZipFile tmp = __ == null ? CurrentZip : __;
                    // store buffered files
                    if (!dirty)
                    {
                        tmp.Save();
                        if (IsOpen)
                        {
                            CurrentZip.Dispose();
                            CurrentZip = OpenZip();
                            tmp = CurrentZip;
                        }
                        dirty = true;
                        bufferedFilesSize = 0;
                    }
                    // get ZipEntry
                    ZipEntry entry = tmp[name];
                    if (entry == null || entry.IsDirectory)
                    {
                        memoryStream.Dispose();
                        memoryStream = null;
                        return null;
                    }
                    // extract file
                    entry.Extract(memoryStream);
                }
            }
            memoryStream.Seek(0, SeekOrigin.Begin);
            return memoryStream;
        }

        /// <summary>
        /// Removes a file from the zip archive.
        /// </summary>
        /// <param name="name">The name in the zip archive.</param>
        public virtual void DeleteFile(string name)
        {
            // lock operation
            lock (GetUserState())
            {
                // new backend instance if necessary
                using (ZipFile __ = !IsOpen ? OpenZip() : null)
                {
                    ZipFile tmp = __ == null ? CurrentZip : __;
                    // store buffered files
                    if (!dirty)
                    {
                        tmp.Save();
                        if (IsOpen)
                        {
                            CurrentZip.Dispose();
                            CurrentZip = OpenZip();
                            tmp = CurrentZip;
                        }
                        dirty = true;
                        bufferedFilesSize = 0;
                    }
                    // get ZipEntry
                    ZipEntry entry = tmp[name];
                    if (entry != null && !entry.IsDirectory)
                    {
                        // remove file
                        tmp.RemoveEntry(name);
                        tmp.Save();
                        if (IsOpen)
                        {
                            CurrentZip.Dispose();
                            CurrentZip = OpenZip();
                            tmp = CurrentZip;
                        }
                        dirty = true;
                        bufferedFilesSize = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Moves a file and all subdirectories and files contained to a new relative path.
        /// </summary>
        /// <param name="oldName">The old absolute path.</param>
        /// <param name="newName">The new absolute path.</param>
        public virtual void Extract(string oldName, string newName)
        {
            // trim '\' from path
            oldName = TrimPath(oldName);
            newName = TrimPath(newName);
            // lock operation
            lock (GetUserState())
            {
                // seems to become necessary to close archive for RemoveEntries
                if (IsOpen)
                {
                    CurrentZip.Save();
                    CurrentZip.Dispose();
                    dirty = true;
                    bufferedFilesSize = 0;
                    CurrentZip = OpenZip();
                }
                // new backend instance if necessary
                using (ZipFile __ = !IsOpen ? OpenZip() : null)
                {
                    ZipFile tmp = __ == null ? CurrentZip : __;
                    // get all entries
                    var entries = GetEntriesOfPath(tmp, "**", oldName, true);
                    // check for path
                    if (entries.Count > 0)
                    {
                        foreach (var entry in entries)
                        {
                            entry.FileName = newName + entry.FileName.Remove(0, oldName.Length);
                        }
                        tmp.Save();
                        if (IsOpen)
                        {
                            CurrentZip.Dispose();
                            CurrentZip = OpenZip();
                            tmp = CurrentZip;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extracts one or multiple files from a zip archive at a different location, depending on its size.
        /// </summary>
        /// <param name="fromName">The file or directory in the archive.</param>
        /// <param name="toName">The name in the new archive.</param>
        /// <param name="destinationArchive">(optional) The zip archive where to extract to, use <code>this</code> if not defined.</param>
        /// <param name="updateProgress">(optional) The progress delegate.</param>
        public virtual void Extract(string fromName, string toName, IFileSystem destinationArchive = null, ProgressDelegate updateProgress = null)
        {
            // default progress delegate
            if (updateProgress == null)
                updateProgress = delegate(double p) { };
            double progress = updateProgress.Invoke(0.0, double.NaN);
            // trim '\' from path
            fromName = TrimPath(fromName);
            toName = TrimPath(toName);
            // get and test destination archive
            ZipArchive destination = null;
            if (destinationArchive != null && destinationArchive != this)
            {
                destination = destinationArchive as ZipArchive;
                if (destination == null)
                    throw new ArgumentException("Invalid archive type", "destinationArchive");
            }
            // lock operation
            lock (GetUserState())
            {
                // new backend instance for destination if necessary
                using (ZipFile __1 = !IsOpen ? OpenZip() : null)
                {
                    using (ZipFile __2 = destination != null ? destination.OpenZip() : __1)
                    {
                        // storage for stage progress
                        int count = 0;
                        int countChunk = 0;
                        ZipFile source1 = __1 == null ? CurrentZip : __1;
                        // store buffered files
                        if (!dirty)
                        {
                            source1.Save();
                            if (IsOpen)
                            {
                                CurrentZip.Dispose();
                                CurrentZip = OpenZip();
                                source1 = CurrentZip;
                            }
                            dirty = true;
                            bufferedFilesSize = 0;
                        }
                        // source and dest archives can be the same
                        ZipFile dest = __2 == null ? source1 : __2;
                        // get all entries
                        var entries = GetEntriesOfPath(source1, "**", fromName, true);
                        // size unknown, keep progress
                        progress = updateProgress.Invoke(0.02f, progress);
                        //check for path
                        if (entries.Count > 0)
                        {
                            long bufferedSize = 0;
                            foreach (var sourceEntry in entries)
                            {
                                // move file
                                var destinationStream = new MemoryStream();
                                sourceEntry.Extract(destinationStream);
                                destinationStream.Seek(0, SeekOrigin.Begin);
                                var destinationName = toName + (fromName.Length == 0
                                                                    ? (destinationArchive ?? this).GetPathSeparator().ToString() + sourceEntry.FileName
                                                                    : sourceEntry.FileName.Remove(0, fromName.Length));
                                if (destinationName.StartsWith("/")) destinationName = destinationName.Remove(0, 1);
                                dest.UpdateEntry(destinationName, destinationStream);
                                count++;
                                bufferedSize += destinationStream.Length;
                                // check for buffer flushing necessity
                                if (bufferedSize > BufferSizeThreshold)
                                {
                                    // update progress
                                    WriteStage(dest, countChunk, (x => progress = updateProgress.Invoke(0.02f + (count * 0.4f + (countChunk + (count - countChunk) * x) * 0.6f) / entries.Count * 0.98f, progress)));
                                    // reopen archive for writing if we overwrite ourself
                                    if (dest == CurrentZip && IsOpen)
                                    {
                                        CurrentZip.Dispose();
                                        CurrentZip = OpenZip();
                                        dest = CurrentZip;
                                    }
                                    // update counters
                                    countChunk = count;
                                    bufferedSize = 0;
                                }
                                else
                                {
                                    // update progress
                                    progress = updateProgress.Invoke(0.02f + (count * 0.4f + countChunk * 0.6f) / entries.Count * 0.98f, progress);
                                }
                            }
                            // check if this is not the last save, also last save expected to become longer, can be customized as wished
                            if (countChunk < count)
                            {
                                // update progress
                                WriteStage(dest, countChunk, (p => progress = updateProgress.Invoke(0.02f + (count * 0.4f + (countChunk + (count - countChunk) * p) * 0.6f) / entries.Count * 0.98f, progress)));
                                // reopen archive for writing if we overwrite ourself
                                if (dest == CurrentZip && IsOpen)
                                {
                                    CurrentZip.Dispose();
                                    CurrentZip = OpenZip();
                                    dest = CurrentZip;
                                }
                            }
                        }
                    }
                }
            }
            progress = updateProgress.Invoke(1.0, progress);
        }

        /// <summary>
        /// Removes a directory and all entries contained from the zip archive.
        /// </summary>
        /// <param name="path">The directory path in zip archive.</param>
        public virtual void DeleteDirectory(string path)
        {
            // lock operation
            lock (GetUserState())
            {
                // new backend instance if necessary
                using (ZipFile __ = !IsOpen ? OpenZip() : null)
                {
                    ZipFile tmp = __ == null ? CurrentZip : __;
                    // store buffered files
                    if (!dirty)
                    {
                        tmp.Save();
                        if (IsOpen)
                        {
                            CurrentZip.Dispose();
                            CurrentZip = OpenZip();
                            tmp = CurrentZip;
                        }
                        dirty = true;
                        bufferedFilesSize = 0;
                    }
                    // get all entries
                    var entries = GetEntriesOfPath(tmp, "**", path, true);
                    if (entries.Count > 0)
                    {
                        // remove entries
                        tmp.RemoveEntries(entries);
                        tmp.Save();
                        if (IsOpen)
                        {
                            CurrentZip.Dispose();
                            CurrentZip = OpenZip();
                            tmp = CurrentZip;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists all files, which match the given pattern.
        /// </summary>
        /// <param name="pattern">The maske to search.</param>
        /// <param name="bufferSafe">Whether files in subdirectories are included.</param>
        /// <returns>A list of files.</returns>
        public virtual IEnumerable<string> ListFiles(string pattern, bool bufferSafe)
        {
            // lock operation
            lock (GetUserState())
            {
                // new backend instance if necessary
                using (ZipFile __ = !IsOpen ? OpenZip() : null)
                {
                    return from x in GetEntriesOfPath(__ == null ? CurrentZip : __, "**", pattern, bufferSafe)
                           where !x.IsDirectory
                           select x.FileName;
                }
            }
        }

        /// <summary>
        /// Indicates whether a file exists in the archive.
        /// </summary>
        /// <param name="name">The file name.</param>
        /// <returns>Returns true if the file exists, false otherwise.</returns>
        public bool DirectoryExists(string name)
        {
            // lock operation
            lock (GetUserState())
            {
                // new backend instance if necessary
                using (ZipFile __ = !IsOpen ? OpenZip() : null)
                {
                    ZipFile tmp = __ == null ? CurrentZip : __;
                    // get ZipEntry
                    ZipEntry entry = tmp[name];
                    return entry != null && !entry.IsDirectory;
                }
            }
        }

        /// <summary>
        /// Indicates whether a directory exists in the archive.
        /// </summary>
        /// <param name="path">The directory path in backend archive.</param>
        /// <returns>Returns true if the directory exists, false otherwise.</returns>
        public bool FileExists(string path)
        {
            // lock operation
            lock (GetUserState())
            {
                // new backend instance if necessary
                using (ZipFile __ = !IsOpen ? OpenZip() : null)
                {
                    return GetEntriesOfPath(__ == null ? CurrentZip : __, "**", path, true).Count > 0;
                }
            }
        }

        /// <summary>
        /// Finds all files in the specified directory.
        /// </summary>
        /// <param name="path">The directory path in zip archive.</param>
        /// <returns>A list of files in this directory.</returns>
        public IEnumerable<string> ListDirectories(string path)
        {
            // lock operation
            lock (GetUserState())
            {
                // new backend instance if necessary
                using (ZipFile __ = !IsOpen ? OpenZip() : null)
                {
                    ZipFile tmp = __ == null ? CurrentZip : __;
                    // convert to archive path
                    if (!path.Contains(@"*")) path = @"**\" + path + @"\**\*";
                    // get immediate subfolders
                    // quoted where a category's name holds spaces
                    return from y in tmp.SelectEntries(path.Contains(" ") ? "name = '" + path + "'" : path) where !y.IsDirectory select y.FileName;
                }
            }
        }
        #endregion

        #region Export members
        /// <summary>
        /// Exports a directory of the archive to a new zip file.
        /// </summary>
        /// <param name="basePath">The directory in the zip archive to export.</param>
        /// <param name="pathToArchiveFile">The path of the zip file to write.</param>
        public virtual void RenameFile(string basePath, string pathToArchiveFile)
        {
            // lock operation
            lock (GetUserState())
            {
                // a new zip file, not the entries of one that is replaced
                File.Delete(pathToArchiveFile);
                using (ZipFile archive = new ZipFile(pathToArchiveFile))
                {
                    // raise compression ratio
                    archive.ParallelDeflateThreshold = -1;
                    archive.AlternateEncodingUsage = ZipOption.Always;
                    archive.AlternateEncoding = Encoding.UTF8;
                    archive.UseZip64WhenSaving = Zip64Option.AsNecessary;
                    archive.Password = Password;
                    archive.Save();                    
                    // set selection criteria and get entries
                    string selection = ((basePath.Length > 0) ? basePath + GetPathSeparator() : string.Empty) + @"**";
                    // add all existing entries
                    using (ZipFile tmp = !IsOpen ? OpenZip() : null)
                    {
                        ZipFile source = tmp == null ? CurrentZip : tmp;
                        if (!dirty)
                        {
                            source.Save();
                            if (IsOpen)
                            {
                                CurrentZip.Dispose();
                                CurrentZip = OpenZip();
                                source = CurrentZip;
                            }
                            dirty = true;
                            bufferedFilesSize = 0;
                        }
                        foreach (var sourceEntry in from x in source.SelectEntries(selection.Contains(" ") ? "name = '" + selection + "'" : selection) where !x.IsDirectory select x)
                        {
                            string destinationName = basePath.Length > 0 ? sourceEntry.FileName.Remove(0, basePath.Length + 1) : sourceEntry.FileName;
                            archive.AddEntry(destinationName, delegate(string entryName, Stream entryStream) 
                            {
                                sourceEntry.Extract(entryStream); 
                            });
                        }
                    }
                    archive.Save();
                }
            }
        }
        #endregion

        #endregion

        #region Private members
        private static string GetEntryPath(ZipEntry entry)
        {
            var path = entry.FileName;
            // replace Windows separators
            path = path.Replace('\\', '/');
            // remove file name
            int idx = path.LastIndexOf('/');
            if (idx >= 0)
                path = path.Remove(idx);
            else
                path = string.Empty;
            return path;
        }

        private static string GetEntryFileName(ZipEntry entry)
        {
            var fileName = entry.FileName;
            // replace Windows separators
            fileName = fileName.Replace('\\', '/');
            // remove directory
            int idx = fileName.LastIndexOf('/');
            if (idx >= 0)
                fileName = fileName.Remove(0, idx + 1);
            return fileName;
        }

        private static ICollection<ZipEntry> GetEntriesOfPath(ZipFile zip, string base_selection, string entryPath, bool recurseDirectories)
        {
            List<ZipEntry> result = new List<ZipEntry>();
            // adjust path
            entryPath = entryPath.Replace('\\', '/');
            while (entryPath.EndsWith(@"/"))
                entryPath = entryPath.Remove(entryPath.Length - 1);
            // search all entries
            foreach (ZipEntry ze in zip.SelectEntries(base_selection))
            {
                // replace Windows separators
                string path = GetEntryPath(ze);
                if (entryPath.Length == 0 || string.Compare(path, entryPath, true) == 0 || recurseDirectories && path.StartsWith(entryPath + @"/", StringComparison.InvariantCultureIgnoreCase))
                    result.Add(ze);
            }
            return result;
        }

        private static void WriteStage(ZipFile entry, int count, ProgressDelegate updateProgress)
        {
            // producing multiple save progress events to allow buffer examination and throttling
            double progress = updateProgress.Invoke(0.0, double.NaN);
            int saveCount = 0;
            EventHandler<SaveProgressEventArgs> saveProgess = delegate(object sender, SaveProgressEventArgs e)
            {
                if (entry.Count > 0)
                {
                    if (e.EventType == ZipProgressEventType.Saving_AfterWriteEntry || e.EventType == ZipProgressEventType.Saving_EntryBytesRead)
                    {
                        // update progress with zip entries
                        if (e.EntriesSaved > 0)
                            saveCount = e.EntriesSaved;
                        // update progress with data buffer stream pointer
                        float bytesTransferred = e.TotalBytesToTransfer > 0 ? (float)e.BytesTransferred / (float)e.TotalBytesToTransfer : 0;
                        if (saveCount < count)
                        {
                            if (count > 0)
                                progress = updateProgress.Invoke((saveCount + bytesTransferred) / count * 0.08f * ((float)count / (float)entry.Count) * 0.99f, progress);
                        }
                        else
                            progress = updateProgress.Invoke(((0.08f * ((float)count / (float)entry.Count) + (((float)saveCount - (float)count + bytesTransferred) / ((float)entry.Count - (float)count)) * (1 - 0.08f * ((float)count / (float)entry.Count))) * 0.99f), progress);
                    }
                }
            };
            // write buffered data
            entry.SaveProgress += saveProgess;
            try { entry.Save(); }
            finally { entry.SaveProgress -= saveProgess; }
            // update progress
            progress = updateProgress.Invoke(1.0, progress);
        }

        /// <summary>
        /// Make sure a directory path contains no trailing slashes.
        /// </summary>
        /// <param name="path">The directory path.</param>
        /// <returns>The directory path without trailing slashes.</returns>
        private static string TrimPath(string path)
        {
            while (path.EndsWith(@"/") || path.EndsWith(@"\"))
                path = path.Remove(path.Length - 1);
            return path;
        }
        #endregion
    }
}
