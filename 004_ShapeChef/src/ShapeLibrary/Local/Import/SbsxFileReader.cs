/*
 * Imports a category and its shapes from a zip archive in a second format. The category comes from
 * data/data.xml. The shapes come from a nested diagram.pmst entry, which is extracted to a
 * temporary file and read by a separate reader made by the injected factory. As that nested reader
 * raises each shape, this class fills in the shape's name and tags from the matching stencil XML
 * and forwards it only if it has a name. Abort is passed on to the nested reader while it runs,
 * and the temporary file is deleted when shape reading ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local.Import;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Local.Import {
  public class SbsxFileReader : ImportReader {
    private IFileSystem SbsxZipFile;
    /// <summary>
    /// Receives the temporary file path and returns the reader that produces the shapes. The
    /// constructor rejects null.
    /// </summary>
    private Func<string, IImportReader> PptPxFileReaderFactory;
    /// <summary>
    /// Set while ReadShapes runs the nested reader, so that Abort can reach it.
    /// </summary>
    private IImportReader pxReader;

    public SbsxFileReader(Stream archiveStream, Func<string, IImportReader> storyboardPptFileReaderFactory) {
      SbsxZipFile = new StreamZipArchive(archiveStream, null);

      if(storyboardPptFileReaderFactory == null) throw new ArgumentNullException(Resources.StoryboardPptFileReaderFactoryParameter);
      PptPxFileReaderFactory = storyboardPptFileReaderFactory;
    }

    public override void Read() {
      this.isAborted.Value = false;
      this.OnProgress(0d);
      SbsxZipFile.Flush();
      try {
        this.ReadCategory(OnCategoryProgress);
        if(isAborted.Value) return;
        ReadShapes(OnShapesProgress);
      } finally {
        SbsxZipFile.Close(null);
      }
      if(isAborted.Value) return;
      this.OnProgress(1d);
    }

    public override void Abort() {
      base.Abort();
      if(pxReader != null)
        pxReader.Abort();
    }

    /// <summary>
    /// Copies data/data/diagram.pmst to a new temporary file in 32 KB chunks, reporting bytes
    /// copied over entry length. On any failure the file is deleted and the exception rethrown;
    /// otherwise the caller owns the returned path and must delete it.
    /// </summary>
    private static string ExtractTempPmst(IFileSystem archive, ProgressDelegate progress) {
      var p = progress.Invoke(0d, double.NaN);
      string result = Path.GetTempFileName();
      try {
        using(var zipStream = archive.GetStream(@"data" + archive.GetPathSeparator().ToString() + "data" + archive.GetPathSeparator().ToString() + "diagram.pmst")) {
          using(var outStream = new FileStream(result, FileMode.Create, FileAccess.Write))
            Utils.CopyStream(zipStream, outStream, 32 * 1024, offset => p = progress.Invoke((double)offset / zipStream.Length, p));
        }
      } catch {
        File.Delete(result);
        throw;
      }
      p = progress.Invoke(1d, p);
      return result;
    }

    private void ReadCategory(ProgressDelegate progress) {
      double p = progress.Invoke(0d, double.NaN);
      var category = new ImportCategory();
      using(var md = SbsxZipFile.GetStream(@"data" + SbsxZipFile.GetPathSeparator().ToString() + @"data.xml")) {
        var readerSettings = new XmlReaderSettings() { CloseInput = false };
        var doc = new XmlDocument();
        using(XmlReader reader = XmlReader.Create(md, readerSettings)) {
          try {
            doc.Load(reader);
          } catch(XmlException e) {
            throw new InvalidDataException(Resources.Scripting_XmlFormatError, e);
          }
        }
        if(isAborted.Value) return;
        p = progress.Invoke(0.6f, p);
        var mainProductLabel = doc["productLabel"];
        if(mainProductLabel == null) throw new InvalidDataException(Resources.ShapeLibrary_InvalidDataFormat);
        if(isAborted.Value) return;
        p = progress.Invoke(0.8f, p);
        // The name comes from the root's name attribute, trimmed and cut to 1024 characters. A
        // missing attribute reads as empty and fails the import.
        category.Name = Utils.Truncate(mainProductLabel.GetAttribute("name").Trim(), 1024);
        if(category.Name == string.Empty) throw new InvalidDataException(Resources.ShapeLibrary_InvalidCategoryName);
        // Only the exact, case-sensitive value "off" hides shape names. A missing attribute or any
        // other value shows them.
        category.ShowShapeNames = mainProductLabel.GetAttribute("productlabels") != "off";
        if(isAborted.Value) return;
        OnCategoryRead(category);
      }
      p = progress.Invoke(1d, p);
    }

    private void ReadShapes(ProgressDelegate progress) {
      var p = progress.Invoke(0d, double.NaN);

      // Extraction takes the first 4%, the nested read 4% to 99%, and the final call 100%, so
      // nested progress 0.5 reports 0.04 + 0.5 × 0.95 = 0.515.
      var tempPptFileName = ExtractTempPmst(SbsxZipFile, pp => { p = progress.Invoke(pp * 0.04f, p); });
      try {

        pxReader = PptPxFileReaderFactory(tempPptFileName);
        pxReader.Progress += (s, a) => {
          p = progress.Invoke(0.04f + (a.Progress * 0.95f), p);
        };
        // Shapes from the nested reader are forwarded only when ReadShape returns true. A throw is
        // logged with the shape id and drops that shape without stopping the nested read.
        pxReader.ShapeRead += (s, a) => {
          bool include = false;
          try {
            include = ReadShape(a.Item);
          } catch(Exception ex) {
            Logger.Error(Resources.Scripting_ShapeDataReadError, ex, a.Item.Id);
          }
          if(include) OnShapeRead(a.Item);
        };
        pxReader.Read();
      } finally {
        try {
          // A failure to delete is only logged, so it cannot hide an exception thrown by the read
          // itself.
          File.Delete(tempPptFileName);
        } catch(Exception ex) {
          Logger.Warn(Resources.Scripting_CouldNotDeleteTemporaryFile, ex, tempPptFileName);
        }
      }
      pxReader = null;

      p = progress.Invoke(1d, p);
    }

    /// <summary>
    /// Fills Name and Tags from the stencil XML located by the shape id. Returns false, which drops
    /// the shape, when the name is empty after trimming.
    /// </summary>
    private bool ReadShape(ImportShape shape) {

      var shapeId = shape.Id;

      using(var mp = SbsxZipFile.GetStream(@"data"
                                           + SbsxZipFile.GetPathSeparator().ToString() + @"stencils"
                                           + SbsxZipFile.GetPathSeparator().ToString() + shapeId
                                           + SbsxZipFile.GetPathSeparator().ToString() + @".xml")) {
        var readerSettings = new XmlReaderSettings { CloseInput = false };
        var doc = new XmlDocument();
        using(XmlReader reader = XmlReader.Create(mp, readerSettings)) {
          try {
            doc.Load(reader);
          } catch(XmlException e) {
            throw new InvalidDataException(Resources.Scripting_XmlFormatError, e);
          }
        }
        var masterShape = doc["masterShape"];
        if(masterShape == null) throw new InvalidDataException(Resources.Scripting_InvalidXmlFormat);
        shape.Name = Utils.Truncate(masterShape.GetAttribute("name").Trim(), 128);
        if(shape.Name == string.Empty) return false;
        var tags = new System.Collections.Generic.List<string>();
        // Tags come from the comma-separated properties attribute: trimmed, deduplicated ignoring
        // case and rejoined with ", ". A missing attribute yields an empty string.
        foreach(string tag in masterShape.GetAttribute("properties").Split(',').Select(ta => ta.Trim()).Where(ta => !String.IsNullOrEmpty(ta)).Distinct(StringComparer.OrdinalIgnoreCase)) {
          tags.Add(tag);
        }
        shape.Tags = string.Join(", ", tags.ToArray());
      }
      return true;
    }

    private void OnCategoryProgress(double dp) {
      OnProgress(dp * 0.02f);
    }

    /// <summary>
    /// Shapes take the 0.02–1 range after the category's first 2%, so 0.5 reports 0.51.
    /// </summary>
    private void OnShapesProgress(double dp) {
      OnProgress(0.02f + dp * 0.98f);
    }

  }
}
