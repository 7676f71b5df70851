/*
 * File-system contract of path-based reads, writes, listings, renames and deletes, with its own
 * path separator, a user state object, Flush, and a Close that reports progress.
 */
using System.Collections.Generic;
using System.IO;

using Lantevex.QuataTor.Common.Utilities;


internal interface IFileSystem
{
    #region Methods (15) 

    object GetUserState();
    char GetPathSeparator();
    void Flush();
    void Close(ProgressDelegate onProgress);
    void WriteFile(string path, Stream content);
    Stream GetStream(string path);
    void DeleteFile(string path);
    void Extract(string sourcePath, string targetPath);
    /// <summary>
    /// This overload names a target IFileSystem, so content can be extracted from one file system
    /// into another while reporting progress.
    /// </summary>
    void Extract(string sourcePath, string targetPath, IFileSystem targetFileSystem, ProgressDelegate onProgress);
    void DeleteDirectory(string path);
    bool FileExists(string path);
    bool DirectoryExists(string path);
    IEnumerable<string> ListFiles(string path, bool recursive);
    IEnumerable<string> ListDirectories(string path);
    void RenameFile(string oldPath, string newPath);

    #endregion Methods 
}
