using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local.Import;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.WebApi.Exceptions;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.UI.Common.Utilities;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls;

/// <summary>
/// Displays shapes library in a panel on task pane.
/// </summary>
internal sealed class ShapeLibraryPane : Control
{
    private IPaletteHost paletteHost;
    /// <summary>
    /// Container with shape libraries categories.
    /// </summary>
    private CategoryContainer categoryContainer;

    // Description text label
    private HeaderedTextControl labelComments;

    /// <summary>
    /// True if panel should draw some kind of frame around.
    /// </summary>
    private bool drawFrame = false;

    // Storage for lazy lib loaded status
    private SynchronizedValue<bool> libLoaded = new SynchronizedValue<bool>();

    /// <summary>
    /// Construct the panel with shape library.
    /// </summary>
    public ShapeLibraryPane(IPaletteHost host)
    {
        if (host == null)
        {
            throw new ArgumentNullException(ResourceStringLoader.ResolveString(1602821854));
        }
        paletteHost = host;

        SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        DoubleBuffered = true;
        SetStyle(ControlStyles.ResizeRedraw, true);
        SetStyle(ControlStyles.Selectable, false);
        BackColor = SystemColors.Window;

        host.RepaintRequested += OnPaletteRepaintRequested;

        SuspendLayout();

        // Create label
        labelComments = new HeaderedTextControl(host.GetHeaderPalette());
        labelComments.Visible = false;
        Controls.Add(labelComments);

        // Create shape libraries container
        categoryContainer = new CategoryContainer(this, host.GetPalette());
        categoryContainer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
        categoryContainer.AddMenuOpeningHandler(OnContainerCancelRequested);
        categoryContainer.AddMenuClosingHandler((object sender, CancelEventArgs eventArgs) => OnCategoryCancelRequested(eventArgs));
        categoryContainer.AddMenuCancelledHandler((object sender, CancelEventArgs eventArgs) => OnShapeCancelRequested(eventArgs));
        categoryContainer.AddShapeDataRequestedHandler((object sender, ShapeDataRequestedEventArgs eventArgs) => OnShapeDataRequested(eventArgs));
        categoryContainer.AddShapesDataRequestedHandler(OnContainerShapesDataRequested);
        categoryContainer.Paint += (object sender, PaintEventArgs eventArgs) => LoadShapes(false);
        categoryContainer.AddShapeDragStartedHandler((object sender, ItemEventArgs<ShapeButton> eventArgs) => OnShapeSelected(eventArgs.Item));
        categoryContainer.AddShapeActivatedHandler((object sender, ItemEventArgs<ShapeButton> eventArgs) => OnShapeDoubleClicked(eventArgs.Item));
        categoryContainer.AddOperationBlockedHandler((object sender, EventArgs eventArgs) => OnRefreshed());
        categoryContainer.AddItemPastingHandler(OnContainerItemPasting);
        categoryContainer.AddItemPastedHandler(OnContainerItemPasted);

        // Rearrange controls
        ArrangeControls();

        Controls.Add(categoryContainer);

        ResumeLayout();
    }

    /// <summary>
    /// Occurs when the container asks whether an operation should be cancelled.
    /// </summary>
    private event CancelEventHandler CancelRequested;

    /// <summary>
    /// Occurs when the container asks whether a category operation should be cancelled.
    /// </summary>
    private event CancelEventHandler CategoryCancelRequested;

    /// <summary>
    /// Occurs when the container asks whether a shape operation should be cancelled.
    /// </summary>
    private event CancelEventHandler ShapeCancelRequested;

    /// <summary>
    /// Occurs before request to transfer shape data.
    /// </summary>
    private event EventHandler<ShapeDataRequestedEventArgs> ShapeDataRequested;

    /// <summary>
    /// Occurs before request to transfer data of several shapes.
    /// </summary>
    private event EventHandler<ShapesDataRequestedEventArgs> ShapesDataRequested;

    /// <summary>
    /// Occurs when a shape button is selected.
    /// </summary>
    private event EventHandler<ItemEventArgs<ShapeButton>> ShapeSelected;

    /// <summary>
    /// Occurs when a shape button is double clicked.
    /// </summary>
    private event EventHandler<ItemEventArgs<ShapeButton>> ShapeDoubleClicked;

    /// <summary>
    /// Occurs when the container reports a refresh.
    /// </summary>
    private event EventHandler Refreshed;

    /// <summary>
    /// Occurs before category/element is pasted within library.
    /// </summary>
    private event EventHandler<PasteShapeLibraryItemEventArgs> ItemPasting;

