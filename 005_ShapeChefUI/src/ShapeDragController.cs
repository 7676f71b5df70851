using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities.PropertyEvents;
using Lantevex.QuataTor.UI.Common.Utilities;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.DragDrop;

/// <summary>
/// Drags a shape from the library and shows its preview next to the cursor.
/// </summary>
internal sealed class ShapeDragController
{
    private DragForm dragForm;
    private bool isDragging;
    private bool canDrop;
    private bool dropped;
    private Point dropLocation;
    private ShapeButton draggedButton;
    private float defaultZoom = 1f;

    private event EventHandler<DragStartEventArgs> DragStartInternalEvent;
    private event EventHandler<DraggingEventArgs> DraggingInternalEvent;
    private event EventHandler<ShapeButtonMouseEventArgs> DroppedInternalEvent;
    private event EventHandler DragFinishedInternalEvent;

    public ShapeDragController()
    {
    }

    #region Events

    public void AddDragStartHandler(EventHandler<DragStartEventArgs> e)
    {
        DragStartInternalEvent += e;
    }

    public void RemoveDragStartHandler(EventHandler<DragStartEventArgs> e)
    {
        DragStartInternalEvent -= e;
    }

    public void AddDraggingHandler(EventHandler<DraggingEventArgs> e)
    {
        DraggingInternalEvent += e;
    }

    public void RemoveDraggingHandler(EventHandler<DraggingEventArgs> e)
    {
        DraggingInternalEvent -= e;
    }

    public void AddDroppedHandler(EventHandler<ShapeButtonMouseEventArgs> e)
    {
        DroppedInternalEvent += e;
    }

    public void RemoveDroppedHandler(EventHandler<ShapeButtonMouseEventArgs> e)
    {
        DroppedInternalEvent -= e;
    }

    public void AddDragFinishedHandler(EventHandler e)
    {
        DragFinishedInternalEvent += e;
    }

    public void RemoveDragFinishedHandler(EventHandler e)
    {
        DragFinishedInternalEvent -= e;
    }

    #endregion

    /// <summary>
    /// Starts dragging the shape of the given button and blocks until the drag ends.
    /// </summary>
    public void BeginDrag(ShapeButton button)
    {
        if (button == null)
        {
            throw new ArgumentNullException(ResourceStringLoader.ResolveString(1602834683));
        }
        if (isDragging)
        {
            return;
        }

        draggedButton = button;
        isDragging = true;
        canDrop = false;

        DragStartEventArgs startArgs = new DragStartEventArgs(1f);
        OnDragStart(startArgs);
        defaultZoom = startArgs.DefaultZoom;
        dropped = false;

        try
        {
            using (dragForm = new DragForm())
            {
                button.GetShape().PropertiesChanged += Shape_PropertiesChanged;
                try
                {
                    dragForm.SuspendUpdateForm();
                    try
                    {
                        dragForm.Image = button.GetShape().PreviewImage;
                        dragForm.Zoom = defaultZoom;
                        dragForm.ImageOpacity = 0.23f;
                    }
                    finally
                    {
                        dragForm.ResumeUpdateForm();
                    }

                    Logger.Verbose(ResourceStringLoader.ResolveString(1602834645), button.GetShape().Name);

                    button.GetHostControl().GiveFeedback += HostControl_GiveFeedback;
                    button.GetHostControl().QueryContinueDrag += HostControl_QueryContinueDrag;
                    try
                    {
                        DragDropFix.DoDragDrop(button.GetHostControl(), new DataObject(ResourceStringLoader.ResolveString(1602834574), null), DragDropEffects.All);
                    }
                    finally
                    {
                        button.GetHostControl().GiveFeedback -= HostControl_GiveFeedback;
                        button.GetHostControl().QueryContinueDrag -= HostControl_QueryContinueDrag;
                    }

                    Logger.Verbose(ResourceStringLoader.ResolveString(1602834578), button.GetShape().Name, dropped ? string.Empty : ResourceStringLoader.ResolveString(1602834524));
                }
                finally
                {
                    button.GetShape().PropertiesChanged -= Shape_PropertiesChanged;
                    isDragging = false;
                    dragForm.Hide();
                    OnDragFinished();
                    draggedButton = null;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ResourceStringLoader.ResolveString(1602834471), ex, button.GetShape().Name);
        }

        if (dropped)
        {
            OnDropped(button, dropLocation);
        }
        dragForm = null;
    }

    #region Event Raising Methods

    protected void OnDragStart(DragStartEventArgs e)
    {
        if (DragStartInternalEvent != null)
        {
            DragStartInternalEvent(this, e);
        }
    }

    protected void OnDragging(DraggingEventArgs e)
    {
        if (DraggingInternalEvent != null)
        {
            DraggingInternalEvent(this, e);
        }
    }

    protected void OnDragFinished()
    {
        if (DragFinishedInternalEvent != null)
        {
            DragFinishedInternalEvent(this, EventArgs.Empty);
        }
    }

    protected void OnDropped(ShapeButton button, Point location)
    {
        if (DroppedInternalEvent != null)
        {
            DroppedInternalEvent(this, new ShapeButtonMouseEventArgs(button, location));
        }
    }

    #endregion

    /// <summary>
    /// Centers the drag form on the cursor.
    /// </summary>
    private void UpdateDragFormLocation()
    {
        if (dragForm != null)
        {
            Point cursor = Cursor.Position;
            dragForm.Location = new Point(cursor.X - dragForm.Width / 2, cursor.Y - dragForm.Height / 2);
        }
    }

    #region Event Handlers

    private void HostControl_GiveFeedback(object sender, GiveFeedbackEventArgs e)
    {
        if (isDragging)
        {
            try
            {
                DraggingEventArgs draggingArgs = new DraggingEventArgs(e.Effect);
                OnDragging(draggingArgs);
                canDrop = draggingArgs.CanDrop;

                dragForm.SuspendUpdateForm();
                try
                {
                    if (draggingArgs.CanDrop)
                    {
                        dragForm.Zoom = draggingArgs.Zoom;
                        dragForm.ImageOpacity = 0.8f;
                    }
                    else
                    {
                        dragForm.Zoom = defaultZoom;
                        dragForm.ImageOpacity = 0.23f;
                    }
                }
                finally
                {
                    dragForm.ResumeUpdateForm();
                }

                UpdateDragFormLocation();
                dragForm.Show();
            }
            catch (Exception ex)
            {
                Logger.Error(ResourceStringLoader.ResolveString(1602834461), ex);
            }
        }
    }

    private void HostControl_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
    {
        if (e.Action == DragAction.Drop && canDrop)
        {
            e.Action = DragAction.Cancel;
            dropped = true;
            dropLocation = Utils.GetCursorPosition();
            return;
        }

        if (isDragging)
        {
            try
            {
                UpdateDragFormLocation();
            }
            catch (Exception ex)
            {
                Logger.Error(ResourceStringLoader.ResolveString(1602835404), ex);
            }
        }
    }

    private void Shape_PropertiesChanged(object sender, PropertiesChangedEventArgs<ShapeProperty> e)
    {
        object shape = sender;
        if (dragForm != null && e.Properties.Contains(ShapeProperty.PreviewImage) && shape is IShape)
        {
            Control hostControl = draggedButton.GetHostControl();
            if (hostControl != null)
            {
                ControlUtils.ExecuteThreadSafeAsync(hostControl, new Action(() =>
                {
                    if (dragForm != null && isDragging)
                    {
                        dragForm.Image = ((IShape)shape).PreviewImage;
                    }
                }));
            }
        }
    }

    #endregion
}
