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
    Stream ReadFile(string path);
    void DeleteFile(string path);
    void CopyFile(string sourcePath, string targetPath);
    void CopyDirectory(string sourcePath, string targetPath, IFileSystem targetFileSystem, ProgressDelegate onProgress);
    void CreateDirectory(string path);
    bool FileExists(string path);
    bool DirectoryExists(string path);
    IEnumerable<string> ListFiles(string path, bool recursive);
    IEnumerable<string> ListDirectories(string path);
    void RenameFile(string oldPath, string newPath);

    #endregion Methods 
}
