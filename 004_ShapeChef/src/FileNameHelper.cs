/*
 * Derives file names that do not collide with existing files, either in a file system directory or
 * for an archive's own file name. Each method holds the object's user-state lock while it checks
 * for and picks a name.
 */
using System.IO;
using Lantevex.QuataTor.Common.Utilities;

/// <summary>
/// Generates unique file names
/// </summary>
internal static class FileNameHelper
{
    public static string GenerateUniqueName(IFileSystem fileSystem, string name, string directory, string currentName)
    {
        // Removes the decoded substring, turns every invalid file name character into '_', and
        // passes the result to Utils.Truncate with 60. That result is the base for numbered
        // variants.
        string uniqueName = name.Replace(StringResolver.DecodeString(-1594005307), string.Empty);
        foreach (char invalidChar in Path.GetInvalidFileNameChars())
        {
            uniqueName = uniqueName.Replace(invalidChar, '_');
        }
        uniqueName = Utils.Truncate(uniqueName, 60);
        string baseName = uniqueName;
        int counter = 1;
        lock (fileSystem.GetUserState())
        {
            // The loop stops once the candidate equals currentName, so the caller's own file never
            // counts as a collision. Otherwise the first clash gives the base formatted with 2,
            // then 3, and so on.
            while (uniqueName != currentName
                   && fileSystem.FileExists(string.Concat(directory, fileSystem.GetPathSeparator().ToString(), uniqueName)))
            {
                uniqueName = string.Format(StringResolver.DecodeString(-1594001625), baseName, ++counter);
            }
        }
        return uniqueName;
    }

    public static void EnsureUniqueFileName(IArchive archive, string name)
    {
        lock (archive.GetUserState())
        {
            string extension = Path.GetExtension(archive.GetArchiveFileName());
            // Path.GetExtension returns null only for a null path. A leading decoded character is
            // dropped before the extension reaches Utils.GenerateUniqueFileName.
            if (extension == null)
            {
                extension = string.Empty;
            }
            else if (extension.StartsWith(StringResolver.DecodeString(-1594001647)))
            {
                extension = extension.Remove(0, 1);
            }
            string uniqueFileName = Utils.GenerateUniqueFileName(name, extension,
                Path.GetDirectoryName(archive.GetArchiveFileName()), archive.GetArchiveFileName());
            if (uniqueFileName != archive.GetArchiveFileName())
            {
                archive.SetArchiveFileName(uniqueFileName);
            }
        }
    }
}
