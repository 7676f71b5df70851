/*
 * Shows one shape-library category as an HTML page inside a WebBrowser control. Setting Category
 * navigates to an index page on a custom URI scheme. The MimeTypeFileExtensionMap made in the
 * constructor answers each request on that scheme through OnMimeTypeMapInitialized. That callback
 * returns the category screenshot as PNG, or an embedded resource, with the index template filled
 * from the category by CreateIndexFileData. A click on "/download" is cancelled and raised through
 * the download-requested listeners, and the page is rebuilt when the skin asks for a repaint or
 * when category properties change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary;
using Lantevex.ShapeChef.UI.Themes;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary.Properties;
using Lantevex.ShapeChef.Common.Utilities.PropertyEvents;
using MarkdownSharp;
using Lantevex.ShapeChef.ThirdPartyLibraries.MS.Internal.MimeTypeIdentification;
using System.Reflection;
using Lantevex.ShapeChef.Common.Localization;
using Lantevex.ShapeChef.Common.Utilities;
using Lantevex.ShapeChef.Common.Controls;
using Microsoft.Win32;
using System.Drawing;

namespace Lantevex.ShapeChef.UI.ShapeLibraryDownloadForm.Controls.WebBrowser
{
    internal sealed partial class CategoryWebBrowser : System.Windows.Forms.WebBrowser
    {
        //---------------------------------------------------------------------------
        // Members

        ISkinEngine _theme;
        /// <summary>
        /// Category currently shown; while it is non-null this control is subscribed to its
        /// PropertiesChanged event.
        /// </summary>
        ICategory _category;
        /// <summary>
        /// Handler registration for the custom scheme; it must be unregistered in Dispose so the
        /// callback stops serving this control.
        /// </summary>
        MimeTypeFileExtensionMap _mimeTypeFileExtensionMap;
        MarkdownSharp.Markdown _markdownSharp;
        WebBrowserMessageFilter _messageFilter;
        /// <summary>
        /// Private delegate behind AddDownloadRequestedEventListener and
        /// RemoveDownloadRequestedEventListener, invoked by OnDownloadRequested.
        /// </summary>
        private EventHandler _downloadRequested;

        //---------------------------------------------------------------------------
        // Constructor

        public CategoryWebBrowser()
        {
            _theme = new AdvancedThemedSkin();
            // A skin repaint rebuilds the whole page, so the index template picks up the CSS file
            // of the new theme.
            _theme.RepaintRequested += this.OnSkinsChanged;

            // Drop, context menu and browser shortcuts are turned off, so the page can only be
            // left through its own links, which OnNavigating handles.
            this.AllowWebBrowserDrop = false;
            this.IsWebBrowserContextMenuEnabled = false;
            this.ScriptErrorsSuppressed = true;
            this.WebBrowserShortcutsEnabled = false;

            _markdownSharp = new Markdown();
            // Bare URLs in a category description become links once Markdown is rendered.
            _markdownSharp.AutoHyperlink = true;

            // OnMimeTypeMapInitialized serves the content for each URL on HtmlUriScheme, including
            // the index page that BuildAndNavigate opens.
            _mimeTypeFileExtensionMap = MimeTypeFileExtensionMap.Create(HtmlUriScheme, OnMimeTypeMapInitialized);

            // Add the message filter to the application
            _messageFilter = new WebBrowserMessageFilter(this);
            // The application keeps this filter in its list until Dispose removes it.
            Application.AddMessageFilter(_messageFilter);
        }
        
        //---------------------------------------------------------------------------

        public ICategory Category
        {
            get { return _category; }
            set
            {
                // Assigning the same category again does nothing, so the page is not reloaded.
                if (_category != value)
                {
                    if (_category != null)
                    {
                        // The old category is unsubscribed before the field changes, because
                        // UnRegisterFromCategoryEvents works on _category.
                        UnRegisterFromCategoryEvents();
                    }

                    _category = value;
                    
                    // Navigates before subscribing; a null value shows about:blank.
                    BuildAndNavigate();

                    if (_category != null)
                    {
                        RegisterToCategoryEvents();
                    }
                }
            }
        }

        public void AddDownloadRequestedEventListener(EventHandler eventHandler)
        {
            _downloadRequested += eventHandler;
        }

        public void RemoveDownloadRequestedEventListener(EventHandler eventHandler)
        {
            _downloadRequested -= eventHandler;
        }

        //---------------------------------------------------------------------------

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_mimeTypeFileExtensionMap != null)
                {
                    // Stops the scheme callback from reaching this control after disposal.
                    _mimeTypeFileExtensionMap.Unregister();
                    _mimeTypeFileExtensionMap = null;
                }
                if (_theme != null)
                {
                    _theme.Dispose();
                    _theme = null;
                }
                // Removes the filter added in the constructor.
                Application.RemoveMessageFilter(_messageFilter);
            }
            base.Dispose(disposing);
        }

        //---------------------------------------------------------------------------

        protected override void OnNavigating(WebBrowserNavigatingEventArgs e)
        {
            // Only the path is checked, so any scheme or host whose path is "/download" is
            // cancelled and turned into a download request.
            if (e.Url.AbsolutePath == "/download")
            {
                e.Cancel = true;
                OnDownloadRequested();
            }
            // If the uri scheme is in another protocol 
            // launch the appropriate program and cancel
            else if (e.Url.Scheme != "http" && e.Url.Scheme != "https" && e.Url.Scheme != "data")
            {
                // Any scheme other than http, https or data is handed to the shell with
                // Process.Start, and the browser does not navigate.
                e.Cancel = true;
                System.Diagnostics.Process.Start(e.Url.AbsoluteUri);
            }

            // Raise base class event
            base.OnNavigating(e);
        }

        /// <summary>
        /// Raises the event with EventArgs.Empty; nothing happens when no listener is registered.
        /// </summary>
        protected void OnDownloadRequested()
        {
            if (_downloadRequested != null)
                _downloadRequested(this, EventArgs.Empty);
        }
        
        //---------------------------------------------------------------------------

        private static string GetMimeType(string fileExtension, string defaultMimeType)
        {
            // Case is ignored, so "PNG" and "png" both give "image/png". Any other extension,
            // including an empty one, returns defaultMimeType.
            switch (fileExtension.ToLower())
            {
                case "png":
                case "gif":
                    return "image/" + fileExtension.ToLower();
                case "jpg":
                case "jpeg":
                    return "image/jpeg";
                case "bmp":
                    return "image/bmp";
                case "ico":
                    return "image/vnd.microsoft.icon";
                case "tiff":
                case "tif":
                    return "image/tiff";
                case "ogg":
                case "ogv":
                    return "audio/ogg";
                case "oga":
                    return "audio/ogg";
                case "mid":
                case "midi":
                    return "audio/midi";
                case "mp4a":
                    return "audio/mp4";
                case "wma":
                    return "audio/x-ms-wma";
                case "ra":
                case "ram":
                    return "audio/vnd.rn-realaudio";
                case "wav":
                    return "audio/x-wav";
                case "mp3":
                case "mpeg":
                case "mpga":
                case "m2a":
                case "m3a":
                    return "audio/mpeg";
                case "m4a":
                    return "audio/x-m4a";
                case "aac":
                    return "audio/aac";
                case "m4p":
                    return "audio/mp4a-latm";
                case "mp4":
                case "m4v":
                case "mpeg1":
                case "mpeg2":
                    return "video/mpeg";
                case "mov":
                case "qt":
                    return "video/quicktime";
                case "wmv":
                    return "video/x-ms-wmv";
                case "webm":
                    return "video/webm";
                case "flv":
                    return "video/x-flv";
                default:
                    return defaultMimeType;
            }
        }

        /// <summary>
        /// SecurityElement.Escape turns &lt;, &gt;, &amp;, " and ' into entities, so "A&amp;B"
        /// becomes "A&amp;amp;B" before it is placed in the HTML.
        /// </summary>
        private static string EncodeForXml(string value)
        {
            return System.Security.SecurityElement.Escape(value);
        }

        private void OnCategoryPropertiesChanged(object sender, PropertiesChangedEventArgs<CategoryProperty> e)
        {
            System.Windows.Forms.MethodInvoker method = null;

            // An empty change set is ignored.
            if (e.Properties.Count() != 0)
            {
                // A change to Name alone skips the rebuild. A set such as Name and Description
                // still rebuilds the page.
                if (e.Properties.Count() != 1 || !e.Properties.Contains(CategoryProperty.Name))
                {
                    // BeginInvoke needs a window handle, so changes that arrive before the handle
                    // exists or during disposal are dropped.
                    if (this.IsHandleCreated && !this.Disposing)
                    {
                        if (method == null)
                        {
                            method = delegate()
                                {
                                    BuildAndNavigate();
                                };
                        }
                        // Queues BuildAndNavigate on the control's UI thread, because the event
                        // may be raised on another thread.
                        base.BeginInvoke(method);
                    }
                }
            }
        }

        private void RegisterToCategoryEvents()
        {
            if (_category != null)
            {
                _category.PropertiesChanged += this.OnCategoryPropertiesChanged;
            }
        }

        private void UnRegisterFromCategoryEvents()
        {
            if (_category != null)
            {
                _category.PropertiesChanged -= this.OnCategoryPropertiesChanged;
            }
        }

        /// <summary>
        /// The first argument is the requested URL as a string, not a file extension. It returns
        /// the stream to serve and its content type, or null for both when no category is set or
        /// the URL does not parse.
        /// </summary>
        Stream OnMimeTypeMapInitialized(string ext, out string contentType)
        {
            // Get the file stream from the embedded resource
            Stream inputStream = null;
            Uri url;
            if (_category != null && Uri.TryCreate(ext, UriKind.RelativeOrAbsolute, out url))
            {
                // For "/index.html", Path.GetExtension gives ".html" and the leading dot is
                // removed, leaving "html".
                string extension = Path.GetExtension(url.AbsolutePath);
                if (extension != null && extension.Length > 0)
                {
                    extension = extension.Remove(0, 1);
                }
                contentType = GetMimeType(extension, DefaultMimeType);

                if (url.AbsolutePath == BannerImageUriAbsolutePath)
                {
                    // The banner URL is served from memory rather than from resources.
                    inputStream = new MemoryStream();

                    if (this._category.Screenshot != null)
                    {
                        this._category.Screenshot.Save(inputStream, System.Drawing.Imaging.ImageFormat.Png);
                    }
                    else
                    {
                        // Without a screenshot, a 1x1 PNG is written, so the image request still
                        // gets a valid PNG.
                        using (Bitmap bitmap = new Bitmap(1, 1))
                        {
                            bitmap.Save(inputStream, System.Drawing.Imaging.ImageFormat.Png);
                        }
                    }
                }
                else
                {
                    // Slashes in the path become dots to form a manifest resource name, so
                    // "/images/a.png" adds ".images.a.png" after the namespace and
                    // WebFilesResourceFolder. A missing resource yields a null stream.
                    string resourcePath = this.GetType().Namespace + "." + WebFilesResourceFolder + url.AbsolutePath.Replace('/', '.');
                    inputStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourcePath);

                    // Replace the template file with the GUI values
                    if (inputStream != null && url.AbsolutePath == IndexFileUriAbsolutePath)
                    {
                        // Only the index file is treated as a template; other resources are served
                        // unchanged.
                        inputStream = CreateIndexFileData(inputStream);
                    }
                }
            }
            else
            {
                contentType = null;
            }

            return inputStream;
        }

        private string GetSkinCssFileName()
        {
            // Maps the active skin to its stylesheet. All three Office 2013 themes share the light
            // file, and an unknown theme falls back to the Office 2010 Silver file.
            switch (this._theme.Theme)
            {
                case Lantevex.ShapeChef.UI.Themes.UiTheme.Office2007Blue:
                    return Office2007BlueWebCssFileName;
                case Lantevex.ShapeChef.UI.Themes.UiTheme.Office2007Silver:
                    return Office2007SilverWebCssFileName;
                case Lantevex.ShapeChef.UI.Themes.UiTheme.Office2007Black:
                    return Office2007BlackWebCssFileName;
                case Lantevex.ShapeChef.UI.Themes.UiTheme.Office2010Blue:
                    return Office2010BlueWebCssFileName;
                case Lantevex.ShapeChef.UI.Themes.UiTheme.Office2010Silver:
                    return Office2010SilverWebCssFileName;
                case Lantevex.ShapeChef.UI.Themes.UiTheme.Office2010Black:
                    return Office2010BlackWebCssFileName;
                case Lantevex.ShapeChef.UI.Themes.UiTheme.Office2013White:
                    return Office2013LightWebCssFileName;
                case Lantevex.ShapeChef.UI.Themes.UiTheme.Office2013LightGray:
                    return Office2013LightWebCssFileName;
                case Lantevex.ShapeChef.UI.Themes.UiTheme.Office2013DarkGray:
                    return Office2013LightWebCssFileName;
                default:
                    return Office2010SilverWebCssFileName;
            }
        }

        /// <summary>
        /// Reads the whole template, then fills each placeholder with localized labels and the
        /// category's values. It returns the result as a new UTF-8 MemoryStream. The StreamReader
        /// disposes the incoming stream.
        /// </summary>
        Stream CreateIndexFileData(Stream stream)
        {
            string sourceText;
            using (StreamReader reader = new StreamReader(stream))
            {
                sourceText = reader.ReadToEnd();
            }
            TemplateEngine template = new TemplateEngine(sourceText);
            template.SetValue("CostText", Strings.DownloadCost);
            template.SetValue("ShapeCountText", Strings.DownloadNumberOfShapes);
            template.SetValue("AuthorText", Strings.DownloadAuthor);
            template.SetValue("LicenseText", Strings.DownloadLicense);
            template.SetValue("TagsText", Strings.DownloadTags);
            template.SetValue("SkinCssFileName", GetSkinCssFileName());
            // Plain-text values are escaped. Markdown output and the built author and license
            // links are inserted as HTML.
            template.SetValue("CategoryName", EncodeForXml(this._category.Name));
            string description;
            if (string.IsNullOrEmpty(this._category.Description))
            {
                description = Strings.MissingDownloadDescription;
            }
            else
            {
                // the library's HTML is shown as text: only its Markdown is rendered
                description = _markdownSharp.Transform(_category.Description.Replace("<", "&lt;"));
            }
            template.SetValue("Description", description);
            // A paid category shows the buy label with its cost in parentheses, and a free one
            // shows the plain download label.
            template.SetValue("DownloadText", _category.IsPaid ? Strings.DownloadBuyNow + string.Format(" ({0})", _category.Cost) : Strings.DownloadNow);
            // The download anchor is written here only when the category has no screenshot.
            template.SetValue("DownloadBottomAnchor", this._category.Screenshot == null ? "<a id=\"downloadAnchor\" name=\"downloadAnchor\"></a>" : string.Empty);
            string cost = (this._category.IsPaid ? string.Format("{0}", this._category.Cost) : Strings.DownloadFree);
            template.SetValue("Cost", EncodeForXml(cost));
            // ShapeCount is grouped by thousands in the current culture, so 12345 prints as
            // "12,345" under en-US.
            template.SetValue("ShapeCount", this._category.ShapeCount.ToString("#,0"));
            string authors;
            // Both name and website give a link, a name alone gives plain text, and with no name
            // the placeholder is N/A even when a website exists.
            if (!string.IsNullOrEmpty(this._category.Author) && !string.IsNullOrEmpty(this._category.AuthorWebsite))
            {
                authors = string.Format("<a href={0}>{1}</a>", EncodeForXml(this._category.AuthorWebsite), EncodeForXml(this._category.Author));
            }
            else if (!string.IsNullOrEmpty(this._category.Author))
            {
                authors = EncodeForXml(this._category.Author);
            }
            else
            {
                authors = Strings.NotAvailableAbbr;
            }
            template.SetValue("Author", authors);
            string license;
            // Same three cases as the author: link, plain text, or N/A.
            if (!string.IsNullOrEmpty(this._category.License) && !string.IsNullOrEmpty(this._category.LicenseLink))
            {
                license = string.Format("<a href={0}>{1}</a>", EncodeForXml(this._category.LicenseLink), EncodeForXml(this._category.License));
            }
            else if (!string.IsNullOrEmpty(this._category.License))
            {
                license = EncodeForXml(this._category.License);
            }
            else
            {
                license = Strings.NotAvailableAbbr;
            }
            template.SetValue("License", license);
            string tags = this._category.Tags;
            if (string.IsNullOrEmpty(tags))
            {
                tags = Strings.NotAvailableAbbr;
            }
            template.SetValue("Tags", EncodeForXml(tags));

            return new MemoryStream(Encoding.UTF8.GetBytes(template.Text));
        }

        //---------------------------------------------------------------------------

        private void BuildAndNavigate()
        {
            if (this._category != null)
            {
                // Opens the index page on the custom scheme, whose content
                // OnMimeTypeMapInitialized produces.
                Navigate(string.Format("{0}://{1}{2}", HtmlUriScheme, ShapeChefDlUriHost, IndexFileUriAbsolutePath));
            }
            else
            {
                // With no category, the browser shows an empty page.
                Navigate("about:blank");
            }
        }

        private void OnSkinsChanged(object sender, EventArgs e)
        {
            BuildAndNavigate();
        }
    }
}
