/*
 * Renders a details page for one shape library category inside a WebBrowser control. Setting a
 * category, changing the theme or changing the font scale each call UpdateContent, which navigates
 * to a fresh address on the "cizmo" protocol. The protocol's resolver, ProtocolRequestDataHandler,
 * then answers each request of that page: the category screenshot or a placeholder, an embedded
 * skin resource, or styles.css filled in by TransformCss from the current category's fields.
 * OnNavigating cancels every other scheme except two, hands http, https and mailto links to the
 * system, and turns a request for /requestdownload.xml into the ActionRequested callback.
 */
using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Online;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.PropertyEvents;
using Lantevex.QuataTor.UI.Common.Utilities;
using Lantevex.QuataTor.UI.Themes;
using ComponentFactory.Krypton.Toolkit;
using System.ComponentModel;
using System.Collections.Generic;

namespace Lantevex.QuataTor.UI.ShapeLibraryDownloadForm.Controls.WebBrowser
{
    /// <summary>
    /// A read-only view: the page shows the category, and its only way back to the host is the
    /// download request seen in OnNavigating.
    /// </summary>
    sealed class CategoryWebBrowser : System.Windows.Forms.WebBrowser, IControlWithFontSizeScaleFactor
    {
        #region Fields

        /// <summary>
        /// Watches the application theme; disposed in Dispose.
        /// </summary>
        private IThemeProvider _themeProvider;
        /// <summary>
        /// While non-null, the control is subscribed to this category's PropertiesChanged; null
        /// makes UpdateContent show about:blank.
        /// </summary>
        private ICategory _category = null;
        /// <summary>
        /// Registration handle for the cizmo protocol; stays null when registration threw
        /// DllNotFoundException, and Dispose checks for that.
        /// </summary>
        private ProtocolFactory _protocol;
        /// <summary>
        /// One converter is reused for every description; AutoHyperlink turns bare URLs in the
        /// Markdown into links.
        /// </summary>
        private MarkdownSharp.Markdown _markdown;
        /// <summary>
        /// Added application-wide in the constructor, so Dispose must remove it again.
        /// </summary>
        private ChildMouseRouter _messageFilter;
        /// <summary>
        /// Kept as a private delegate and exposed through AddActionRequested and
        /// RemoveActionRequested instead of a public event.
        /// </summary>
        private EventHandler _actionRequested;

        /// <summary>
        /// Scales the thumbnail size written into the stylesheet; see TransformCss.
        /// </summary>
        private float _fontSizeScaleFactor = 1.0f;

        #endregion

        #region Events

        public event System.EventHandler FontSizeScaleFactorChanged;

        #endregion

        #region Constructors

        public CategoryWebBrowser()
        {
            _themeProvider = new ThemeWatcher();
            // A theme change rebuilds the page so the stylesheet picks up the new SkinsPath.
            _themeProvider.AddThemeChanged((e, m) => { UpdateContent(); });

            // These four settings keep the page a fixed view: no dropped files, no browser context
            // menu, no script error dialogs and no browser shortcuts.
            AllowWebBrowserDrop = false;
            IsWebBrowserContextMenuEnabled = false;
            ScriptErrorsSuppressed = true;
            WebBrowserShortcutsEnabled = false;

            _markdown = new MarkdownSharp.Markdown();
            _markdown.AutoHyperlink = true;

            try
            {
                // The resolver is called for every cizmo request the page makes, including the
                // stylesheet and images it references.
                _protocol = ProtocolFactory.Register("cizmo", new ProtocolFactory.ContentResolver(ProtocolRequestDataHandler));
            }
            catch (DllNotFoundException ex)
            {
                // urlmon exists on Windows only; without it the category pages are not shown.
                Lantevex.QuataTor.Common.Utilities.Logging.Logger.Warn("The cizmo: protocol could not be registered.", ex);
            }

            _messageFilter = new ChildMouseRouter(this);
            // The router is built with this control before it is added as a filter.
            Application.AddMessageFilter(_messageFilter);

        }

        #endregion

        #region Properties