    /// <summary>
    /// Occurs after category/element is pasted within library.
    /// </summary>
    private event EventHandler<PasteShapeLibraryItemEventArgs> ItemPasted;

    /// <summary>
    /// Makes request to check if lazy loading of the library may start.
    /// </summary>
    private event CancelEventHandler LoadCancelRequested;

    /// <summary>
    /// Makes request to give an item name.
    /// </summary>
    private event EventHandler<ItemRequestedEventArgs<string>> ItemNameRequested;

    public void AddCancelRequestedHandler(CancelEventHandler handler)
    {
        CancelRequested += handler;
    }

    public void RemoveCancelRequestedHandler(CancelEventHandler handler)
    {
        CancelRequested -= handler;
    }

    public void AddCategoryCancelRequestedHandler(CancelEventHandler handler)
    {
        CategoryCancelRequested += handler;
    }

    public void RemoveCategoryCancelRequestedHandler(CancelEventHandler handler)
    {
        CategoryCancelRequested -= handler;
    }

    public void AddShapeCancelRequestedHandler(CancelEventHandler handler)
    {
        ShapeCancelRequested += handler;
    }

    public void RemoveShapeCancelRequestedHandler(CancelEventHandler handler)
    {
        ShapeCancelRequested -= handler;
    }

    public void AddShapeDataRequestedHandler(EventHandler<ShapeDataRequestedEventArgs> handler)
    {
        ShapeDataRequested += handler;
    }

    public void RemoveShapeDataRequestedHandler(EventHandler<ShapeDataRequestedEventArgs> handler)
    {
        ShapeDataRequested -= handler;
    }

    public void AddShapesDataRequestedHandler(EventHandler<ShapesDataRequestedEventArgs> handler)
    {
        ShapesDataRequested += handler;
    }

    public void RemoveShapesDataRequestedHandler(EventHandler<ShapesDataRequestedEventArgs> handler)
    {
        ShapesDataRequested -= handler;
    }

    public void AddShapeSelectedHandler(EventHandler<ItemEventArgs<ShapeButton>> handler)
    {
        ShapeSelected += handler;
    }

    public void RemoveShapeSelectedHandler(EventHandler<ItemEventArgs<ShapeButton>> handler)
    {
        ShapeSelected -= handler;
    }

    public void AddShapeDoubleClickedHandler(EventHandler<ItemEventArgs<ShapeButton>> handler)
    {
        ShapeDoubleClicked += handler;
    }

    public void RemoveShapeDoubleClickedHandler(EventHandler<ItemEventArgs<ShapeButton>> handler)
    {
        ShapeDoubleClicked -= handler;
    }

    public void AddRefreshedHandler(EventHandler handler)
    {
        Refreshed += handler;
    }

    public void RemoveRefreshedHandler(EventHandler handler)
    {
        Refreshed -= handler;
    }

    public void AddItemPastingHandler(EventHandler<PasteShapeLibraryItemEventArgs> handler)
    {
        ItemPasting += handler;
    }

    public void RemoveItemPastingHandler(EventHandler<PasteShapeLibraryItemEventArgs> handler)
    {
        ItemPasting -= handler;
    }

    public void AddItemPastedHandler(EventHandler<PasteShapeLibraryItemEventArgs> handler)
    {
        ItemPasted += handler;
    }

    public void RemoveItemPastedHandler(EventHandler<PasteShapeLibraryItemEventArgs> handler)
    {
        ItemPasted -= handler;
    }

    public void AddLoadCancelRequestedHandler(CancelEventHandler handler)
    {
        LoadCancelRequested += handler;
    }

    public void RemoveLoadCancelRequestedHandler(CancelEventHandler handler)
    {
        LoadCancelRequested -= handler;
    }

    public void AddItemNameRequestedHandler(EventHandler<ItemRequestedEventArgs<string>> handler)
    {
        ItemNameRequested += handler;
    }

    public void RemoveItemNameRequestedHandler(EventHandler<ItemRequestedEventArgs<string>> handler)
    {
        ItemNameRequested -= handler;
    }

    /// <summary>
    /// Multiplication factor defining text size of shape titles.
    /// </summary>
    public float GetFontSizeScaleFactor()
    {
        return categoryContainer.FontSizeScaleFactor;
    }

    /// <summary>
    /// Sets multiplication factor defining text size of shape titles.
    /// </summary>
    public void SetFontSizeScaleFactor(float value)
    {
        categoryContainer.FontSizeScaleFactor = value;
    }

