using System;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common.Utilities;

namespace Lantevex.QuataTor.UI.Common.Controls
{
    /// <summary>
    /// Represents a tool tip box that appears immediately when its display is triggered.
    /// </summary>
    /// <remarks>
    /// This class acts simliar to the standard Windows tool tip, but does not have a time delay before its box appears.
    /// 
    /// This class supports manual DPI-awareness.
    /// </remarks>
    public class InstantToolTip : IControlWithFontSizeScaleFactor, IDisposable
    {
        // Reference to the control to which the tool tip box is attached.
        private readonly Control control;

        private KryptonToolTip toolTipBox;

        private EventHandler fontSizeScaleFactorChanged;

        private EventHandler beforeShow;

        private float fontSizeScaleFactor = 1;

        private string title = string.Empty;

        private string body = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="InstantToolTip"/> class.
        /// </summary>
        /// <param name="control">The <see cref="Control"/> to which the tool tip box is attached.</param>
        public InstantToolTip(Control control)
        {
            this.control = control;
            // The control keeps this instance reachable through these handlers until Dispose
            // removes them.
            control.MouseEnter += this.Control_MouseEnter;
            control.MouseMove += this.Control_MouseMove;
            control.MouseLeave += this.Control_MouseLeave;
        }

        /// <summary>
        /// Raised when the font size scale factor has changed.
        /// </summary>
        public event EventHandler FontSizeScaleFactorChanged
        {
            add { this.fontSizeScaleFactorChanged += value; }

            remove { this.fontSizeScaleFactorChanged -= value; }
        }

        /// <summary>
        /// Raised before the tool tip box is shown.
        /// </summary>
        public event EventHandler BeforeShow
        {
            add { this.beforeShow += value; }

            remove { this.beforeShow -= value; }
        }

        /// <summary>
        /// Gets or sets the scale factor for fonts.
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

                    // No box exists unless the mouse is over the control and there is text to
                    // show. The stored factor is applied when the next box is created.
                    if (this.toolTipBox != null)
                    {
                        this.toolTipBox.FontSizeScaleFactor = value;
                    }

                    this.OnFontSizeScaleFactorChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get { return this.title; }

            set
            {
                // Reassigning the same text returns early, so the box is not rebuilt or re-shown.
                if (value == this.title)
                {
                    return;
                }

                this.title = value;
                this.UpdateContent();
            }
        }

        /// <summary>
        /// Gets or sets the body.
        /// </summary>
        /// <value>The body.</value>
        public string Body
        {
            get { return this.body; }

            set
            {
                if (value == this.body)
                {
                    return;
                }

                this.body = value;
                this.UpdateContent();
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.control.MouseEnter -= this.Control_MouseEnter;
            this.control.MouseMove -= this.Control_MouseMove;
            this.control.MouseLeave -= this.Control_MouseLeave;

            // Only the box is disposed; the control belongs to the caller.
            this.HideToolTipBox();
        }

        /// <summary>
        /// Raises the <see cref="FontSizeScaleFactorChanged"/> event.
        /// </summary>
        protected void OnFontSizeScaleFactorChanged()
        {
            if (this.fontSizeScaleFactorChanged != null)
            {
                this.fontSizeScaleFactorChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="BeforeShow"/> event.
        /// </summary>
        protected void OnBeforeShow()
        {
            if (this.beforeShow != null)
            {
                this.beforeShow(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///  Shows the tool tip box.
        /// </summary>
        private void ShowToolTipBox()
        {
            // Hiding first keeps at most one box alive, so a repeated MouseEnter replaces the old
            // box instead of leaving it open.
            this.HideToolTipBox();

            // With both title and body null or empty, no box is created and the field stays null,
            // so MouseMove does nothing.
            if (!string.IsNullOrEmpty(this.title) || !string.IsNullOrEmpty(this.body))
            {
                this.toolTipBox = new KryptonToolTip(this.title, this.body);
                // If anything else disposes the box, this handler clears the field so later calls
                // do not touch a disposed box.
                this.toolTipBox.Disposed += this.ToolTipBox_Disposed;
                this.toolTipBox.FontSizeScaleFactor = this.fontSizeScaleFactor;
                // Raised after the box exists and is scaled but before it appears. A handler that
                // sets Title or Body updates this box through UpdateContent.
                this.OnBeforeShow();
                this.toolTipBox.ShowToolTip();
            }
        }

        /// <summary>
        /// Updates the tool tip box to match the current title and body.
        /// </summary>
        private void UpdateContent()
        {
            if (this.toolTipBox != null)
            {
                // Clearing both texts while the box shows removes it rather than leaving an empty
                // box.
                if (string.IsNullOrEmpty(this.title) && string.IsNullOrEmpty(this.body))
                {
                    this.HideToolTipBox();
                    return;
                }

                this.toolTipBox.Title = this.title;
                this.toolTipBox.Body = this.body;
                return;
            }
            else if (this.toolTipBox == null && this.control.IsHandleCreated)
            {
                // If the mouse is currently over the control, go ahead and show the tool tip box.
                if (this.control.ClientRectangle.Contains(this.control.PointToClient(Control.MousePosition)))
                {
                    this.ShowToolTipBox();
                }
            }
        }

        /// <summary>
        /// Hides the tool tip box that is showing.
        /// </summary>
        private void HideToolTipBox()
        {
            if (this.toolTipBox != null)
            {
                // Dispose raises Disposed, whose handler already nulls the field when it matches.
                // The assignment below holds either way.
                this.toolTipBox.Dispose();
                this.toolTipBox = null;
            }
        }

        /// <summary>
        /// Handles the Disposed event of a tool tip box.
        /// </summary>
        private void ToolTipBox_Disposed(object sender, EventArgs e)
        {
            // A box that was already replaced may still report disposal; only the current box
            // clears the field.
            if (sender == this.toolTipBox)
            {
                this.toolTipBox = null;
            }
        }

        /// <summary>
        /// Handles the MouseEnter event for the control.
        /// </summary>
        private void Control_MouseEnter(object sender, EventArgs e)
        {
            this.ShowToolTipBox();
        }

        /// <summary>
        /// Handles the MouseMove event for the control.
        /// </summary>
        private void Control_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.toolTipBox != null)
            {
                // Calling ShowToolTip on every move keeps the box at the cursor as it crosses the
                // control.
                this.toolTipBox.ShowToolTip();
            }
        }

        /// <summary>
        /// Handles the MouseLeave event for the control.
        /// </summary>
        private void Control_MouseLeave(object sender, EventArgs e)
        {
            this.HideToolTipBox();
        }
    }
}
