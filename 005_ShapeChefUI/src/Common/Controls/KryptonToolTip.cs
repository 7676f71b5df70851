using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.UI.Common.Utilities;

namespace Lantevex.QuataTor.UI.Common.Controls
{
    /// <summary>
    /// Represents a tool tip that only displays on mouse over, based on the <see cref="VisualPopupToolTip"/> class.
    /// </summary>
    public class KryptonToolTip : VisualPopupToolTip
    {
        // Reference to the content information, allowing changes to be made.
        private readonly ToolTipContent contentValues;

        /// <summary>
        /// Initializes a new instance of the <see cref="KryptonToolTip"/> class.
        /// </summary>
        /// <param name="title">The tool tip box's title.</param>
        /// <param name="body">The tool tip box's body.</param>
        public KryptonToolTip(string title, string body)
            : this(
                new PaletteRedirect(KryptonManager.CurrentGlobalPalette),
                new ToolTipContent(),
                KryptonManager.CurrentGlobalPalette.GetRenderer())
        {
            // These go through the properties so the text is wrapped. Content starts as
            // string.Empty, so an empty argument returns early without wrapping.
            this.Title = title;
            this.Body = body;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KryptonToolTip"/> class.
        /// </summary>
        /// <param name="paletteRedirect">Initial palette that defines the look.</param>
        /// <param name="contentValues">Using for title and body.</param>
        /// <param name="renderer">Renderer to be used for tooltip drawing.</param>
        private KryptonToolTip(
            PaletteRedirect paletteRedirect,
            ToolTipContent contentValues,
            IRenderer renderer)
            : base(
                paletteRedirect,
                contentValues,
                renderer,
                PaletteBackStyle.ControlToolTip,
                PaletteBorderStyle.ControlToolTip,
                PaletteContentStyle.LabelSuperTip)
        {
            // The base class receives this same ToolTipContent as IContentValues. Keeping a
            // reference here lets Title and Body change what the base draws.
            this.contentValues = contentValues;
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            // Returns the text as ControlUtils.WrapText produced it, not the value last assigned.
            get { return this.contentValues.GetTitle(); }

            set
            {
                if (this.contentValues.GetTitle() == value)
                {
                    return;
                }

                // The title is measured with the LabelSuperTip short-text font at the
                // FontSizeScaleFactor current when the text is assigned. This matches the content
                // style passed to the base. Both title and body wrap against a width of 450.
                Font font = KryptonManager.CurrentGlobalPalette.GetContentShortTextFont(
                    PaletteContentStyle.LabelSuperTip,
                    PaletteState.Normal,
                    this.FontSizeScaleFactor);

                this.contentValues.SetTitle(ControlUtils.WrapText(value, 450, font));

                // Changed text changes the preferred size, so the popup's layout is recomputed at
                // once.
                this.PerformLayout();
            }
        }

        /// <summary>
        /// Gets or sets the body.
        /// </summary>
        /// <value>The body.</value>
        public string Body
        {
            get { return this.contentValues.GetBody(); }

            set
            {
                if (this.contentValues.GetBody() == value)
                {
                    return;
                }

                // The body is measured with the LabelToolTip long-text font, a different content
                // style from the title's, at the current scale factor.
                Font font = KryptonManager.CurrentGlobalPalette.GetContentLongTextFont(
                    PaletteContentStyle.LabelToolTip,
                    PaletteState.Normal,
                    this.FontSizeScaleFactor);

                this.contentValues.SetBody(ControlUtils.WrapText(value, 450, font));

                this.PerformLayout();
            }
        }

        /// <summary>
        /// Determines if the current MouseDown action is tracking or not.
        /// </summary>
        /// <param name="m">A windows message.</param>
        /// <param name="pt">Mouse position in screen coords.</param>
        /// <returns>True if tracking; otherwise false.</returns>
        public override bool DoesCurrentMouseDownContinueTracking(Message m, Point pt)
        {
            // Every mouse-down, whatever the message or point, is reported as continuing tracking.
            return true;
        }

        /// <summary>
        /// Shows the tool tip box near the mouse's current position.
        /// </summary>
        public void ShowToolTip()
        {
            // Calculate preferred size, we only need the width.
            Size preferredSize = this.ViewManager.GetPreferredSize(this.Renderer, Size.Empty);

            // Calculate correct screen position.
            Point p = Utils.GetCursorPosition();

            // This code makes the tool tip box appear right at the mouse pointer position.
            Rectangle position = new Rectangle(p.X, p.Y - 4, 0, 26);
            // A cursor at (100, 200) gives a zero-width rectangle from y 196 to 222. It starts 4
            // pixels above the pointer and is 26 tall.
            this.Show(position, preferredSize);
        }

        /// <summary>
        /// Provides Title and Body content values to be used by this instance.
        /// </summary>
        private sealed class ToolTipContent : IContentValues
        {
            private string body = string.Empty;

            private string title = string.Empty;

            /// <summary>
            /// Initializes a new instance of the <see cref="ToolTipContent"/> class.
            /// </summary>
            /// <param name="shortText">The title.</param>
            /// <param name="longText">The body.</param>
            public ToolTipContent(string shortText, string longText)
            {
                // The title maps to the short text and the body to the long text, as in the Get
                // methods.
                this.title = shortText;
                this.body = longText;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="KryptonToolTip.ToolTipContent"/> class.
            /// </summary>
            public ToolTipContent()
            {
            }

            /// <summary>
            /// Gets the body.
            /// </summary>
            /// <returns>The body.</returns>
            public string GetBody()
            {
                return this.body;
            }

            /// <summary>
            /// Sets the body.
            /// </summary>
            /// <param name="value">The body.</param>
            public void SetBody(string value)
            {
                this.body = value;
            }

            /// <summary>
            /// Gets the title.
            /// </summary>
            /// <returns>The title.</returns>
            public string GetTitle()
            {
                return this.title;
            }

            /// <summary>
            /// Sets the title.
            /// </summary>
            /// <param name="value">The title.</param>
            public void SetTitle(string value)
            {
                this.title = value;
            }

            /// <summary>
            /// Gets the image to be shown as tooltip content. However, this application will never use an image.
            /// </summary>
            /// <param name="state">The image's state.</param>
            /// <returns>The image to be shown with the tooltip. In this case, always null.</returns>
            public Image GetImage(PaletteState state)
            {
                // Returning null for every state leaves the tip text-only.
                return null;
            }

            /// <summary>
            /// Gets the transparent color for the image. However, this application will never use an image.
            /// </summary>
            /// <param name="state">The image's state.</param>
            /// <returns>The transparent color of the image. In this case, always transparent.</returns>
            public Color GetImageTransparentColor(PaletteState state)
            {
                return Color.Transparent;
            }

            /// <summary>
            /// Gets the body content for the tooltip.
            /// </summary>
            /// <returns>The content with the details.</returns>
            public string GetLongText()
            {
                // GetLongText and GetShortText are what the base draws from, so they return the
                // same fields as GetBody and GetTitle.
                return this.body;
            }

            /// <summary>
            /// Gets the title content for the tooltip.
            /// </summary>
            /// <returns>The content with the title.</returns>
            public string GetShortText()
            {
                return this.title;
            }
        }
    }
}
