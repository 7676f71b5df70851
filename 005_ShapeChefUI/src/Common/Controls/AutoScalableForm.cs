using System;
using System.Windows.Forms;
using System.Drawing;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.UI.Common.Utilities;

namespace Lantevex.QuataTor.UI.Common.Controls
{
    /// <summary>
    /// Represents a form that is automatically scaled to fit the screen's DPI.
    /// </summary>
    /// <remarks>
    /// The form will automatically be scaled if an application manifest is used to indicate high-DPI awareness.
    /// </remarks>
    public class AutoScalableForm : Form
    {
        private const int WM_DPICHANGED = 0x02E0;

        private SizeF dpiBeforeDpiChanged;

        private bool dpiIsBeingChanged;

        private SizeF initialDpi = SizeF.Empty;

        private SizeF latestDpi = SizeF.Empty;

        private SizeF screenDpiScaleFactor = new SizeF(1, 1);

        private float fontSizeScaleFactor = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoScalableForm"/> class.
        /// </summary>
        public AutoScalableForm()
        {
            this.InitImageResources(1);
        }

        /// <summary>
        /// Raised when the font size scale factor has changed.
        /// </summary>
        public event EventHandler FontSizeScaleFactorChanged;

        /// <summary>
        /// Gets the scale factor for the screen.
        /// </summary>
        /// <remarks>This accounts for the screen's DPI as well as the font size system setting.</remarks>
        public SizeF ScaleFactor
        {
            get
            {
                return this.screenDpiScaleFactor;
            }
        }

        /// <summary>
        /// Gets or sets the scale factor for fonts in the form.
        /// </summary>
        /// <value>The font size scale factor.</value>
        public float FontSizeScaleFactor
        {
            get { return this.fontSizeScaleFactor; }

            set
            {
                if (value != this.fontSizeScaleFactor)
                {
                    this.fontSizeScaleFactor = value;
                    foreach (Control control in this.Controls)
                    {
                        ControlUtils.ApplyFontSizeScale(control, value);
                    }

                    this.OnFontSizeScaleFactorChanged();
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.HandleCreated"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            if (this.initialDpi.IsEmpty)
            {
                using (var graphics = this.CreateGraphics())
                {
                    this.initialDpi = new SizeF(graphics.DpiX, graphics.DpiY);
                }

                this.latestDpi = this.initialDpi;
            }

            if (Environment.OSVersion.Version.Major >= 10)
            {
                this.dpiIsBeingChanged = true;

                try
                {
                    this.dpiBeforeDpiChanged = this.latestDpi;
                    this.latestDpi = Utils.GetWindowDpi(this.Handle);
                    if (this.dpiBeforeDpiChanged != SizeF.Empty)
                    {
                        // Changing FontSizeScaleFactor affects the scaling applied by AutoScaleMode.Font.
                        this.FontSizeScaleFactor = this.latestDpi.Width / this.initialDpi.Width;

                        this.Scale(new SizeF(
                            this.latestDpi.Width / this.dpiBeforeDpiChanged.Width,
                            this.latestDpi.Height / this.dpiBeforeDpiChanged.Height));
                    }
                }
                finally
                {
                    this.dpiIsBeingChanged = false;
                }
            }

            base.OnHandleCreated(e);
        }

        /// <summary>
        /// Overrides <see cref="Control.WndProc"/>.
        /// </summary>
        /// <param name="m">The Windows <see cref="Message"/> to process.</param>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_DPICHANGED)
            {
                this.HandleWM_DPICHANGED(m);
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Sets the bounds of the form, at least its <see cref="Form.MinimumSize"/>.
        /// </summary>
        /// <remarks>Mono's AutoSize layout skips the <see cref="Form.MinimumSize"/> clamp that Windows applies.</remarks>
        /// <param name="x">The new left position.</param>
        /// <param name="y">The new top position.</param>
        /// <param name="width">The new width.</param>
        /// <param name="height">The new height.</param>
        /// <param name="specified">One of the <see cref="BoundsSpecified"/> values.</param>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, Math.Max(width, this.MinimumSize.Width), Math.Max(height, this.MinimumSize.Height), specified);
        }

        /// <summary>
        /// Scales the form's container.
        /// </summary>
        /// <param name="factor">The <see cref="SizeF"/> for the scale.</param>
        /// <param name="specified">One of the <see cref="BoundsSpecified"/> values.</param>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            this.screenDpiScaleFactor = new SizeF(
                this.screenDpiScaleFactor.Width * factor.Width,
                this.screenDpiScaleFactor.Height * factor.Height);

            this.InitImageResources(this.screenDpiScaleFactor.Width);

            base.ScaleControl(factor, specified);
        }

        /// <summary>
        /// Initializes images and icons.
        /// </summary>
        /// <param name="scaleFactor">The scaling factor.</param>
        /// <remarks>
        /// The base class implementation does nothing.
        /// </remarks>
        protected virtual void InitImageResources(float scaleFactor)
        {
        }

        /// <summary>
        /// Raises the <see cref="FontSizeScaleFactorChanged"/> event.
        /// </summary>
        protected virtual void OnFontSizeScaleFactorChanged()
        {
            if (this.FontSizeScaleFactorChanged != null)
            {
                this.FontSizeScaleFactorChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handles the WM_DPICHANGED window message.
        /// </summary>
        /// <param name="m">The Window <see cref="Message"/> to handle.</param>
        private void HandleWM_DPICHANGED(Message m)
        {
            if (!this.dpiIsBeingChanged)
            {
                this.dpiIsBeingChanged = true;

                this.dpiBeforeDpiChanged = this.latestDpi;
                this.latestDpi = new SizeF(Utils.LoWord((int)m.WParam), Utils.HiWord((int)m.WParam));

                if (this.dpiBeforeDpiChanged != SizeF.Empty)
                {
                    // Changing FontSizeScaleFactor affects the scaling applied by AutoScaleMode.Font.
                    this.FontSizeScaleFactor = this.latestDpi.Width / this.initialDpi.Width;

                    this.Scale(new SizeF(
                        this.latestDpi.Width / this.dpiBeforeDpiChanged.Width,
                        this.latestDpi.Height / this.dpiBeforeDpiChanged.Height));
                }

                this.dpiIsBeingChanged = false;
            }
        }
    }
}
