using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.UI.Resources;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls;

/// <summary>
/// Provides a context menu for a shape library container.
/// </summary>
internal sealed class CategoryContextMenu : IDisposable
{
    private CategoryContainer _categoryContainer;
    private ContextMenuStrip _menuStrip;
    private ToolStripMenuItem _addRootCategoryMenuItem;
    private ToolStripSeparator _menuSeparator;
    private ToolStripMenuItem _pasteCategoryMenuItem;
    private CancelEventHandler _pasteCategoryVisibleRequest;
    private CancelEventHandler _pasteCategoryRequest;
    private EventHandler _addRootCategory;
    private EventHandler _pasteCategory;
    private float _commandImageScale = 1f;

    /// <summary>
    /// Initializes a new instance of the <see cref="CategoryContextMenu"/> class.
    /// </summary>
    /// <param name="categoryContainer">A container instance that owns this menu.</param>
    /// <exception cref="ArgumentNullException">
    /// <i>categoryContainer</i> is <b>null</b>.
    /// </exception>
    public CategoryContextMenu(CategoryContainer categoryContainer)
    {
        if (categoryContainer == null)
        {
            throw new ArgumentNullException("categoryContainer");
        }

        _categoryContainer = categoryContainer;

        _menuStrip = new ContextMenuStrip();
        _menuStrip.SuspendLayout();

        _addRootCategoryMenuItem = new ToolStripMenuItem(Strings.AddRootCategoryMenu);
        _addRootCategoryMenuItem.ToolTipText = Strings.AddRootCategoryMenuTooltip;

        _menuSeparator = new ToolStripSeparator();

        _pasteCategoryMenuItem = new ToolStripMenuItem(Strings.PasteCategoryMenu);
        _pasteCategoryMenuItem.Enabled = false;
        _pasteCategoryMenuItem.Visible = false;
        _pasteCategoryMenuItem.ToolTipText = Strings.PasteCategoryMenuTooltip;

        UpdateCommandImages();

        _menuStrip.Items.AddRange(new ToolStripItem[] { _addRootCategoryMenuItem, _menuSeparator,
            _pasteCategoryMenuItem });
        _menuStrip.ItemClicked += OnMenuItemClicked;
        _menuStrip.ResumeLayout();
    }

    /// <summary>
    /// Adds a handler for the <b>PasteCategoryVisibleQuerying</b> event.
    /// </summary>
    /// <param name="handler">A <see cref="CancelEventHandler"/> delegate.</param>
    public void SubscribePasteCategoryVisibleQuerying(CancelEventHandler handler)
    {
        _pasteCategoryVisibleRequest = (CancelEventHandler)Delegate.Combine(_pasteCategoryVisibleRequest, handler);
    }

    /// <summary>
    /// Removes a handler for the <b>PasteCategoryVisibleQuerying</b> event.
    /// </summary>
    /// <param name="handler">A <see cref="CancelEventHandler"/> delegate.</param>
    public void UnsubscribePasteCategoryVisibleQuerying(CancelEventHandler handler)
    {
        _pasteCategoryVisibleRequest = (CancelEventHandler)Delegate.Remove(_pasteCategoryVisibleRequest, handler);
    }

    /// <summary>
    /// Adds a handler for the <b>PasteCategoryQuerying</b> event.
    /// </summary>
    /// <param name="handler">A <see cref="CancelEventHandler"/> delegate.</param>
    public void SubscribePasteCategoryQuerying(CancelEventHandler handler)
    {
        _pasteCategoryRequest = (CancelEventHandler)Delegate.Combine(_pasteCategoryRequest, handler);
    }

    /// <summary>
    /// Removes a handler for the <b>PasteCategoryQuerying</b> event.
    /// </summary>
    /// <param name="handler">A <see cref="CancelEventHandler"/> delegate.</param>
    public void UnsubscribePasteCategoryQuerying(CancelEventHandler handler)
    {
        _pasteCategoryRequest = (CancelEventHandler)Delegate.Remove(_pasteCategoryRequest, handler);
    }

    /// <summary>
    /// Adds a handler for the <b>AddRootCategoryRequested</b> event.
    /// </summary>
    /// <param name="handler">A <see cref="EventHandler"/> delegate.</param>
    public void SubscribeAddRootCategoryRequested(EventHandler handler)
    {
        _addRootCategory = (EventHandler)Delegate.Combine(_addRootCategory, handler);
    }

