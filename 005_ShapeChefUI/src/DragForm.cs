using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

/// <summary>
/// Borderless top-most window that shows the image of a dragged shape next to the cursor.
/// </summary>
internal sealed class DragForm : Form
{
    private Image image;
    private float imageOpacity = 1f;
    private float zoom = 1f;
    private int suspendCount;

    public DragForm()
    {
        FormBorderStyle = FormBorderStyle.None;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.Manual;
        TopMost = true;
        DoubleBuffered = true;
        BackColor = Color.White;
        Size = new Size(1, 1);
    }

    public Image Image
    {
        get { return image; }
        set { image = value; UpdateForm(); }
    }

    /// <summary>
    /// Opacity of the window, 0..1.
    /// </summary>
    public float ImageOpacity
    {
        get { return imageOpacity; }
        set { imageOpacity = value; UpdateForm(); }
    }

    /// <summary>
    /// Scale of the image; 1 is its own size.
    /// </summary>
    public float Zoom
    {
        get { return zoom; }
        set { zoom = value; UpdateForm(); }
    }

    protected override bool ShowWithoutActivation
    {
        get { return true; }
    }

    public void SuspendUpdateForm()
    {
        suspendCount++;
    }

    public void ResumeUpdateForm()
    {
        if (suspendCount > 0 && --suspendCount == 0)
        {
            UpdateForm();
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        if (image != null)
        {
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            e.Graphics.DrawImage(image, ClientRectangle);
        }
        base.OnPaint(e);
    }

    private void UpdateForm()
    {
        if (suspendCount > 0)
        {
            return;
        }
        Size size = image != null
            ? new Size(Math.Max(1, (int)(image.Width * zoom)), Math.Max(1, (int)(image.Height * zoom)))
            : new Size(1, 1);
        if (Size != size)
        {
            Size = size;
        }
        Opacity = Math.Max(0f, Math.Min(1f, imageOpacity));
        Invalidate();
    }
}
