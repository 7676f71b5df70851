/*
 * Imports shapes from a PowerPoint file by driving PowerPoint through its object model and feeding
 * each labelled slide into the import pipeline. Read checks the file and uses the captured
 * synchronization context to run ReadCallback, which opens the presentation read-only without a
 * window and walks its slides. For each slide whose notes hold an XML name, ProcessShape copies
 * the slide's shapes to the clipboard and builds an ImportShape from the clipboard data, a preview
 * and a 96-pixel icon. Each shape goes to OnShapeRead and is disposed right after, and each COM
 * object obtained is released in a finally block. The inherited isAborted flag is polled between
 * steps to stop early.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Lantevex.QuataTor.AddIn.Ppt;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local.Import;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.ExceptionHandling;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Import;


internal sealed class PowerPointShapeReader : ImportReader
{
    /// <summary>
    /// Context of the thread that runs the PowerPoint automation; ReadCallback is sent through it.
    /// </summary>
    private readonly SynchronizationContext _context;
    private string _filename = String.Empty;


    /// <summary>
    /// Only the context is validated here; the file name is checked for existence later, in Read.
    /// </summary>
    public PowerPointShapeReader(string filename, SynchronizationContext context)
    {
        _filename = filename;

        if (context == null)
            throw new ArgumentNullException("context");
        _context = context;
    }


    /// <summary>
    /// Blocks until the import ends, because Send runs ReadCallback synchronously on the context's
    /// thread. Progress goes 0.0, then 0.05 and per-slide values up to 0.99 from the callback, then
    /// 1.0.
    /// </summary>
    public override void Read()
    {
        // Cleared at the start of each call, so an abort from an earlier run does not stop this
        // one.
        isAborted.Value = false;
        if (!File.Exists(_filename))
            throw new FileNotFoundException(Language.Instance.GetString("ERR_COULD_FIND_FILE"));

        OnProgress(0.0);

        // Post message to application's main thread
        _context.Send(ReadCallback, null);

        // An abort skips the final 1.0 report. Exceptions inside ReadCallback are logged there and
        // not rethrown, so in that case Read still reaches the 1.0 report.
        if (isAborted.Value)
            return;

        OnProgress(1.0);
    }


    /// <summary>
    /// Reads the slide's notes text as XML and returns the trimmed name attribute of its root
    /// element, or an empty string when the notes are empty, are not valid XML or have a different
    /// root.
    /// </summary>
    private static string GetPresentationName(Microsoft.Office.Interop.PowerPoint.Slide slide)
    {
        var buf = PptUtils.GetSlideNotesText(slide);
        if (!String.IsNullOrEmpty(buf))
        {
            var doc = new XmlDocument();
            try
            {
                // Notes that are plain text land here, so ordinary slides are skipped quietly
                // instead of aborting the import.
                doc.LoadXml(buf);
            }
            catch (XmlException e)
            {
                Logger.Verbose("Can't load sygthem's slide metadata: {0}", e.Message);
                return String.Empty;
            }

            // The document indexer finds only a top-level element named mscx. GetAttribute returns
            // an empty string when name is missing, which makes the caller skip the slide.
            var node = doc["mscx"];
            if (node != null)
                return node.GetAttribute("name").Trim();
        }

        return String.Empty;
    }


    /// <summary>
    /// Returns null if clipboard data, preview or icon is missing, and first disposes whatever it
    /// has already created. A failed position read is only logged, and the shape keeps its default
    /// position.
    /// </summary>
    private static ImportShape ProcessShape(Microsoft.Office.Interop.PowerPoint.ShapeRange shapes)
    {
        var result = new ImportShape();

        // The whole range goes onto the clipboard as one item, so the shape that is built stands
        // for all shapes of the slide together.
        shapes.Copy();

        Application.DoEvents();  // WORKAROUND: Need this call for AX 5.2.1.0

        string dataFormat;
        result.Data = ClipboardHelper.GetClipboardData(out dataFormat);
        if (result.Data == null)
            return null;
        result.DataFormat = dataFormat;

        // PowerPoint stores the shape position in points, relative to the top left 
        // corner of the slide. 96 DPI == 72 points (1 in = 2.54cm = 72 pt; 96 dpi = 96 px/in = 1.333 px/pt)
        try
        {
            result.Position = new System.Drawing.PointF((Single)shapes.Left, (Single)shapes.Top);
        }
        catch (Exception e)
        {
            Logger.Warn(Language.Instance.GetString("ERR_FAILED_EXTRACT_PRESENTATION_POSITION"), e);
        }

        // The preview is taken from the same clipboard content that the Copy call above placed
        // there.
        result.Preview = ClipboardHelper.GetClipboardPreview();
        if (result.Preview == null)
        {
            result.Data.Dispose();

            return null;
        }

        // default icon size: 96px x 96 px
        result.Icon = Utils.ScaleDownImage(result.Preview, new System.Drawing.Size(96, 96));
        if (result.Icon == null)
        {
            result.Data.Dispose();
            result.Preview.Dispose();

            return null;
        }

        return result;
    }


    /// <summary>
    /// Runs on the context's thread. The nested try/finally blocks release COM objects in reverse
    /// order of acquisition, and an early return on abort still runs all of them, so the
    /// presentation is closed.
    /// </summary>
    private void ReadCallback(object state)
    {
        try
        {
            var presentations = PptUtils.GetPresentations();
            if (presentations != null)
            {
                try
                {
                    // The arguments open the file read-only, keep its file name (not untitled) and
                    // show no window.
                    var presentation = presentations.Open(_filename,
                                                            Microsoft.Office.Core.MsoTriState.msoTrue,
                                                            Microsoft.Office.Core.MsoTriState.msoFalse,
                                                            Microsoft.Office.Core.MsoTriState.msoFalse);
                    if (presentation != null)
                    {
                        try
                        {
                            if (isAborted.Value)
                                return;
                            OnProgress(0.05);

                            // Iterate slides
                            var slides = presentation.Slides;
                            if (slides != null)
                            {
                                try
                                {
                                    // PowerPoint collections are 1-based, so j runs from 1 to
                                    // Count inclusive.
                                    for (var j = 1; j <= slides.Count; ++j)
                                    {
                                        var slide = slides[j];
                                        if (slide != null)
                                        {
                                            try
                                            {
                                                var name = GetPresentationName(slide);
                                                // Slides without a name in their notes contribute no
                                                // shape, but they still advance the progress report.
                                                if (!String.IsNullOrEmpty(name))
                                                {
                                                    var shapes = slide.Shapes;
                                                    if (shapes != null)
                                                    {
                                                        try
                                                        {
                                                            // Range with no argument selects every shape on the
                                                            // slide.
                                                            var range = shapes.Range();
                                                            if (range != null)
                                                            {
                                                                ImportShape shape = null;
                                                                try
                                                                {
                                                                    try
                                                                    {
                                                                        shape = ProcessShape(range);
                                                                        if (shape == null)
                                                                            Logger.Warn("Shape '{0}': couldn't read clipboard content", name);
                                                                    }
                                                                    catch (Exception e)
                                                                    {
                                                                        Logger.Warn("Shape '{0}': couldn't read clipboard content", e, name);
                                                                    }
                                                                    finally
                                                                    {
                                                                        ComObjects.Release(range);
                                                                    }  // try...finally

                                                                    // Checked after the range is released and before the
                                                                    // shape is reported. An abort here still disposes
                                                                    // the shape in the finally block below.
                                                                    if (isAborted.Value)
                                                                        return;

                                                                    if (shape != null)
                                                                    {
                                                                        // The slide's name becomes the shape's Id, so
                                                                        // duplicate names across slides produce duplicate
                                                                        // Ids.
                                                                        shape.Id = name;
                                                                        OnShapeRead(shape);
                                                                    }
                                                                }
                                                                finally
                                                                {
                                                                    // Data, preview and icon are disposed once
                                                                    // OnShapeRead returns, so handlers must copy
                                                                    // anything they need before returning.
                                                                    if (shape != null)
                                                                    {
                                                                        if (shape.Data != null)
                                                                        {
                                                                            shape.Data.Dispose();
                                                                            shape.Data = null;
                                                                        }
                                                                        if (shape.Preview != null)
                                                                        {
                                                                            shape.Preview.Dispose();
                                                                            shape.Preview = null;
                                                                        }
                                                                        if (shape.Icon != null)
                                                                        {
                                                                            shape.Icon.Dispose();
                                                                            shape.Icon = null;
                                                                        }
                                                                    }
                                                                }  // try...finally
                                                            }  // if (range != null)
                                                        }
                                                        finally
                                                        {
                                                            ComObjects.Release(shapes);
                                                        }  // try...finally
                                                    }  // if (shapes != null)
                                                }  // if (!String.IsNullOrEmpty(name))
                                            }
                                            finally
                                            {
                                                ComObjects.Release(slide);
                                            }  // try...finally
                                        }  // if (slide != null)

                                        // Checked after each slide's COM objects are released, so
                                        // an abort takes effect between slides.
                                        if (isAborted.Value)
                                            return;  // skip the remaining slides
                                        // 0.94f * j is computed as float before the division, so
                                        // integer division cannot occur. For 10 slides, j = 5
                                        // gives 0.05 + 4.7 / 10 = 0.52, and the last slide gives
                                        // 0.99.
                                        OnProgress(0.05f + 0.94f * j / slides.Count);
                                    }  // for
                                }
                                finally
                                {
                                    ComObjects.Release(slides);
                                }  // try...finally
                            }  // if (slides != null)
                        }
                        finally
                        {
                            // The presentation is closed before its reference is released, which
                            // also happens on abort or error.
                            presentation.Close();
                            ComObjects.Release(presentation);
                        }  // try...finally
                    }  // if (presentation != null)
                }
                finally
                {
                    ComObjects.Release(presentations);
                }  // try...finally
            }  // if (presentations != null)
        }
        catch (Exception e)
        {
            // Every failure in the import is logged here, and none reaches the caller of Read.
            Logger.Error("Failed to import presentation", e);
        }
    }
}