    /// <summary>
    /// Removes a handler for the <b>AddRootCategoryRequested</b> event.
    /// </summary>
    /// <param name="handler">A <see cref="EventHandler"/> delegate.</param>
    public void UnsubscribeAddRootCategoryRequested(EventHandler handler)
    {
        _addRootCategory = (EventHandler)Delegate.Remove(_addRootCategory, handler);
    }

    /// <summary>
    /// Adds a handler for the <b>PasteCategoryRequested</b> event.
    /// </summary>
    /// <param name="handler">A <see cref="EventHandler"/> delegate.</param>
    public void SubscribePasteCategoryRequested(EventHandler handler)
    {
        _pasteCategory = (EventHandler)Delegate.Combine(_pasteCategory, handler);
    }

    /// <summary>
    /// Removes a handler for the <b>PasteCategoryRequested</b> event.
    /// </summary>
    /// <param name="handler">A <see cref="EventHandler"/> delegate.</param>
    public void UnsubscribePasteCategoryRequested(EventHandler handler)
    {
        _pasteCategory = (EventHandler)Delegate.Remove(_pasteCategory, handler);
    }

    #region IDisposable Members

    public void Dispose()
    {
        if (_menuStrip != null)
        {
            _menuStrip.Dispose();
            _menuStrip = null;
        }
    }

    #endregion

    /// <summary>
    /// Displays this context menu at a specified position in a specified container.
    /// </summary>
    /// <param name="position">The position of the menu (in container client coordinates).</param>
    /// <param name="imageScale">The menu image scale.</param>
    public void ShowMenu(Point position, SizeF imageScale)
    {
        IShapeLibrary library = _categoryContainer.GetShapeLibrary();
        _addRootCategoryMenuItem.Enabled = !library.IsReadOnly;

        bool pasteControlsVisible = !library.IsReadOnly && !RaisePasteCategoryVisibleQuerying();
        _menuSeparator.Visible = pasteControlsVisible;
        _pasteCategoryMenuItem.Visible = pasteControlsVisible;
        _pasteCategoryMenuItem.Enabled = pasteControlsVisible && !RaisePasteCategoryQuerying();

        if (imageScale.Width != _commandImageScale)
        {
            _commandImageScale = imageScale.Width;
            UpdateCommandImages();
        }

        _menuStrip.Show(_categoryContainer, position);
    }

    /// <devdoc>
    /// Raises the <b>PasteCategoryVisibleQuerying</b> event.
    /// </devdoc>
    protected bool RaisePasteCategoryVisibleQuerying()
    {
        bool retValue = false;

        if (_pasteCategoryVisibleRequest != null)
        {
            CancelEventArgs ce = new CancelEventArgs(retValue);
            _pasteCategoryVisibleRequest(this, ce);
            retValue = ce.Cancel;
        }

        return retValue;
    }

    /// <devdoc>
    /// Raises the <b>PasteCategoryQuerying</b> event.
    /// </devdoc>
    protected bool RaisePasteCategoryQuerying()
    {
        bool retValue = false;

        if (_pasteCategoryRequest != null)
        {
            CancelEventArgs ce = new CancelEventArgs(retValue);
            _pasteCategoryRequest(this, ce);
            retValue = ce.Cancel;
        }

        return retValue;
    }

    /// <devdoc>
    /// Raises the <b>AddRootCategoryRequested</b> event.
    /// </devdoc>
    protected void RaiseAddRootCategoryRequested()
    {
        if (_addRootCategory != null)
        {
            _addRootCategory(this, EventArgs.Empty);
        }
    }

    /// <devdoc>
    /// Raises the <b>PasteCategoryRequested</b> event.
    /// </devdoc>
    protected void RaisePasteCategoryRequested()
    {
        if (_pasteCategory != null)
        {
            _pasteCategory(this, EventArgs.Empty);
        }
    }

    #region Private implementation

    private void OnMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        _menuStrip.Close();

        if (e.ClickedItem == _addRootCategoryMenuItem)
        {
            RaiseAddRootCategoryRequested();
        }
        else if (e.ClickedItem == _pasteCategoryMenuItem)
        {
            RaisePasteCategoryRequested();
        }
    }

    private void UpdateCommandImages()
    {
        Image oldImage = _addRootCategoryMenuItem.Image;
        _addRootCategoryMenuItem.Image = Resources.GetIconAddSmall(_commandImageScale);

        if (oldImage != null)
        {
            oldImage.Dispose();
        }
    }

    #endregion
}