        public float FontSizeScaleFactor
        {
            get 
            { 
                return _fontSizeScaleFactor; 
            }
            set
            {
                // Exact float comparison: assigning the current value neither navigates nor raises
                // the event.
                if (_fontSizeScaleFactor != value)
                {
                    _fontSizeScaleFactor = value;
                    // The page is rebuilt first, so handlers of FontSizeScaleFactorChanged run
                    // after the new navigation has started.
                    UpdateContent();
                    RaiseFontSizeScaleFactorChanged();
                }
            }
        }

        #endregion

        #region Methods

        public ICategory GetCategory()
        {
            return _category;
        }

        public void SetCategory(ICategory category)
        {
            // Reference comparison, so passing the same category again does not rebuild the page;
            // its property changes reach the page through _category_PropertiesChanged instead.
            if (category != _category)
            {
                if (_category != null)
                {
                    // Detach from the old category so its later changes no longer rebuild this
                    // page.
                    _category.PropertiesChanged -= _category_PropertiesChanged;
                }

                _category = category;
                if (_category != null)
                {
                    _category.PropertiesChanged += _category_PropertiesChanged;
                }
                UpdateContent();
            }
        }

        /// <summary>
        /// Handlers run when the page asks for /requestdownload.xml.
        /// </summary>
        public void AddActionRequested(EventHandler handler)
        {
            _actionRequested += handler;
        }

        public void RemoveActionRequested(EventHandler handler)
        {
            _actionRequested -= handler;
        }

        /// <summary>
        /// Undoes what the constructor set up: unregisters the protocol, disposes the theme watcher
        /// and removes the message filter.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_protocol != null)
                {
                    _protocol.Unregister();
                    _protocol = null;
                }

                if (_themeProvider != null)
                {
                    _themeProvider.Dispose();
                    _themeProvider = null;
                }

                Application.RemoveMessageFilter(_messageFilter);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs before every navigation, including the ones started by UpdateContent and by links
        /// inside the page.
        /// </summary>
        protected override void OnNavigating(WebBrowserNavigatingEventArgs e)
        {
            // Handle download request before MIME type handler is called for dummy download XML...
            if (e.Url.AbsolutePath == "/requestdownload.xml")
            {
                // Cancelled here so no MIME handler sees the download address; DoEvents lets
                // pending window messages run before the callback.
                e.Cancel = true;
                Application.DoEvents();
                RaiseActionRequested();
            }
            // Cancel invalid navigation and open it in default web browser
            else if (   e.Url.Scheme != "cizmo" &&
                        e.Url.Scheme != "hop" &&
                        e.Url.Scheme != ResourceStringLoader.ResolveString(1602815950))
            {
                // Every other scheme is cancelled; only http, https and mailto are opened
                // externally, anything else is dropped without a message.
                e.Cancel = true;
                if (e.Url.Scheme == Uri.UriSchemeHttp ||
                    e.Url.Scheme == Uri.UriSchemeHttps ||
                    e.Url.Scheme == Uri.UriSchemeMailto)
                {
                    System.Diagnostics.Process.Start(e.Url.AbsoluteUri);
                }
            }

            // The base call runs for cancelled navigations too, so Navigating handlers still see
            // the event with Cancel already set.
            base.OnNavigating(e);
        }

        protected void RaiseFontSizeScaleFactorChanged()
        {
            if (FontSizeScaleFactorChanged != null)
            {
                FontSizeScaleFactorChanged(this, EventArgs.Empty);
            }
        }


