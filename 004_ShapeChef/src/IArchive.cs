/*
 * Extends IFileSystem with change listeners, a settable archive file name and deletion of the
 * whole archive.
 */
using System;


internal interface IArchive : IFileSystem
{
    #region Methods (5) 

    void AddChangedListener(EventHandler handler);
    void RemoveChangedListener(EventHandler handler);
    string GetArchiveFileName();
    void SetArchiveFileName(string archiveFileName);
    void Delete();

    #endregion Methods 
}
