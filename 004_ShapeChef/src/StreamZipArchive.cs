using System;
using System.IO;
using Ionic.Zip;
using Lantevex.QuataTor.Common.Utilities;
using ZipArchive = Lantevex.QuataTor.Data.Common.Archive.ZipArchive;

/// <summary>
/// A ZipFile based container reading direct from a stream. Navigation is performed by using file path
/// like APIs.
/// </summary>
internal sealed class StreamZipArchive : ZipArchive, IDisposable
{
    /// <summary>
    /// backing field for the archive stream
    /// </summary>
    protected Stream archiveStream;

    /// <summary>
    /// Creates a new instance based on the specified stream and directory offset.
    /// </summary>
    /// <param name="reference">Reference stream</param>
    /// <param name="dirOffset"></param>
    public StreamZipArchive(Stream reference, string dirOffset = null) : base(dirOffset)
    {
        if (reference == null)
        {
            throw new ArgumentNullException(nameof(reference));
        }
        this.archiveStream = reference;
    }

    /// <summary>
    /// Releases the archive stream
    /// </summary>
    public void Dispose()
    {
        lock (GetUserState())
        {
            if (archiveStream != null)
            {
                archiveStream.Dispose();
                archiveStream = null;
            }
        }
    }

    /// <summary>
    /// Extracts file entry at specified path to specified local path.
    /// </summary>
    /// <param name="name">File entry path</param>
    /// <param name="destination">Destination path to be written to</param>
    public override void RenameFile(string name, string destination)
    {
        if (string.IsNullOrEmpty(name))
        {
            lock (GetUserState())
            {
                using (FileStream fout = File.Create(destination))
                {
                    archiveStream.Seek(0, SeekOrigin.Begin);
                    Utils.CopyStream(archiveStream, fout, 32768, null);
                    return;
                }
            }
        }
        base.RenameFile(name, destination);
    }

    /// <summary>
    /// Opens the actual ZipFile object
    /// </summary>
    /// <returns></returns>
    protected override ZipFile OpenZip()
    {
        this.archiveStream.Seek(0, SeekOrigin.Begin);
        var zip = ZipFile.Read(this.archiveStream);
        zip.AlternateEncodingUsage = ZipOption.AsNecessary;
        zip.AlternateEncoding = System.Text.Encoding.UTF8;
        zip.ParallelDeflateThreshold = -1;
        zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
        zip.Password = Password;
        return zip;
    }
}