    /// <summary>
    /// Gets shape library data displayed in pane.
    /// </summary>
    public IShapeLibrary GetShapeLibrary()
    {
        return categoryContainer.GetShapeLibrary();
    }

    /// <summary>
    /// Sets shape library data to be displayed in pane.
    /// </summary>
    public void SetShapeLibrary(IShapeLibrary value)
    {
        categoryContainer.SetShapeLibrary(value);
        libLoaded.Value = false;
    }

    /// <summary>
    /// Gets query string for library search filtering.
    /// </summary>
    public string GetSearchText()
    {
        return categoryContainer.GetText();
    }

    /// <summary>
    /// Sets query string for library search filtering.
    /// </summary>
    public void SetSearchText(string value)
    {
        categoryContainer.SetText(value);
    }

    /// <summary>
    /// Gets filtering flag of the container.
    /// </summary>
    public bool GetIsFiltered()
    {
        return categoryContainer.IsOwnershipIgnored();
    }

    /// <summary>
    /// Sets filtering flag of the container.
    /// </summary>
    public void SetIsFiltered(bool value)
    {
        categoryContainer.SetOwnershipIgnored(value);
    }

    /// <summary>
    /// Gets value that controls showing a thin frame around the panel.
    /// </summary>
    public bool GetShowBorder()
    {
        return drawFrame;
    }

    /// <summary>
    /// Sets value that controls showing a thin frame around the panel.
    /// </summary>
    public void SetShowBorder(bool value)
    {
        if (drawFrame != value)
        {
            drawFrame = value;
            // Update positions
            ArrangeControls();
            // Redraw
            Invalidate();
        }
    }

    /// <summary>
    /// Gets item name supplied by subscribers.
    /// </summary>
    public string GetRequestedItemName()
    {
        return RaiseItemNameRequested();
    }

    /// <summary>
    /// Gets container with categories.
    /// </summary>
    internal CategoryContainer GetCategoryContainer()
    {
        return categoryContainer;
    }

    /// <summary>
    /// Set status text shown over the categories.
    /// </summary>
    public void ShowStatusMessage(string hintText, string description, Action hintCommand, bool isError)
    {
        if (labelComments == null)
        {
            return;
        }

        labelComments.SetContent(hintText, description, hintCommand, isError);
        UpdateCommentsLayout();
        if (!string.IsNullOrEmpty(hintText))
        {
            labelComments.Visible = true;
        }
        else
        {
            labelComments.Visible = false;
        }
    }

    /// <summary>
    /// Invokes refresh on control showing shapes.
    /// </summary>
    public void ReloadCategories()
    {
        categoryContainer.AddItem();
    }

    /// <summary>
    /// Passes import readers to the container.
    /// </summary>
    public void SetImportReaders(Func<string, IImportReader> importReaderGetter, Func<IEnumerable<string>, IImportReader> importGroupReaderGetter)
    {
        categoryContainer.ImportFiles(importReaderGetter, importGroupReaderGetter);
    }

    /// <summary>
    /// Makes shapes in given category presented.
    /// </summary>
    internal void AddCategory(ICategory category)
    {
        categoryContainer.RevealCategory(category);
    }

    /// <summary>
    /// Gets value determined by the container.
    /// </summary>
    internal bool HasShapes()
    {
        return categoryContainer.HasSelectedCategory();
    }

    /// <summary>
    /// Passes library properties to the container.
    /// </summary>
    internal bool ApplyShapeProperties(Dictionary<ShapeLibraryProperty, object> tags)
    {
        return categoryContainer.TrySetLibraryProperties(tags);
    }

    /// <summary>
    /// Resets state of the container.
    /// </summary>
    internal void ResetCategories()
    {
        categoryContainer.ValidatePassword();
    }

