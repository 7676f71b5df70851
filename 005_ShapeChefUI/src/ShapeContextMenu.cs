/*
 * Builds and drives the right-click menu for shape buttons in a category container. The
 * constructor creates every command and gives them a starting state. It wires a single ItemClicked
 * handler, and the menu is otherwise idle until ShowForButton is called. Each ShowForButton call
 * records the button, reads its shape's read-only flag and raises cancelable validating events so
 * subscribers can disable or hide commands, and then opens the strip over the container. A click
 * closes the strip and raises at most one matching plain event, and handlers read the target
 * through GetActiveButton. Subscribers attach only through the paired Subscribe and Unsubscribe
 * methods, because the events themselves are private.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Lantevex.QuataTor.Core.Settings;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls;
using Lantevex.QuataTor.UI.Resources;
using Lantevex.QuataTor.Common.Localization;

/// <summary>
/// Reperesents the context menu for shape buttons.
/// </summary>
internal sealed class ShapeContextMenu : IDisposable
{
    #region Instance fields

    /// <summary>
    /// The container the menu is shown on.
    /// </summary>
    private CategoryContainer container;

    /// <summary>
    /// A strip of menu commands.
    /// </summary>
    private ContextMenuStrip contextMenu = new ContextMenuStrip();

    /// <summary>
    /// The menu command "Add shape".
    /// </summary>
    private ToolStripMenuItem addShapeMenuCommand = new ToolStripMenuItem(Strings.AddShapeMenu);

    /// <summary>
    /// The shape button the menu was last shown for.
    /// </summary>
    private ShapeButton selectedItem;

    /// <summary>
    /// The scale of icons drawn on the context menu.
    /// </summary>
    private float iconsScale = 1;

    /// <summary>
    /// The menu command "Add shapes".
    /// </summary>
    private ToolStripMenuItem addShapesMenuCommand = new ToolStripMenuItem(Strings.AddShapesMenu);

    /// <summary>
    /// The menu command "Edit shape".
    /// </summary>
    private ToolStripMenuItem editShapeMenuCommand = new ToolStripMenuItem(Strings.UpdateShapeMenuItem);

    /// <summary>
    /// The separator with no name
    /// </summary>
    private ToolStripSeparator editShapeMenuCommandSeparator = new ToolStripSeparator();

    /// <summary>
    /// The menu command "Add shape to slide".
    /// </summary>
    private ToolStripMenuItem addShapeToSlideMenuCommand = new ToolStripMenuItem(Strings.AddShapeToSlideMenuItem);

    /// <summary>
    /// The separator with no name
    /// </summary>
    private ToolStripSeparator addShapeToSlideMenuCommandSeparator = new ToolStripSeparator();

    /// <summary>
    /// The menu item "Cut shape".
    /// </summary>
    private ToolStripMenuItem cutShapeMenuCommand = new ToolStripMenuItem(Strings.CutShapeMenu);

    /// <summary>
    /// The menu item "Copy shape".
    /// </summary>
    private ToolStripMenuItem copyShapeMenuCommand = new ToolStripMenuItem(Strings.CopyShapeMenu);

    /// <summary>
    /// The menu item "Paste shapes".
    /// </summary>
    private ToolStripMenuItem pasteShapeMenuCommand = new ToolStripMenuItem(Strings.PasteShapeMenu);

    /// <summary>
    /// The separator with no name
    /// </summary>
    private ToolStripSeparator pasteShapeMenuCommandSeparator = new ToolStripSeparator();
    
    /// <summary>
    /// The menu item "Rename shape".
    /// </summary>
    private ToolStripMenuItem renameShapeMenuItem = new ToolStripMenuItem(Strings.RenameShapeMenuItem);
    
    /// <summary>
    /// The menu item "Remove shape".
    /// </summary>
    private ToolStripMenuItem removeShapeMenuCommand = new ToolStripMenuItem(Strings.RemoveShapeMenuItem);

    /// <summary>
    /// The separator with no name
    /// </summary>
    private ToolStripSeparator removeShapeMenuCommandSeparator = new ToolStripSeparator();

    /// <summary>
    /// The menu item "Shape settings".
    /// </summary>
    private ToolStripMenuItem shapesSettingsMenuCommand = new ToolStripMenuItem(Strings.ShapeSettingsMenuItem + @"...");

    #endregion

    #region Events

    /// <summary>
    /// Validating events are raised from ShowForButton each time the menu opens. A handler sets
    /// Cancel to true on the CancelEventArgs it receives to turn the matching command off.
    /// PasteMenuCommand decides whether Paste is visible, and PasteEnabledMenuCommand decides
    /// whether a visible Paste is enabled.
    /// </summary>
    private event CancelEventHandler AddShapeMenuCommand;
    private event CancelEventHandler AddShapesMenuCommand;
    private event CancelEventHandler UpdateShapeMenuCommand;
    private event CancelEventHandler AddShapeToSlideMenuCommand;
    private event CancelEventHandler CutMenuCommand;
    private event CancelEventHandler CopyMenuCommand;
    private event CancelEventHandler PasteMenuCommand;
    private event CancelEventHandler PasteEnabledMenuCommand;

    /// <summary>
    /// Click events are raised from OnMenuStripItemClicked after the strip has closed, with this
    /// menu as sender and EventArgs.Empty. No shape is passed, so handlers call GetActiveButton.
    /// Rename, Remove and Shape settings have no validating counterpart.
    /// </summary>
    private event EventHandler AddShapeMenu;
    private event EventHandler AddShapesMenu;
    private event EventHandler UpdateShapeMenu;
    private event EventHandler AddShapeToSlideMenu;
    private event EventHandler CutMenu;
    private event EventHandler CopyMenu;
    private event EventHandler PasteMenu;
    private event EventHandler RenameShapeMenu;
    private event EventHandler RemoveShapeMenu;
    private event EventHandler ShapeSettingsMenu;

    #endregion

    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="ShapeContextMenu"/> class.
    /// </summary>
    /// <param name="container">The container.</param>
    public ShapeContextMenu(CategoryContainer container)
    {
        // The container is required because ShowForButton uses it as the control the strip is
        // shown on.
        if (container == null)
        {
            throw new ArgumentNullException("container");
        }

        this.container = container;

        // Layout is suspended here and resumed after AddRange, so setting up items and adding
        // fourteen of them does not lay out the strip once per change.
        contextMenu.SuspendLayout();

        // These starting states hold only until the first ShowForButton call, which recomputes
        // every command except Shape settings. Shape settings is never changed and stays enabled.
        // Add to slide also starts enabled.
        this.addShapeMenuCommand.Enabled = false;
        this.addShapeMenuCommand.ToolTipText = Strings.AddShapeMenuTooltip;

        this.addShapesMenuCommand.Enabled = false;
        this.addShapesMenuCommand.ToolTipText = Strings.AddShapesMenuTooltip;

        this.editShapeMenuCommand.Enabled = false;
        this.editShapeMenuCommand.ToolTipText = Strings.UpdateShapeMenuItemTooltip;
        
        this.addShapeToSlideMenuCommand.ToolTipText = Strings.AddShapeToSlideMenuItemTooltip;

        this.cutShapeMenuCommand.Enabled = false;
        this.cutShapeMenuCommand.ToolTipText = Strings.CutShapeMenuTooltip;
        
        this.copyShapeMenuCommand.Enabled = false;
        this.copyShapeMenuCommand.ToolTipText = Strings.CopyShapeMenuTooltip;
        
        this.pasteShapeMenuCommand.Enabled = false;
        // Paste starts hidden as well as disabled. ShowForButton shows it only for a writable
        // shape whose visibility handlers do not cancel.
        this.pasteShapeMenuCommand.Visible = false;
        this.pasteShapeMenuCommand.ToolTipText = Strings.PasteShapeMenuTooltip;
        
        this.renameShapeMenuItem.Enabled = false;
        this.renameShapeMenuItem.ToolTipText = Strings.RenameShapeMenuItemToolTip;

        this.removeShapeMenuCommand.Enabled = false;
        this.removeShapeMenuCommand.ToolTipText = Strings.RemoveShapeMenuItemTooltip;

        this.shapesSettingsMenuCommand.ToolTipText = Strings.ShapeSettingsMenuItemTooltip;

        // Loads the Add and Remove icons at the starting scale of 1. After this, icons are
        // reloaded only when ShowForButton sees a different scale width.
        OnIconsScaleChanged();

        // The order of this array is the order on screen. Separators are never hidden, so they
        // stay in place even when Add shapes or Paste is hidden.
        contextMenu.Items.AddRange(new ToolStripItem[] {
            this.addShapeMenuCommand,
            this.addShapesMenuCommand,
            this.editShapeMenuCommand,
            this.editShapeMenuCommandSeparator,
            this.addShapeToSlideMenuCommand,
            this.addShapeToSlideMenuCommandSeparator,
            this.cutShapeMenuCommand,
            this.copyShapeMenuCommand,
            this.pasteShapeMenuCommand,
            this.pasteShapeMenuCommandSeparator,
            this.renameShapeMenuItem,
            this.removeShapeMenuCommand,
            this.removeShapeMenuCommandSeparator,
            this.shapesSettingsMenuCommand
        });

        // One handler serves the whole strip and tells commands apart by item reference.
        contextMenu.ItemClicked += new ToolStripItemClickedEventHandler(OnMenuStripItemClicked);

        contextMenu.ResumeLayout();
    }

    #endregion
    
    #region Event Delegates

    /// <summary>
    /// Uses normal delegate combination. Subscribing the same handler twice makes it run twice, and
    /// each unsubscribe removes one occurrence.
    /// </summary>
    public void SubscribeAddShapeValidating(CancelEventHandler e)
    {
        AddShapeMenuCommand += e;
    }

    public void UnsubscribeAddShapeValidating(CancelEventHandler e)
    {
        AddShapeMenuCommand -= e;
    }
    

    public void SubscribeAddShapesValidating(CancelEventHandler e)
    {
        AddShapesMenuCommand += e;
    }

    public void UnsubscribeAddShapesValidating(CancelEventHandler e)
    {
        AddShapesMenuCommand -= e;
    }


    public void SubscribeUpdateShapeValidating(CancelEventHandler e)
    {
        UpdateShapeMenuCommand += e;
    }

    public void UnsubscribeUpdateShapeValidating(CancelEventHandler e)
    {
        UpdateShapeMenuCommand -= e;
    }


    public void SubscribeAddToSlideValidating(CancelEventHandler e)
    {
        AddShapeToSlideMenuCommand += e;
    }

    public void UnsubscribeAddToSlideValidating(CancelEventHandler e)
    {
        AddShapeToSlideMenuCommand -= e;
    }


    public void SubscribeCutShapeValidating(CancelEventHandler e)
    {
        CutMenuCommand += e;
    }

    public void UnsubscribeCutShapeValidating(CancelEventHandler e)
    {
        CutMenuCommand -= e;
    }


    public void SubscribeCopyShapeValidating(CancelEventHandler e)
    {
        CopyMenuCommand += e;
    }

    public void UnsubscribeCopyShapeValidating(CancelEventHandler e)
    {
        CopyMenuCommand -= e;
    }


    /// <summary>
    /// This pair governs only whether Paste is shown. Whether a shown Paste is enabled is governed
    /// by the Enabled pair below.
    /// </summary>
    public void SubscribePasteShapeVisibleValidating(CancelEventHandler e)
    {
        PasteMenuCommand += e;
    }

    public void UnsubscribePasteShapeVisibleValidating(CancelEventHandler e)
    {
        PasteMenuCommand -= e;
    }


    /// <summary>
    /// These handlers are consulted only when Paste is already visible for a writable shape,
    /// because of short-circuiting in ShowForButton.
    /// </summary>
    public void SubscribePasteShapeEnabledValidating(CancelEventHandler e)
    {
        PasteEnabledMenuCommand += e;
    }

    public void UnsubscribePasteShapeEnabledValidating(CancelEventHandler e)
    {
        PasteEnabledMenuCommand -= e;
    }


    /// <summary>
    /// Click subscriptions are independent of validating ones. A command with no validating handler
    /// is enabled, subject to the read-only rule.
    /// </summary>
    public void SubscribeAddShapeClicked(EventHandler e)
    {
        AddShapeMenu += e;
    }

    public void UnsubscribeAddShapeClicked(EventHandler e)
    {
        AddShapeMenu -= e;
    }


    public void SubscribeAddShapesClicked(EventHandler e)
    {
        AddShapesMenu += e;
    }

    public void UnsubscribeAddShapesClicked(EventHandler e)
    {
        AddShapesMenu -= e;
    }


    public void SubscribeUpdateShapeClicked(EventHandler e)
    {
        UpdateShapeMenu += e;
    }

    public void UnsubscribeUpdateShapeClicked(EventHandler e)
    {
        UpdateShapeMenu -= e;
    }


    public void SubscribeAddToSlideClicked(EventHandler e)
    {
        AddShapeToSlideMenu += e;
    }

    public void UnsubscribeAddToSlideClicked(EventHandler e)
    {
        AddShapeToSlideMenu -= e;
    }


    public void SubscribeCutShapeClicked(EventHandler e)
    {
        CutMenu += e;
    }

    public void UnsubscribeCutShapeClicked(EventHandler e)
    {
        CutMenu -= e;
    }


    public void SubscribeCopyShapeClicked(EventHandler e)
    {
        CopyMenu += e;
    }

    public void UnsubscribeCopyShapeClicked(EventHandler e)
    {
        CopyMenu -= e;
    }


    public void SubscribePasteShapeClicked(EventHandler e)
    {
        PasteMenu += e;
    }

    public void UnsubscribePasteShapeClicked(EventHandler e)
    {
        PasteMenu -= e;
    }


    public void SubscribeRenameShapeClicked(EventHandler e)
    {
        RenameShapeMenu += e;
    }

    public void UnsubscribeRenameShapeClicked(EventHandler e)
    {
        RenameShapeMenu -= e;
    }


    public void SubscribeRemoveShapeClicked(EventHandler e)
    {
        RemoveShapeMenu += e;
    }

    public void UnsubscribeRemoveShapeClicked(EventHandler e)
    {
        RemoveShapeMenu -= e;
    }


    public void SubscribeShapeSettingsClicked(EventHandler e)
    {
        ShapeSettingsMenu += e;
    }

    public void UnsubscribeShapeSettingsClicked(EventHandler e)
    {
        ShapeSettingsMenu -= e;
    }

    #endregion
    
    #region Services

    /// <summary>
    /// Gets the shape button the menu was last shown for, if there's any.
    /// </summary>
    /// <returns>The shape button or <code>null</code>.</returns>
    public ShapeButton GetActiveButton()
    {
        // Returns the button from the most recent ShowForButton call. The value is null before the
        // first call and is not cleared when the menu closes, so click handlers can rely on it.
        return this.selectedItem;
    }

    /// <summary>
    /// Called only from ShowForButton, before any validating event runs, so validating handlers can
    /// already query GetActiveButton.
    /// </summary>
    private void SetSelectedShape(ShapeButton item)
    {
        this.selectedItem = item;
    }

    #endregion

    #region IDisposable implementation
    
    /// <summary>
    /// Releases the context menu.
    /// </summary>
    public void Dispose()
    {
        // The null check makes a second Dispose a no-op. ShowForButton must not be called after
        // Dispose, because contextMenu is then null.
        if (contextMenu != null)
        {
            contextMenu.Dispose();
            contextMenu = null;
        }           
    }

    #endregion

    #region Public methods
    
    /// <summary>
    /// Shows the menu at the specified location.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="point">The point.</param>
    /// <param name="scale">The scale</param>
    public void ShowForButton(ShapeButton item, Point point, SizeF scale)
    {
        // Remember the button the menu is shown for
        SetSelectedShape(item);

        // The item must not be null, and neither may its shape, because IsReadOnly is read from it
        // for most commands below.
        var shape = item.GetShape();

        // Update & editing
        this.addShapeMenuCommand.Enabled = !shape.IsReadOnly && !RaiseAddShapeValidating();

        // The && short-circuits, so for a read-only shape no AddShapes handler is raised at all.
        // When the command is denied, Add shapes is hidden instead of only greyed. For example, a
        // read-only shape gives Visible false and Enabled false without calling any handler.
        bool allowAddShapes = !shape.IsReadOnly && !RaiseAddShapesValidating();
        this.addShapesMenuCommand.Visible = allowAddShapes;
        this.addShapesMenuCommand.Enabled = allowAddShapes;
        // Edit follows the same rule as Add shape: disabled for read-only shapes, otherwise
        // disabled only if a handler cancels.
        this.editShapeMenuCommand.Enabled = !shape.IsReadOnly && !RaiseUpdateShapeValidating();

        // Using shapes
        this.addShapeToSlideMenuCommand.Enabled = !RaiseAddToSlideValidating();

        // Cut needs a writable shape. Copy and Add to slide do not check IsReadOnly, so they stay
        // available on read-only shapes unless a handler cancels.
        this.cutShapeMenuCommand.Enabled = !shape.IsReadOnly && !RaiseCutShapeValidating();
        
        // Paste is decided in two levels. For example, on a writable shape where the visibility
        // handlers leave Cancel false and an enabled handler sets it true, Paste is shown but
        // greyed. On a read-only shape neither event is raised and Paste is hidden.
        bool allowPaste = !shape.IsReadOnly && !RaisePasteShapeVisibleValidating();
        this.pasteShapeMenuCommand.Visible = allowPaste;
        this.pasteShapeMenuCommand.Enabled = allowPaste && !RaisePasteShapeEnabledValidating();

        // Copy depends only on its validating handlers, so the read-only flag of the shape has no
        // effect.
        this.copyShapeMenuCommand.Enabled = !RaiseCopyShapeValidating();

        // Rename and Remove depend only on the read-only flag. No event lets subscribers veto
        // them.
        this.renameShapeMenuItem.Enabled = !shape.IsReadOnly;

        this.removeShapeMenuCommand.Enabled = !shape.IsReadOnly;
        
        // Only the width of the scale is used. Icons are rebuilt only when it differs exactly from
        // the stored value. For example, going from 1 to 1.5 reloads both icons, while showing
        // again at 1.5 does not.
        if (scale.Width != this.iconsScale)
        {
            this.iconsScale = scale.Width;
            OnIconsScaleChanged();
        }
        // ContextMenuStrip.Show with a control places the strip at a point in that control's
        // client coordinates.
        contextMenu.Show(this.container, point);
    }
    

    #endregion

    #region Event handlers
    
    /// <summary>
    /// Each Raise...Validating method follows this pattern. Cancel starts false, so with no
    /// subscribers the method returns false and the command stays allowed. All handlers share one
    /// CancelEventArgs, so the result is the Cancel value left after the last handler runs.
    /// </summary>
    protected bool RaiseAddShapeValidating()
    {
        bool cancel = false;

        if (AddShapeMenuCommand != null)
        {
            var eventArgs = new System.ComponentModel.CancelEventArgs(cancel);
            AddShapeMenuCommand(this, eventArgs);
            cancel = eventArgs.Cancel;
        }

        return cancel;
    }

    protected bool RaiseAddShapesValidating()
    {
        bool cancel = false;

        if (AddShapesMenuCommand != null)
        {
            var eventArgs = new System.ComponentModel.CancelEventArgs(cancel);
            AddShapesMenuCommand(this, eventArgs);
            cancel = eventArgs.Cancel;
        }

        return cancel;
    }
    
    protected bool RaiseUpdateShapeValidating()
    {
        bool cancel = false;

        if (UpdateShapeMenuCommand != null)
        {
            var eventArgs = new System.ComponentModel.CancelEventArgs(cancel);
            UpdateShapeMenuCommand(this, eventArgs);
            cancel = eventArgs.Cancel;
        }

        return cancel;
    }
    
    /// <summary>
    /// Result decides Paste visibility only. ShowForButton raises this event before the Enabled
    /// event and skips the Enabled event when this one cancels.
    /// </summary>
    protected bool RaisePasteShapeVisibleValidating()
    {
        bool cancel = false;

        if (PasteMenuCommand != null)
        {
            var eventArgs = new System.ComponentModel.CancelEventArgs(cancel);
            PasteMenuCommand(this, eventArgs);
            cancel = eventArgs.Cancel;
        }

        return cancel;
    }

    
    protected bool RaiseAddToSlideValidating()
    {
        bool cancel = false;

        if (AddShapeToSlideMenuCommand != null)
        {
            var eventArgs = new System.ComponentModel.CancelEventArgs(cancel);
            AddShapeToSlideMenuCommand(this, eventArgs);
            cancel = eventArgs.Cancel;
        }

        return cancel;
    }
    
    protected bool RaiseCutShapeValidating()
    {
        bool cancel = false;

        if (CutMenuCommand != null)
        {
            var eventArgs = new System.ComponentModel.CancelEventArgs(cancel);
            CutMenuCommand(this, eventArgs);
            cancel = eventArgs.Cancel;
        }

        return cancel;
    }
    
    protected bool RaiseCopyShapeValidating()
    {
        bool cancel = false;

        if (CopyMenuCommand != null)
        {
            var eventArgs = new System.ComponentModel.CancelEventArgs(cancel);
            CopyMenuCommand(this, eventArgs);
            cancel = eventArgs.Cancel;
        }

        return cancel;
    }
    
    /// <summary>
    /// Consulted only after the shape is writable and the visibility event did not cancel.
    /// </summary>
    protected bool RaisePasteShapeEnabledValidating()
    {
        bool cancel = false;

        if (PasteEnabledMenuCommand != null)
        {
            var eventArgs = new System.ComponentModel.CancelEventArgs(cancel);
            PasteEnabledMenuCommand(this, eventArgs);
            cancel = eventArgs.Cancel;
        }

        return cancel;
    }

    /// <summary>
    /// Each Raise...Clicked method does nothing when it has no subscribers. These are called only
    /// from OnMenuStripItemClicked, after the strip is closed.
    /// </summary>
    protected void RaiseAddShapeClicked()
    {
        if (AddShapeMenu != null)
        {
            AddShapeMenu(this, EventArgs.Empty);
        }
    }

    protected void RaiseAddShapesClicked()
    {
        if (AddShapesMenu != null)
        {
            AddShapesMenu(this, EventArgs.Empty);
        }
    }

    protected void RaiseUpdateShapeClicked()
    {
        if (UpdateShapeMenu != null)
        {
            UpdateShapeMenu(this, EventArgs.Empty);
        }
    }

    protected void RaiseAddToSlideClicked()
    {
        if (AddShapeToSlideMenu != null)
        {
            AddShapeToSlideMenu(this, EventArgs.Empty);
        }
    }

    protected void RaiseRemoveShapeClicked()
    {
        if (RemoveShapeMenu != null)
        {
            RemoveShapeMenu(this, EventArgs.Empty);
        }
    }

    protected void RaiseRenameShapeClicked()
    {
        if (RenameShapeMenu != null)
        {
            RenameShapeMenu(this, EventArgs.Empty);
        }
    }

    protected void RaiseCutShapeClicked()
    {
        if (CutMenu != null)
        {
            CutMenu(this, EventArgs.Empty);
        }
    }

    protected void RaiseCopyShapeClicked()
    {
        if (CopyMenu != null)
        {
            CopyMenu(this, EventArgs.Empty);
        }
    }

    protected void RaisePasteShapeClicked()
    {
        if (PasteMenu != null)
        {
            PasteMenu(this, EventArgs.Empty);
        }
    }

    protected void RaiseShapeSettingsClicked()
    {
        if (ShapeSettingsMenu != null)
        {
            ShapeSettingsMenu(this, EventArgs.Empty);
        }
    }


    /// <summary>
    /// Handles the ItemClicked event of the contextMenu control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.Forms.ToolStripItemClickedEventArgs"/> instance containing the event data.</param>
    private void OnMenuStripItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        // Closing first means the menu is already dismissed before any subscriber runs, including
        // one that opens a dialog.
        contextMenu.Close();

        // Items are matched by reference, and the first match returns. A clicked item that matches
        // no command, such as a separator, raises no event.
        if (e.ClickedItem == this.addShapeMenuCommand)
        {
            RaiseAddShapeClicked();
            return;
        }
        if (e.ClickedItem == this.addShapesMenuCommand)
        {
            RaiseAddShapesClicked();
            return;
        }
        if (e.ClickedItem == this.editShapeMenuCommand)
        {
            RaiseUpdateShapeClicked();
            return;
        }
        if (e.ClickedItem == this.addShapeToSlideMenuCommand)
        {
            RaiseAddToSlideClicked();
            return;
        }
        if (e.ClickedItem == this.removeShapeMenuCommand)
        {
            RaiseRemoveShapeClicked();
            return;
        }
        if (e.ClickedItem == this.cutShapeMenuCommand)
        {
            RaiseCutShapeClicked();
            return;
        }
        if (e.ClickedItem == this.copyShapeMenuCommand)
        {
            RaiseCopyShapeClicked();
            return;
        }
        if (e.ClickedItem == this.pasteShapeMenuCommand)
        {
            RaisePasteShapeClicked();
            return;
        }
        
        if (e.ClickedItem == this.renameShapeMenuItem)
        {
            RaiseRenameShapeClicked();
            return;
        }

        if (e.ClickedItem == this.shapesSettingsMenuCommand)
        {
            RaiseShapeSettingsClicked();
            return;
        }
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// Resizes the menu icons.
    /// </summary>
    private void OnIconsScaleChanged()
    {
        // The old image is kept, the new one is assigned, and only then is the old one disposed.
        // This way the item never holds a disposed image. Only Add shape and Remove shape carry
        // icons, and both are fetched for the current iconsScale.
        Image icon = addShapeMenuCommand.Image;
        this.addShapeMenuCommand.Image = Lantevex.QuataTor.UI.Resources.Resources.GetIconAddSmall(iconsScale);
        if (icon != null)
        {
            icon.Dispose();
        }

        // Same swap-then-dispose step for the Remove icon. On the first call from the constructor
        // the old image is null and nothing is disposed.
        icon = removeShapeMenuCommand.Image;
        this.removeShapeMenuCommand.Image = Lantevex.QuataTor.UI.Resources.Resources.GetIconRemoveSmall(iconsScale);
        if (icon != null)
        {
            icon.Dispose();
        }
    }

    #endregion
}
