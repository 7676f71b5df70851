using System;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using Lantevex.QuataTor.Common.Utilities;
using System.Windows.Forms.VisualStyles;

namespace Lantevex.QuataTor.UI.Common.Controls
{
    /// <summary>
    /// Provides a panel that overlays (and can also fade in/out) other controls.
    /// </summary>
    public class OverlayPanel : Panel
    {
        private Control m_overlayedControl;

        private Bitmap m_backBuffer;

        private FrameAnimator m_animationTimer;

        private int m_overlayOpacity;

        private bool m_fadingOut;

        /// <summary>
        /// Initializes a new instance of the <see cref="OverlayPanel"/> class.
        /// </summary>
        public OverlayPanel()
        {
            this.Cursor = Cursors.AppStarting;
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);

            m_animationTimer = new FrameAnimator(SynchronizationContext.Current);
        }

        /// <summary>
        /// Gets or sets the control to overlay.
        /// </summary>
        /// <remarks>
        /// Setting this property causes the overlay's size and location to be set to be the same as the specified control.
        /// 
        /// If this property is set, it must be set such that the controls are peers (i.e. have the same Parent property value).
        /// 
        /// This method should only be called from the same thread as the form.
        /// </remarks>
        public Control OverlayedControl
        {
            get
            {
                return m_overlayedControl;
            }

            set
            {
                if (value != m_overlayedControl)
                {
                    if (value != null)
                    {
                        if (value.Parent != this.Parent)
                        {
                            throw new ArgumentException(Properties.Resources.OverlayedControlArgumentException);
                        }
                    }

                    // Remove any eventing associated with older overlayed control.
                    // Redirect to new control.
                    if (m_overlayedControl != null)
                    {
                        m_overlayedControl.LocationChanged -= this.Overlayed_BoundsChanged;
                        m_overlayedControl.SizeChanged -= this.Overlayed_BoundsChanged;
                    }

                    m_overlayedControl = value;

                    // Remove old back buffer according to old overlayed control.
                    if (m_backBuffer != null)
                    {
                        m_backBuffer.Dispose();
                        m_backBuffer = null;
                    }

                    if (m_overlayedControl != null)
                    {
                        this.Bounds = m_overlayedControl.Bounds;

                        // Set events for new overlayed control.
                        m_overlayedControl.LocationChanged += this.Overlayed_BoundsChanged;
                        m_overlayedControl.SizeChanged += this.Overlayed_BoundsChanged;
                    }

                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Performs a fade in for the overlay.
        /// </summary>
        /// <param name="durationInMilliseconds">The duration for the fade, in milliseconds.</param>
        /// <remarks>
        /// This method executes asynchronously, but should only be called from the same thread as the form.
        /// </remarks>
        public void FadeIn(int durationInMilliseconds = 200)
        {
            if (!this.Visible || m_overlayOpacity != 153)
            {
                float start = 0;

                if (!this.Visible)
                {
                    m_overlayOpacity = 0;
                    this.Visible = true;
                }

                m_animationTimer.Animate(
                    (int)(durationInMilliseconds * (1 - (float)m_overlayOpacity / 153)),
                    () =>
                    {
                        start = m_overlayOpacity;
                    },
                    value =>
                    {
                        m_overlayOpacity = (int)(start + (153 - start) * EaseInQuadAndOutQuad(value));
                        this.Invalidate();
                    },
                    null);
            }
        }

        /// <summary>
        /// Performs a fade out for the overlay.
        /// </summary>
        /// <param name="durationInMilliseconds">The duration for the fade, in milliseconds.</param>
        /// <remarks>
        /// This method executes asynchronously, but should only be called from the same thread as the form.
        /// </remarks>
        public void FadeOut(int durationInMilliseconds = 200)
        {
            if (this.Visible)
            {
                float start;

                m_fadingOut = true;
                start = 153;
                m_animationTimer.Animate(
                    (int)(durationInMilliseconds * ((float)m_overlayOpacity / 153)),
                    () =>
                        {
                            start = m_overlayOpacity;
                        },
                    value =>
                    {
                        m_overlayOpacity = (int)(start * (1 - EaseInQuadAndOutQuad(value)));
                        if (m_overlayOpacity == 0)
                        {
                            this.Visible = false;
                        }
                        else
                        {
                            this.Invalidate();
                        }
                    },
                    () => m_fadingOut = false);
            }
        }

        /// <summary>
        /// Switches the overlay from visible to invisible, or vice versa, using an animated fade.
        /// </summary>
        /// <remarks>
        /// This method executes asynchronously, but should only be called from the same thread as the form.
        /// </remarks>
        public void FadeToggle()
        {
            if (!this.Visible || m_fadingOut)
            {
                this.FadeIn();
            }
            else
            {
                this.FadeOut();
            }
        }

        /// <summary>
        /// Raises the VisibleChanged event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            // Always clean the back buffer when invisible.
            if (!this.Visible && m_backBuffer != null)
            {
                m_backBuffer.Dispose();
                m_backBuffer = null;
            }

            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// Raises the Control.Paint event.
        /// </summary>
        /// <param name="e">A System.Windows.Forms.PaintEventArgs that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_overlayedControl != null)
            {
                Rectangle bounds = new Rectangle(0, 0, this.Width, this.Height);

                // Rebuild back buffer according to new overlayed control.
                if (m_backBuffer == null)
                {
                    m_backBuffer = new Bitmap(this.Width, this.Height);
                    m_overlayedControl.DrawToBitmap(m_backBuffer, bounds);
                }

                e.Graphics.DrawImage(m_backBuffer, Point.Empty);

                using (var brush = new SolidBrush(Color.FromArgb(m_overlayOpacity, 255, 255, 255)))
                {
                    e.Graphics.FillRectangle(brush, bounds);
                }
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the control and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_backBuffer != null)
            {
                m_animationTimer.Cancel();
                m_overlayedControl = null;
                m_backBuffer.Dispose();
                m_backBuffer = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies easing to a percentage.
        /// </summary>
        /// <param name="percentage">The percentage to be eased.</param>
        /// <returns>The percentage, with easing applied.</returns>
        private static float EaseInQuadAndOutQuad(float percentage)
        {
            float temp = percentage > 0.5f ? 0.5f : percentage;
            float temp2 = percentage > 0.5f ? percentage - 0.5f : 0;
            return 2 * temp * temp + 2 * temp2 * (1 - temp2);
        }

        /// <summary>
        /// Invoked when the overlay control's bounds have changed.
        /// </summary>
        /// <param name="overlay">The control that was overlaid.</param>
        /// <param name="e">Event arguments for the event.</param>
        private void Overlayed_BoundsChanged(object overlay, EventArgs e)
        {
            if (m_overlayedControl != null)
            {
                this.Bounds = m_overlayedControl.Bounds;
            }

            if (m_backBuffer != null)
            {
                m_backBuffer.Dispose();
                m_backBuffer = null;
            }
        }
    }
}