        protected void RaiseActionRequested()
        {
            if (_actionRequested != null)
            {
                _actionRequested(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Lowercases the extension and compares it against a fixed table, returning defaultValue
        /// when nothing matches; for example "PNG" becomes "png" and maps to "image/png", while an
        /// unknown extension yields defaultValue.
        /// </summary>
        private static string ConvertMimeType(string extension, string defaultValue)
        {
            string str = extension.ToLower();

            if (str == ResourceStringLoader.ResolveString(1602828634) ||
                str == ResourceStringLoader.ResolveString(1602828588))
            {
                return ResourceStringLoader.ResolveString(1602828466);
            }
            if (str == ResourceStringLoader.ResolveString(1602828599))
            {
                return ResourceStringLoader.ResolveString(1602828418);
            }
            if (str == ResourceStringLoader.ResolveString(1602828603))
            {
                return ResourceStringLoader.ResolveString(1602828390);
            }
            if (str == ResourceStringLoader.ResolveString(1602828557))
            {
                return ResourceStringLoader.ResolveString(1602828405);
            }
            if (str == ResourceStringLoader.ResolveString(1602828567))
            {
                return ResourceStringLoader.ResolveString(1602828358);
            }
            if (str == ResourceStringLoader.ResolveString(1602828568))
            {
                return ResourceStringLoader.ResolveString(1602828379);
            }
            if (str == ResourceStringLoader.ResolveString(1602828514))
            {
                return ResourceStringLoader.ResolveString(1602828330);
            }
            if (str == ResourceStringLoader.ResolveString(1602828532))
            {
                return ResourceStringLoader.ResolveString(1602828346);
            }
            if (str == "gif")
            {
                return "image/gif";
            }
            if (str == ResourceStringLoader.ResolveString(1602828480))
            {
                return ResourceStringLoader.ResolveString(1602828315);
            }
            if (str == ResourceStringLoader.ResolveString(1602828490))
            {
                return ResourceStringLoader.ResolveString(1602829291);
            }
            if (str == ResourceStringLoader.ResolveString(1602828508))
            {
                return ResourceStringLoader.ResolveString(1602829254);
            }
            if (str == "png")
            {
                return "image/png";
            }
            if (str == ResourceStringLoader.ResolveString(1602828456))
            {
                return ResourceStringLoader.ResolveString(1602829240);
            }
            return defaultValue;
        }

        /// <summary>
        /// SecurityElement.Escape replaces &lt;, &gt;, &amp;, " and ' with XML entities, so
        /// category text inserted into the page stays text.
        /// </summary>
        private static string EscapeText(string value)
        {
            return System.Security.SecurityElement.Escape(value);
        }

        /// <summary>
        /// Skips the rebuild when the set of changed properties is empty or holds only
        /// IsDownloaded; for example {IsDownloaded} does nothing, while {IsDownloaded, Name}
        /// rebuilds.
        /// </summary>
        private void _category_PropertiesChanged(object e, PropertiesChangedEventArgs<CategoryProperty> m)
        {
            // Update content only if property impacting rendering has changed
            if (m.Properties.Count() != 0 &&
                (m.Properties.Count() != 1 || !m.Properties.Contains(CategoryProperty.IsDownloaded)))
            {
                // Passed through ControlUtils.ExecuteThreadSafeAsync, as the event may be raised
                // outside the control's thread.
                ControlUtils.ExecuteThreadSafeAsync(this, UpdateContent);
            }
        }

        /// <summary>
        /// Resolver for cizmo addresses. Without a category, or when the address does not parse, it
        /// returns a null stream with a null MIME type.
        /// </summary>
        private System.IO.Stream ProtocolRequestDataHandler(string address, out string mimeType)
        {
            System.IO.Stream stream = null;
            System.Uri uri;
            if (_category != null && System.Uri.TryCreate(address, UriKind.RelativeOrAbsolute, out uri))
            {
                // GetExtension keeps the dot, so "/styles.css" gives ".css", which is trimmed to
                // "css" before the lookup; a path without extension falls back to text/html.
                string extension = System.IO.Path.GetExtension(uri.AbsolutePath);
                if (extension != null && extension.Length > 0)
                {
                    extension = extension.Remove(0, 1);
                }
                mimeType = ConvertMimeType(extension, "text/html");
                // The screenshot is served from memory as PNG; if there is none and an online
                // category is still downloading it, an embedded placeholder GIF is served instead,
                // otherwise the stream stays null.
                if (uri.AbsolutePath == "/screenshot.png")
                {
                    if (_category.Screenshot != null)
                    {
                        stream = new System.IO.MemoryStream();
                        _category.Screenshot.Save(stream, ImageFormat.Png);
                        // Rewound because Save leaves the position at the end and the browser
                        // reads from the current position.
                        stream.Position = 0;
                    }
                    else
                    {
                        var onlineCategory = _category as IOnlineCategory;
                        if (onlineCategory != null && onlineCategory.IsDownloadingScreenshot)
                        {
                            string resource = this.GetType().Namespace + ".DummyScreenshot.gif";
                            stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resource);
                            mimeType = ConvertMimeType("gif", "text/html");
                        }
                    }
                }
                else
                {
                    // Maps the path onto a manifest resource name, e.g. "/images/a.png" becomes
                    // Namespace + ".Skins.Default.images.a.png"; a path with no matching resource
                    // yields null.
                    string resource = this.GetType().Namespace +
                                      ".Skins.Default" + uri.AbsolutePath.Replace('/', '.');
                    stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resource);
                    // Only the stylesheet is a template; every other resource is served unchanged.
                    if (stream != null && uri.AbsolutePath == "/styles.css")
                    {
                        stream = TransformCss(stream);
                    }
                }
            }
            else
            {
                mimeType = null;
            }

            return stream;
        }

        /// <summary>
        /// Maps the current theme to the skin folder name written into the stylesheet as SkinsPath.
        /// All Office 2013 and 2016 themes share one name, and any unlisted theme falls back to
        /// Office2010Silver.
        /// </summary>
        private string GetTheme()
        {
            switch (_themeProvider.CurrentTheme())
            {
                case UiTheme.Office2007Blue:
                    return "Office2007Blue";
                case UiTheme.Office2007Silver:
                    return "Office2007Silver";
                case UiTheme.Office2007Black:
                    return "Office2007Black";
                case UiTheme.Office2010Blue:
                    return "Office2010Blue";
                case UiTheme.Office2010Silver:
                    return "Office2010Silver";
                case UiTheme.Office2010Black:
                    return "Office2010Black";
                case UiTheme.Office2013White:
                case UiTheme.Office2013LightGray:
                case UiTheme.Office2013DarkGray:
                case UiTheme.Office2016Colorful:
                case UiTheme.Office2016DarkGray:
                case UiTheme.Office2016Black:
                case UiTheme.Office2016White:
                    return ResourceStringLoader.ResolveString(1602828959);
            }
            return "Office2010Silver";
        }

        /// <summary>
        /// Reads the whole stylesheet resource, disposing the source stream through the reader,
        /// replaces its placeholders with localized labels and the current category's values, and
        /// returns the result as a UTF-8 stream. It reads _category without a null check and is
        /// reached only after ProtocolRequestDataHandler has checked it.
        /// </summary>
        private System.IO.Stream TransformCss(System.IO.Stream stream)
        {
            string str;

            using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
            {
                str = reader.ReadToEnd();
            }

            TemplateEngine templateEngine = new TemplateEngine(str);
            templateEngine.SetValue("DownloadsHeadingControlPaperAlpha", Strings.DownloadCost);
            templateEngine.SetValue("DownloadsHeadingControlReliefAlpha", Strings.DownloadNumberOfShapes);
            templateEngine.SetValue("DownloadsHeadingControlGlassAlpha", Strings.DownloadAuthor);
            templateEngine.SetValue("DownloadsHeadingControlLicenseAlpha", Strings.DownloadLicense);
            templateEngine.SetValue("DownloadsHeadingControlTagsAlpha", Strings.DownloadTags);
            templateEngine.SetValue("SkinsPath", GetTheme());
            templateEngine.SetValue("Name", EscapeText(_category.Name));

            // Thumbnail size is 9 times the scale factor, rounded: 1.0 gives 9, 1.25 gives 11.25
            // and so 11, and 1.5 gives 13.5, which Convert.ToInt32 rounds to the even 14.
            templateEngine.SetValue("DownloadsCategoryThumbnailSizeAlpha", Convert.ToInt32(_fontSizeScaleFactor * 9.0f).ToString(System.Globalization.CultureInfo.InvariantCulture));

            // Replacing "Type"
            string descriptionHtml = _category.Description;
            // An empty description shows a localized placeholder that is not passed through
            // Markdown.
            if (string.IsNullOrEmpty(descriptionHtml))
            {
                descriptionHtml = Strings.MissingDownloadDescription;
            }
            else
            {
                // the library's HTML is shown as text: only its Markdown is rendered
                descriptionHtml = _markdown.Transform(descriptionHtml.Replace("<", "&lt;"));
            }
            // Unlike the other values, the description is inserted as rendered HTML rather than
            // escaped text.
            templateEngine.SetValue("Type", descriptionHtml);

            // Replacing "DownloadNowInner"
            string buttonText = _category.IsPaid ? Strings.DownloadBuyNow + string.Format(" ({0})", _category.Cost) : Strings.DownloadNow;
            // Paid categories show the buy label followed by the cost in parentheses; free ones
            // show the plain download label.
            templateEngine.SetValue("DownloadNowInner", buttonText);

            // Replacing "CategoryImageURL"
            templateEngine.SetValue("CategoryImageURL", _category.Screenshot == null && (!(_category is IOnlineCategory) || !((IOnlineCategory)_category).IsDownloadingScreenshot) ? "/*" : _category is IOnlineCategory && ((IOnlineCategory)_category).IsDownloadingScreenshot ? "/DummyScreenshot.gif" : string.Empty);
            // The text overlay is switched on only for paid categories.
            templateEngine.SetValue("TextOverlayAlpha", _category.IsPaid ? string.Empty : "/*");

            // Replacing "CategoryPriceAlpha"
            string priceValue = _category.IsPaid ? string.Format(ResourceStringLoader.ResolveString(1602829845), _category.Cost) : Strings.DownloadFree;
            templateEngine.SetValue("CategoryPriceAlpha", EscapeText(priceValue));

            // Replacing "CategoryShapeCountAlpha"
            templateEngine.SetValue("CategoryShapeCountAlpha", _category.ShapeCount.ToString());

            // Replacing "CategoryAuthorURLAlpha"
            templateEngine.SetValue("CategoryAuthorURLAlpha", string.IsNullOrEmpty(_category.Author) ? "/*" : string.Empty);
            // Three cases: author with website becomes an escaped link, author alone becomes
            // escaped text, and no author shows the localized not-available abbreviation.
            string categoryAuthorTag;
            if (!string.IsNullOrEmpty(_category.Author) && !string.IsNullOrEmpty(_category.AuthorWebsite))
            {
                categoryAuthorTag = string.Format(@"<a href=""{0}"" title="""">{1}</a>", 
                    EscapeText(_category.AuthorWebsite), EscapeText(_category.Author));
            }
            else if (!string.IsNullOrEmpty(_category.Author))
            {
                categoryAuthorTag = EscapeText(_category.Author);
            }
            else
            {
                categoryAuthorTag = Strings.NotAvailableAbbr;
            }
            templateEngine.SetValue("CategoryAuthorAlpha", categoryAuthorTag);

            // Replacing "CategoryLicenseURLAlpha"
            templateEngine.SetValue("CategoryLicenseURLAlpha", string.IsNullOrEmpty(_category.License) ? "/*" : string.Empty);
            // Same three cases as the author: licence with link, licence alone, or the
            // not-available abbreviation.
            string categoryLicenseTag;
            if (!string.IsNullOrEmpty(_category.License) && !string.IsNullOrEmpty(_category.LicenseLink))
            {
                categoryLicenseTag = string.Format(@"<a href=""{0}"" title="""">{1}</a>",
                    EscapeText(_category.LicenseLink), EscapeText(_category.License));
            }
            else if (!string.IsNullOrEmpty(_category.License))
            {
                categoryLicenseTag = EscapeText(_category.License);
            }
            else
            {
                categoryLicenseTag = Strings.NotAvailableAbbr;
            }
            templateEngine.SetValue("CategoryLicenseAlpha", categoryLicenseTag);

            // Replacing "CategoryTagsAlpha"
            templateEngine.SetValue(ResourceStringLoader.ResolveString(1602823330), string.IsNullOrEmpty(_category.Tags) ? "/*" : string.Empty);
            // Missing tags show the not-available abbreviation, which is escaped like real tags.
            string categoryTagsTag = _category.Tags;
            if (string.IsNullOrEmpty(categoryTagsTag))
            {
                categoryTagsTag = Strings.NotAvailableAbbr;
            }
            templateEngine.SetValue("CategoryTagsAlpha", EscapeText(categoryTagsTag));


            // Encoded as UTF-8, and a fresh stream is built for each request.
            return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(templateEngine.Text));
        }

        /// <summary>
        /// Navigates to a cizmo address built from a format resource, the styles path and a new
        /// Guid, so two successive calls never produce the same address; without a category the
        /// page is cleared with about:blank.
        /// </summary>
        private void UpdateContent()
        {
            if (_category != null)
            {
                Navigate(string.Format(ResourceStringLoader.ResolveString(1602823311), "cizmo", "/styles.css", Guid.NewGuid()));
            }
            else
            {
                Navigate("about:blank");
            }
        }

        #endregion
    }
}