    /// <summary>
    /// Loads lazy shape library if not loaded yet.
    /// Set doEvents to true if you need a processing loop inside this function.
    /// </summary>
    internal void LoadShapes(bool doEvents)
    {
        IShapeLibrary shapeLibrary = GetShapeLibrary();
        if (shapeLibrary == null)
        {
            return;
        }

        object lockToken = libLoaded.LockToken;
        System.Threading.Monitor.Enter(lockToken);
        try
        {
            if (libLoaded.Value)
            {
                return;
            }
            libLoaded.Value = true;
        }
        finally
        {
            System.Threading.Monitor.Exit(lockToken);
        }

        if (!shapeLibrary.IsLoading && !shapeLibrary.IsLoaded)
        {
            if (RaiseLoadCancelRequested())
            {
                libLoaded.Value = false;
                return;
            }

            var isDone = new SynchronizedValue<bool>(false);
            IRequest request = shapeLibrary.Load();
            request.Progress += (object sender, ProgressEventArgs progressArgs) =>
            {
                if (!request.IsAborted)
                {
                    ControlUtils.ExecuteThreadSafe(this, () =>
                    {
                        if (!request.IsAborted)
                        {
                            ShowStatusMessage(string.Format(Strings.LoadShapesStatus, progressArgs.Progress), string.Empty, null, false);
                        }
                    });
                }
            };
            request.ExecuteAsync(
                () =>
                {
                    ControlUtils.ExecuteThreadSafeAsync(this, () =>
                    {
                        ShowStatusMessage(string.Empty, string.Empty, null, false);
                        if (shapeLibrary.Categories.Count() == 0)
                        {
                            categoryContainer.PerformLayout();
                            categoryContainer.Refresh();
                        }
                    });

                    isDone.Value = true;
                },
                (Exception error) =>
                {
                    Logger.Error(ResourceStringLoader.ResolveString(1602830526), error, shapeLibrary.Name);
                    ControlUtils.ExecuteThreadSafeAsync(this, () =>
                    {
                        string description = error is WebApiException ? error.Message : string.Empty;
                        ShowStatusMessage(Strings.LoadShapesFailure, description, null, true);
                    });

                    isDone.Value = true;
                });

            if (doEvents)
            {
                // Wait until it finishes or is aborted
                while (!isDone.Value)
                {
                    Application.DoEvents();
                }
            }
        }
    }

    /// <summary>
    /// Free managed resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (categoryContainer != null)
            {
                categoryContainer.Dispose();
                categoryContainer = null;
            }
            
