/*
 * Reads a zip-based shape archive from a stream and reports its contents through the base reader's
 * events: first one category from the root "data" entry, then one shape for each listed directory.
 * Read drives the sequence: it resets the abort flag, flushes the archive, and closes it in a
 * finally block whether reading finishes, aborts or throws. Each stage maps its own 0–1 progress
 * into a slice of the overall range. Between steps each stage checks the shared abort flag and
 * returns early without reporting completion. A shape that fails to parse is logged and skipped,
 * while a bad category ends the whole import by throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Drawing;
using System.Globalization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local.Import;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Local.Import {

  public class PmstFileReader : ImportReader {

    /// <summary>
    /// Archive opened in the constructor and closed by Read when it finishes, whatever the outcome.
    /// </summary>
    private IFileSystem PmstZipFile;

    public PmstFileReader(Stream archiveStream) {
      PmstZipFile = new StreamZipArchive(archiveStream, StringResolver.DecodeString(-1593999974));
    }

    public override void Read() {
      this.isAborted.Value = false;
      this.OnProgress(0d);
      PmstZipFile.Flush();
      try {
        ReadCategory(OnCategoryProgress);
        if(isAborted.Value) return;
        ReadShapes((double d) => {
          // Shapes take the 0.02–1 range left after the category's first 2%, so shape progress 0.5
          // reports 0.02 + 0.5 × 0.98 = 0.51.
          this.OnProgress(0.02f + (d * 0.98f));
        });
      } finally {
        PmstZipFile.Close(null);
      }
      // An abort skips the final 100% report, so listeners see progress stop short of completion.
      if(isAborted.Value) return;
      this.OnProgress(1d);
    }

    private void ReadCategory(ProgressDelegate progress) {
      // Each progress call returns a value that is passed back as the previous value on the next
      // call, and the chain starts from NaN.
      double p = progress.Invoke(0d, double.NaN);
      var category = new ImportCategory();
      using(var md = PmstZipFile.GetStream(@"data")) {
        // CloseInput is false so that disposing the XmlReader leaves the archive entry stream for
        // the outer using block to dispose.
        var readerSettings = new XmlReaderSettings { CloseInput = false };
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
        var root = doc["data"];
        if(root == null) throw new InvalidDataException(Resources.ShapeLibrary_InvalidDataFormat);
        Version version;
        // Only version exactly 1.0 passes: "1.0.0" parses to Version(1,0,0), which is not equal to
        // Version(1,0), so it is rejected as well. Parse failures become InvalidDataException, and
        // any other exception propagates unchanged.
        try {
          version = new Version(root.GetAttribute("version"));
        } catch(Exception ex) {
          if(ex is ArgumentException || ex is FormatException || ex is System.FormatException || ex is OverflowException)
            throw new InvalidDataException(Resources.ShapeLibrary_InvalidDataFormat, ex);
          else
            throw;
        }
        if(version != new Version(1, 0)) throw new InvalidDataException(Resources.FileVersionIsNotCompatible);
        if(isAborted.Value) return;
        p = progress.Invoke(0.8f, p);
        var name = root["name"];
        if(name == null) throw new InvalidDataException(Resources.ShapeLibrary_MissingNameAttribute);
        // The name is trimmed and cut to 128 characters, and a name that is empty after trimming
        // fails the import.
        category.Name = Utils.Truncate(name.InnerText.Trim(), 128);
        if(category.Name == string.Empty) throw new InvalidDataException(Resources.ShapeLibrary_InvalidCategoryName);
        // Shape names are shown unless the optional element says otherwise. A value
        // Convert.ToBoolean cannot parse, such as "1", only logs a warning and keeps true.
        category.ShowShapeNames = true;
        var showShapeNames = root["showshapenames"];
        if(showShapeNames != null) {
          try {
            category.ShowShapeNames = Convert.ToBoolean(showShapeNames.InnerText);
          } catch(FormatException) {
            Logger.Warn(Resources.ShapeLibrary_InvalidShowShapeNamesAttribute);
          }
        }
        if(isAborted.Value) return;
        OnCategoryRead(category);
      }
      p = progress.Invoke(1d, p);
    }

    private void ReadShapes(ProgressDelegate progress) {
      var p = progress.Invoke(0d, double.NaN);
      var guids = PmstZipFile.ListDirectories(StringResolver.DecodeString(-1594000202)).ToList();
      p = progress.Invoke(0.2f, p);
      for(var i = 0; i < guids.Count; i++) {
        // The last 13 characters of each listed directory name are removed to form the shape id
        // used in that shape's entry paths.
        var guid = guids[i].Substring(0, guids[i].Length - 13);
        try {
          // Listing takes the first 20%, and each of n shapes gets an equal slice of the remaining
          // 80%. With 4 shapes, shape i = 1 at half done reports 0.2 + (1 + 0.5) / 4 × 0.8 = 0.5.
          this.ReadShape(guid, (ProgressDelegate)(dp =>
                                                  p = progress.Invoke(0.2f + (i + (1d * dp)) / guids.Count * 0.8f, p)));
        } catch(Exception ex) {
          // A failing shape is logged with its id and the loop moves on, so one broken shape does
          // not stop the import. The end of its slice is still reported below.
          Logger.Error(Resources.Scripting_ShapeDataReadError, ex, guid);
        }
        if(isAborted.Value) return;
        p = progress.Invoke(0.2f + (i + 1d) / guids.Count * 0.8f, p);
      }
      p = progress.Invoke(1d, p);
    }

    /// <summary>
    /// Builds one ImportShape from the shape's metadata.xml, icon.png, preview.png and data.xml
    /// entries, hands it to OnShapeRead, then disposes its images and data stream.
    /// </summary>
    private void ReadShape(string shapeId, ProgressDelegate progress) {
      var shape = new ImportShape();
      double p = progress.Invoke(0d, double.NaN);
      using(var mp = PmstZipFile.GetStream(shapeId + PmstZipFile.GetPathSeparator().ToString() + @"metadata.xml")) {
        var readerSettings = new XmlReaderSettings() { CloseInput = false };
        var doc = new XmlDocument();
        using(XmlReader reader = XmlReader.Create(mp, readerSettings)) {
          try {
            doc.Load(reader);
          } catch(XmlException e) {
            throw new InvalidDataException(Resources.Scripting_XmlFormatError, e);
          }
        }
        if(isAborted.Value) return;
        var metadata = doc["metadata"];
        if(metadata == null) throw new InvalidDataException(Resources.ShapeLibrary_MissingNameAttribute);
        try {
          var version = new Version(metadata.GetAttribute("version"));

          if(version != new Version(1, 0))
            throw new InvalidDataException(Resources.FileVersionIsNotCompatible);
        } catch(Exception ex) {
          if(ex is ArgumentException || ex is FormatException || ex is System.FormatException || ex is OverflowException)
            throw new InvalidDataException(Resources.ShapeLibrary_InvalidDataFormatDetailed, ex);
          else
            throw;
        }
        var name = metadata["name"];
        if(name == null) throw new InvalidDataException(Resources.ShapeLibrary_InvalidDataFormatDetailed);
        shape.Name = Utils.Truncate(name.InnerText.Trim(), 128);
        if(shape.Name == string.Empty) throw new InvalidDataException(Resources.ShapeLibrary_InvalidShapeName);
        var tags = metadata["tags"];
        if(tags != null) {
          var tl = new List<string>();
          // Tags are split on commas, trimmed, emptied entries dropped and duplicates removed
          // ignoring case, keeping the first spelling. For example " a, B ,b,,c" becomes "a, B,
          // c".
          foreach(string tag in tags.InnerText.Split(',').Select(ta => ta.Trim()).Where(ta => !String.IsNullOrEmpty(ta)).Distinct(StringComparer.OrdinalIgnoreCase)) {
            tl.Add(tag);
          }
          shape.Tags = string.Join(", ", tl.ToArray());
        }
        var position = metadata["position"];
        if(position != null) {
          // Splits at the first comma only, so "12.5, 40" gives the point (12.5, 40). Anything
          // that does not parse as two invariant-culture numbers leaves Position unset without an
          // error.
          var xyArr = position.InnerText.Split(new char[] { ',' }, 2).Select(s => s.Trim()).ToArray();
          float x, y;
          if(xyArr.Length == 2 && float.TryParse(xyArr[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out x) && float.TryParse(xyArr[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out y)) {
            shape.Position = new PointF(x, y);
          }
        }
        var dataFormat = metadata["dataFormat"];
        if(dataFormat != null) {
          shape.DataFormat = dataFormat.InnerText.Trim();
        }
      }
      if(isAborted.Value) return;
      p = progress.Invoke(0.02f, p);

      try {
        // A null stream leaves the icon unset rather than failing. Of the shape's files after the
        // metadata, only a missing data.xml is an error.
        using(var icon = PmstZipFile.GetStream(shapeId + PmstZipFile.GetPathSeparator().ToString() + @"icon.png")) {
          if(icon != null)
            shape.Icon = new Bitmap(icon);
        }

        if(isAborted.Value) return;
        p = progress.Invoke(0.2f, p);

        using(var preview = PmstZipFile.GetStream(shapeId + PmstZipFile.GetPathSeparator().ToString() + @"preview.png")) {
          if(preview != null)
            shape.Preview = new Bitmap(preview);
        }

        if(isAborted.Value) return;
        p = progress.Invoke(0.5, p);

        shape.Data = PmstZipFile.GetStream(shapeId + PmstZipFile.GetPathSeparator().ToString() + @"data.xml");

        if(shape.Data == null) throw new InvalidDataException(Resources.ShapeLibrary_ShapeDataNotFound);

        if(isAborted.Value) return;
        // Listeners must use or copy Icon, Preview and Data during OnShapeRead, because the
        // finally block below disposes them and clears the fields right after.
        OnShapeRead(shape);
      } finally {
        // Runs on abort and on failure too, so partly loaded images and the data stream are
        // released.
        if(shape.Icon != null) {
          shape.Icon.Dispose();
          shape.Icon = null;
        }
        if(shape.Preview != null) {
          shape.Preview.Dispose();
          shape.Preview = null;
        }
        if(shape.Data != null) {
          shape.Data.Dispose();
          shape.Data = null;
        }
      }
      // Skipped when the method returns early on abort or leaves by an exception.
      p = progress.Invoke(1d, p);
    }

    /// <summary>
    /// Maps category progress into the first 2% of the overall range, so 0.5 reports 0.01.
    /// </summary>
    private void OnCategoryProgress(double dp) {
      OnProgress(dp * 0.02f);
    }
  }
}