            if (labelComments != null)
            {
                labelComments.Dispose();
                labelComments = null;
            }
        }

        base.Dispose(disposing);
    }

    ///<inheritdoc />
    protected override void OnGotFocus(EventArgs eventArgs)
    {
        // Redirect focus to middle panel
        categoryContainer.Select();
    }

    ///<inheritdoc />
    protected override void OnLayout(LayoutEventArgs levent)
    {
        base.OnLayout(levent);
        if (labelComments.Visible)
        {
            UpdateCommentsLayout();
        }
    }

    ///<inheritdoc />
    protected override void OnPaint(PaintEventArgs e)
    {
        if (drawFrame && paletteHost != null)
        {
            // Draw frame
            var state = e.Graphics.Save();
            try
            {
                paletteHost.GetPalette().GetRenderer().DrawBorder(this, DisplayRectangle, e);
            }
            catch (Exception exception)
            {
                Logger.Error(ResourceStringLoader.ResolveString(1602830401), exception);
            }

            e.Graphics.Restore(state);
        }

        base.OnPaint(e);
    }

    /// <summary>
    /// Fires CancelRequested event.
    /// </summary>
    protected void RaiseCancelRequested(ref bool cancel)
    {
        if (CancelRequested != null)
        {
            CancelEventArgs s = new CancelEventArgs(cancel);
            CancelRequested(this, s);
            cancel = s.Cancel;
        }
    }

    /// <summary>
    /// Fires CancelRequested event.
    /// </summary>
    protected void OnCancelRequested(CancelEventArgs e)
    {
        if (CancelRequested != null)
        {
            CancelRequested(this, e);
        }
    }

    /// <summary>
    /// Fires CategoryCancelRequested event.
    /// </summary>
    protected void OnCategoryCancelRequested(CancelEventArgs e)
    {
        if (CategoryCancelRequested != null)
        {
            CategoryCancelRequested(this, e);
        }
    }

    /// <summary>
    /// Fires ShapeCancelRequested event.
    /// </summary>
    protected void OnShapeCancelRequested(CancelEventArgs e)
    {
        if (ShapeCancelRequested != null)
        {
            ShapeCancelRequested(this, e);
        }
    }

    /// <summary>
    /// Fires ShapeDataRequested event.
    /// </summary>
    protected ShapeDataRequestedEventArgs OnShapeDataRequested(ShapeDataRequestedEventArgs e)
    {
        if (e == null)
        {
            e = new ShapeDataRequestedEventArgs();
        }

        if (ShapeDataRequested != null)
        {
            ShapeDataRequested(this, e);
        }
        return e;
    }

    /// <summary>
    /// Fires ShapesDataRequested event.
    /// </summary>
    protected ShapesDataRequestedEventArgs OnShapesDataRequested(ShapesDataRequestedEventArgs e)
    {
        if (e == null)
        {
            e = new ShapesDataRequestedEventArgs();
        }

        if (ShapesDataRequested != null)
        {
            ShapesDataRequested(this, e);
        }
        return e;
    }

    /// <summary>
    /// Passes ShapeSelected event from contained control.
    /// </summary>
    protected void OnShapeSelected(ShapeButton button)
    {
        if (ShapeSelected != null)
        {
            ShapeSelected(this, new ItemEventArgs<ShapeButton>(button));
        }
    }

    /// <summary>
    /// Passes ShapeDoubleClicked event from contained control.
    /// </summary>
    protected void OnShapeDoubleClicked(ShapeButton button)
    {
        if (ShapeDoubleClicked != null)
        {
            ShapeDoubleClicked(this, new ItemEventArgs<ShapeButton>(button));
        }
    }

    /// <summary>
    /// Passes Refreshed event from contained control.
    /// </summary>
    protected void OnRefreshed()
    {
        if (Refreshed != null)
        {
            Refreshed(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Passes ItemPasting event from contained control.
    /// </summary>
    protected void OnItemPasting(object source, object destination)
    {
        if (ItemPasting != null)
        {
            ItemPasting(this, new PasteShapeLibraryItemEventArgs(source, destination));
        }
    }

    /// <summary>
    /// Passes ItemPasted event from contained control.
    /// </summary>
    protected void OnItemPasted(object source, object destination)
    {
        if (ItemPasted != null)
        {
            ItemPasted(this, new PasteShapeLibraryItemEventArgs(source, destination));
        }
    }

    /// <summary>
    /// Fires LoadCancelRequested event.
    /// </summary>
    protected bool RaiseLoadCancelRequested()
    {
        if (LoadCancelRequested != null)
        {
            CancelEventArgs e = new CancelEventArgs();
            LoadCancelRequested(this, e);
            return e.Cancel;
        }
        return false;
    }

    /// <summary>
    /// Fires ItemNameRequested event.
    /// </summary>
    protected string RaiseItemNameRequested()
    {
        if (ItemNameRequested != null)
        {
            var e = new ItemRequestedEventArgs<string>();
            ItemNameRequested(this, e);
            return e.RequestedItem;
        }
        return string.Empty;
    }

    /// <summary>
    /// Receives repaint request from palette host.
    /// </summary>
    private void OnPaletteRepaintRequested(object sender, EventArgs e)
    {
        Invalidate();
    }

    /// <summary>
    /// Receives cancel request from contained control.
    /// </summary>
    private void OnContainerCancelRequested(object sender, CancelEventArgs e)
    {
        OnCancelRequested(e);
    }

    /// <summary>
    /// Receives ShapesDataRequested event from contained control.
    /// </summary>
    private void OnContainerShapesDataRequested(object sender, ShapesDataRequestedEventArgs e)
    {
        OnShapesDataRequested(e);
    }

    /// <summary>
    /// Receives ItemPasting event from contained control.
    /// </summary>
    private void OnContainerItemPasting(object sender, PasteShapeLibraryItemEventArgs e)
    {
        OnItemPasting(e.Source, e.Destination);
    }

    /// <summary>
    /// Receives ItemPasted event from contained control.
    /// </summary>
    private void OnContainerItemPasted(object sender, PasteShapeLibraryItemEventArgs e)
    {
        OnItemPasted(e.Source, e.Destination);
    }

    /// <summary>
    /// Manages layout of children controls.
    /// </summary>
    private void ArrangeControls()
    {
        if (drawFrame)
        {
            categoryContainer.Location = new Point(1, 1);
            categoryContainer.Size = new Size(Width - 2, Height - 2);
        }
        else
        {
            categoryContainer.Location = new Point(0, 0);
            categoryContainer.Size = new Size(Width, Height);
        }
    }

    /// <summary>
    /// Update position and size of footer comments.
    /// </summary>
    private void UpdateCommentsLayout()
    {
        if (categoryContainer != null)
        {
            Size size = labelComments.PreferredSize;
            if (size.Width > categoryContainer.ClientSize.Width)
            {
                size.Width = categoryContainer.ClientSize.Width;
            }
            labelComments.Size = size;
            labelComments.Location = new Point(
                    categoryContainer.Left + categoryContainer.ClientRectangle.Left,
                    categoryContainer.Top + categoryContainer.ClientRectangle.Bottom - labelComments.Height);
            labelComments.Refresh();
        }
    }
}
