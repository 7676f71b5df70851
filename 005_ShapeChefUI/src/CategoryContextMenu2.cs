/*
 * Builds a right-click menu for one category node of a shape library tree and turns each clicked
 * entry into a request event for whatever code has subscribed. ShowMenu first records the node. It
 * then asks the Checking subscribers whether each command should be hidden or disabled and
 * combines their answers with the read-only flags of the category and its library. Finally it
 * rescales the icons if needed and shows the strip at the given point. A click closes the menu and
 * raises the matching Requested event with the recorded node, and closing the menu clears that
 * record again. The events are private, so outside code attaches and detaches handlers only
 * through the paired Subscribe and Unsubscribe methods.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Online;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls;
using Timer=System.Windows.Forms.Timer;

/// <summary>
/// Context menu for the categories of a shape library.
/// </summary>
internal sealed class CategoryContextMenu2 : IDisposable
{
    #region Fields (NOT BIND)

    /// <summary>
    /// Every item is created once in the constructor and kept in a field. This lets ShowMenu toggle
    /// its Enabled and Visible state on each showing, and lets OnMenuItemClicked identify the
    /// clicked entry by comparing e.ClickedItem against these references.
    /// </summary>
    private ToolStripMenuItem MATItemAdd;
    private ToolStripMenuItem MATItemAddMultiple;
    private ToolStripSeparator MATSeparator1A;
    private ToolStripMenuItem MATItemAddCategory;
    private ToolStripMenuItem MATItemAddSubCategory;
    private ToolStripSeparator MATSeparator1B;
    private ToolStripMenuItem MATItemCut;
    private ToolStripMenuItem MATItemCopy;
    private ToolStripMenuItem MATItemPaste;
    private ToolStripMenuItem MATItemPasteAsRoot;
    private ToolStripMenuItem MATItemPasteShape;
    private ToolStripSeparator MATSeparator1C;
    private ToolStripMenuItem MATItemRename;
    private ToolStripMenuItem MATItemRemove;
    private ToolStripSeparator MATSeparator2;
    /// <summary>
    /// Parent of the expand/collapse submenu. Clicks on its children are reported through its own
    /// DropDownItemClicked event, not through the root strip's ItemClicked.
    /// </summary>
    private ToolStripMenuItem MATItemExpandCollapse;
    private ToolStripMenuItem MATItemExpand;
    private ToolStripMenuItem MATItemCollapse;
    private ToolStripSeparator MATItemExpandCollapseSeparator;
    private ToolStripMenuItem MATItemExpandSubCategories;
    private ToolStripMenuItem MATItemCollapseSubCategories;
    /// <summary>
    /// Despite its name this is a separator. ShowMenu hides it together with MATItemExport for
    /// online libraries.
    /// </summary>
    private ToolStripSeparator MATItemMore;
    private ToolStripMenuItem MATItemExport;
    private ToolStripSeparator MATSeparator3;
    private ToolStripMenuItem MATItemSettings;

    /// <summary>
    /// Node the menu is currently open for. ShowMenu sets it and OnMenuClosed resets it to null, so
    /// it is non-null only between a ShowMenu call and the next close of the strip.
    /// </summary>
    private CategoryControl m_associatedCategoryControl;
    /// <summary>
    /// Created by the field initializer, before the constructor body runs. Dispose sets it to null,
    /// after which ShowMenu can no longer be used because it calls Show on this strip.
    /// </summary>
    private ContextMenuStrip m_rootMenu = new ContextMenuStrip();

    #endregion Fields (NOT BIND)

    #region Methods

    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    public CategoryContextMenu2()
    {
        // Layout is suspended while the items are created and added, and resumed at the end of the
        // constructor, so the strip lays out once rather than after every insertion.
        m_rootMenu.SuspendLayout();
        // Most command items start disabled. The Enabled and Visible values set here only hold
        // until the first ShowMenu call, which recomputes them for every command item except the
        // expand/collapse entries and Settings.
        MATItemAdd = new ToolStripMenuItem {
                                          Text = Strings.AddShapeMenu,
                                          ToolTipText = Strings.AddShapeMenuTooltip,
                                          Enabled = false,
                                      };
        // ShowMenu sets both Visible and Enabled for this item, so it disappears rather than
        // greying out when refused.
        MATItemAddMultiple = new ToolStripMenuItem
                              {
                                  Text = Strings.AddShapesMenu,
                                  ToolTipText = Strings.AddShapesMenuTooltip,
                                  Enabled = false,
                              };
        MATSeparator1A = new ToolStripSeparator();
        MATItemAddCategory = new ToolStripMenuItem
                              {
                                  Text = Strings.AddRootCategoryMenu,
                                  ToolTipText = Strings.AddRootCategoryMenuTooltip,
                              };
        MATItemAddSubCategory = new ToolStripMenuItem
                                 {
                                     Text = Strings.AddSubCategoryMenu,
                                     ToolTipText = Strings.AddSubCategoryMenuTooltip,
                                     Enabled = false,
                                 };
        MATSeparator1B = new ToolStripSeparator();
        // Cut and Copy start disabled; ShowMenu enables them per node from the read-only flag and
        // the Checking subscribers.
        MATItemCut = new ToolStripMenuItem
                      {
                          Text = Strings.CutCategoryMenu,
                          ToolTipText = Strings.CutCategoryMenuTooltip,
                          Enabled = false,
                      };
        MATItemCopy = new ToolStripMenuItem
                       {
                           Text = Strings.CopyCategoryMenu,
                           ToolTipText = Strings.CopyCategoryMenuTooltip,
                           Enabled = false,
                       };
        // The three paste items start hidden as well as disabled. ShowMenu decides their
        // visibility from the category's read-only flag and the matching VisibilityChecking
        // subscribers.
        MATItemPaste = new ToolStripMenuItem
                        {
                            Text = Strings.PasteCategoryMenu,
                            ToolTipText = Strings.PasteCategoryMenuTooltip,
                            Enabled = false,
                            Visible = false
                        };
        MATItemPasteAsRoot = new ToolStripMenuItem
                              {
                                  Text = Strings.PasteRootCategoryMenu,
                                  ToolTipText = Strings.PasteRootCategoryMenuTooltip,
                                  Enabled = false,
                                  Visible = false
                              };
        MATItemPasteShape = new ToolStripMenuItem
                             {
                                 Text = Strings.PasteShapeMenu,
                                 ToolTipText = Strings.PasteShapeMenuTooltip,
                                 Enabled = false,
                                 Visible = false
                             };
        MATSeparator1C = new ToolStripSeparator();
        // Rename and Remove are enabled by ShowMenu only for categories that are not read-only; no
        // subscriber is asked.
        MATItemRename = new ToolStripMenuItem
                         {
                             Text = Strings.RenameCategoryMenu,
                             ToolTipText = Strings.RenameCategoryMenuTooltip,
                             Enabled = false,
                         };
        MATItemRemove = new ToolStripMenuItem
                         {
                             Text = Strings.RemoveCategoryMenu,
                             ToolTipText = Strings.RemoveCategoryMenuTooltip,
                             Enabled = false,
                         };
        MATSeparator2 = new ToolStripSeparator();
        // Container item with no tooltip that only opens the submenu built below.
        MATItemExpandCollapse = new ToolStripMenuItem
                                 {
                                     Text = Strings.ExpandCollapseMenu,
                                 };
        MATItemExpand = new ToolStripMenuItem
                         {
                             Text = Strings.ExpandAllMenu,
                             ToolTipText = Strings.ExpandAllMenuTooltip,
                         };
        MATItemCollapse = new ToolStripMenuItem
                           {
                               Text = Strings.CollapseAllMenu,
                               ToolTipText = Strings.CollapseAllMenuTooltip,
                           };
        MATItemExpandCollapseSeparator = new ToolStripSeparator();
        MATItemExpandSubCategories = new ToolStripMenuItem
                                      {
                                          Text = Strings.ExpandAllBelowMenu,
                                          ToolTipText = Strings.ExpandAllBelowMenuTooltip,
                                      };
        MATItemCollapseSubCategories = new ToolStripMenuItem
                                        {
                                            Text = Strings.CollapseAllBelowMenu,
                                            ToolTipText = Strings.CollapseAllBelowMenuTooltip,
                                        };

        // The submenu holds two pairs split by a separator: expand and collapse for the whole
        // tree, then the same for everything below the clicked category.
        MATItemExpandCollapse.DropDownItems.AddRange(new ToolStripItem[] {
                                                                       MATItemExpand,
                                                                       MATItemCollapse,
                                                                       MATItemExpandCollapseSeparator,
                                                                       MATItemExpandSubCategories,
                                                                       MATItemCollapseSubCategories
                                                                   });
        // The root strip's ItemClicked does not report clicks inside this submenu, so the same
        // dispatcher is hooked here too. It compares e.ClickedItem against each field, so one
        // handler serves both sources.
        MATItemExpandCollapse.DropDownItemClicked += OnMenuItemClicked;

        MATItemMore = new ToolStripSeparator();
        // The trailing dots are appended in code to the localized text rather than coming from the
        // resource string.
        MATItemExport = new ToolStripMenuItem
                         {
                             Text = Strings.ExportCategoryMenu + "...",
                             Enabled = true,
                             ToolTipText = Strings.ExportCategoryMenuTooltip,
                         };
        MATSeparator3 = new ToolStripSeparator();
        // Settings has no Enabled or Visible rule in ShowMenu, so it stays enabled for every
        // category, including read-only ones.
        MATItemSettings = new ToolStripMenuItem
                           {
                               Text = Strings.CategorySettingsMenu + "...",
                               ToolTipText = Strings.CategorySettingsMenuTooltip,
                           };
        // Runs before the items are added to the strip and uses m_imageScale at its initial 1.0,
        // since field initializers run before this body. Neither item has an image yet, so nothing
        // is disposed on this first call.
        Refresh_ADDIcons();
        // The order of this array is the on-screen order, with separators between the add,
        // category, clipboard, edit, view and export/settings groups.
        m_rootMenu.Items.AddRange(new ToolStripItem[] {
                                            MATItemAdd,
                                            MATItemAddMultiple,
                                            MATSeparator1A,
                                        
                                            MATItemAddCategory,
                                            MATItemAddSubCategory,
                                            MATSeparator1B,
                            
                                            MATItemCut,
                                            MATItemCopy,
                                            MATItemPaste,
                                            MATItemPasteAsRoot,
                                            MATItemPasteShape,
                                            MATSeparator1C,
                  
                                            MATItemRename,
                                            MATItemRemove,
                                            MATSeparator2,
            
                                            MATItemExpandCollapse,
                                            MATItemMore,
                                            MATItemExport,                        
                                            MATSeparator3,
                                            MATItemSettings
                                });

        // Closed clears the associated node, which is why OnMenuItemClicked reads the node before
        // it closes the strip.
        m_rootMenu.ItemClicked += OnMenuItemClicked;
        m_rootMenu.Closed += OnMenuClosed;
        m_rootMenu.ResumeLayout();
    }

    /// <summary>
    /// Checking events let subscribers veto a command. Each is raised with Cancel false, and a
    /// handler that sets Cancel to true hides or disables the matching item in ShowMenu. The
    /// VisibilityChecking events decide whether a paste item appears at all; the others decide only
    /// whether an item is enabled.
    /// </summary>
    private event CancelEventHandler AddShapeChecking;
    private event CancelEventHandler AddShapesChecking;
    private event CancelEventHandler CutCategoryChecking;
    private event CancelEventHandler CopyCategoryChecking;
    private event CancelEventHandler PasteCategoryVisibilityChecking;
    private event CancelEventHandler PasteRootCategoryVisibilityChecking;
    private event CancelEventHandler PasteCategoryChecking;
    private event CancelEventHandler PasteRootCategoryChecking;
    private event CancelEventHandler PasteShapeVisibilityChecking;
    private event CancelEventHandler PasteShapeChecking;

    /// <summary>
    /// Requested events are raised from OnMenuItemClicked after the strip closes. Those typed with
    /// CategoryEventArgs carry the node the menu was opened for.
    /// </summary>
    private event EventHandler<CategoryEventArgs> AddShapeRequested;
    private event EventHandler<CategoryEventArgs> AddShapesRequested;
    private event EventHandler<CategoryEventArgs> AddRootCategoryRequested;
    private event EventHandler<CategoryEventArgs> AddSubCategoryRequested;
    private event EventHandler<CategoryEventArgs> CutCategoryRequested;
    private event EventHandler<CategoryEventArgs> CopyCategoryRequested;
    private event EventHandler<CategoryEventArgs> PasteCategoryRequested;
    /// <summary>
    /// Typed as a plain EventHandler and raised with EventArgs.Empty, so no category travels with
    /// it, as with ExpandAllRequested and CollapseAllRequested.
    /// </summary>
    private event EventHandler PasteRootCategoryRequested;
    private event EventHandler<CategoryEventArgs> PasteShapeRequested;
    private event EventHandler<CategoryEventArgs> RenameCategoryRequested;
    private event EventHandler<CategoryEventArgs> RemoveCategoryRequested;
    private event EventHandler ExpandAllRequested;
    private event EventHandler CollapseAllRequested;
    private event EventHandler<CategoryEventArgs> ExpandAllBelowRequested;
    private event EventHandler<CategoryEventArgs> CollapseAllBelowRequested;
    private event EventHandler<CategoryEventArgs> ExportCategoryRequested;
    private event EventHandler<CategoryEventArgs> CategorySettingsRequested;

    #region Subscriptions

    /// <summary>
    /// Because the events are private, these paired methods are the only way to attach or detach
    /// handlers from outside. Removal uses delegate equality, so a new delegate for the same method
    /// on the same object detaches the earlier one, and removing a handler that was never added
    /// does nothing.
    /// </summary>
    public void SubscribeAddShapeChecking(CancelEventHandler handler)
    {
        AddShapeChecking += handler;
    }

    public void UnsubscribeAddShapeChecking(CancelEventHandler handler)
    {
        AddShapeChecking -= handler;
    }

    public void SubscribeAddShapesChecking(CancelEventHandler handler)
    {
        AddShapesChecking += handler;
    }

    public void UnsubscribeAddShapesChecking(CancelEventHandler handler)
    {
        AddShapesChecking -= handler;
    }

    public void SubscribeCutCategoryChecking(CancelEventHandler handler)
    {
        CutCategoryChecking += handler;
    }

    public void UnsubscribeCutCategoryChecking(CancelEventHandler handler)
    {
        CutCategoryChecking -= handler;
    }

    public void SubscribeCopyCategoryChecking(CancelEventHandler handler)
    {
        CopyCategoryChecking += handler;
    }

    public void UnsubscribeCopyCategoryChecking(CancelEventHandler handler)
    {
        CopyCategoryChecking -= handler;
    }

    /// <summary>
    /// A handler here decides whether the Paste item is shown at all. The PasteCategoryChecking
    /// handlers below only decide whether an already visible item is enabled.
    /// </summary>
    public void SubscribePasteCategoryVisibilityChecking(CancelEventHandler handler)
    {
        PasteCategoryVisibilityChecking += handler;
    }

    public void UnsubscribePasteCategoryVisibilityChecking(CancelEventHandler handler)
    {
        PasteCategoryVisibilityChecking -= handler;
    }

    public void SubscribePasteRootCategoryVisibilityChecking(CancelEventHandler handler)
    {
        PasteRootCategoryVisibilityChecking += handler;
    }

    public void UnsubscribePasteRootCategoryVisibilityChecking(CancelEventHandler handler)
    {
        PasteRootCategoryVisibilityChecking -= handler;
    }

    public void SubscribePasteCategoryChecking(CancelEventHandler handler)
    {
        PasteCategoryChecking += handler;
    }

    public void UnsubscribePasteCategoryChecking(CancelEventHandler handler)
    {
        PasteCategoryChecking -= handler;
    }

    public void SubscribePasteRootCategoryChecking(CancelEventHandler handler)
    {
        PasteRootCategoryChecking += handler;
    }

    public void UnsubscribePasteRootCategoryChecking(CancelEventHandler handler)
    {
        PasteRootCategoryChecking -= handler;
    }

    public void SubscribePasteShapeVisibilityChecking(CancelEventHandler handler)
    {
        PasteShapeVisibilityChecking += handler;
    }

    public void UnsubscribePasteShapeVisibilityChecking(CancelEventHandler handler)
    {
        PasteShapeVisibilityChecking -= handler;
    }

    public void SubscribePasteShapeChecking(CancelEventHandler handler)
    {
        PasteShapeChecking += handler;
    }

    public void UnsubscribePasteShapeChecking(CancelEventHandler handler)
    {
        PasteShapeChecking -= handler;
    }

    public void SubscribeAddShapeRequested(EventHandler<CategoryEventArgs> handler)
    {
        AddShapeRequested += handler;
    }

    public void UnsubscribeAddShapeRequested(EventHandler<CategoryEventArgs> handler)
    {
        AddShapeRequested -= handler;
    }

    public void SubscribeAddShapesRequested(EventHandler<CategoryEventArgs> handler)
    {
        AddShapesRequested += handler;
    }

    public void UnsubscribeAddShapesRequested(EventHandler<CategoryEventArgs> handler)
    {
        AddShapesRequested -= handler;
    }

    public void SubscribeAddRootCategoryRequested(EventHandler<CategoryEventArgs> handler)
    {
        AddRootCategoryRequested += handler;
    }

    public void UnsubscribeAddRootCategoryRequested(EventHandler<CategoryEventArgs> handler)
    {
        AddRootCategoryRequested -= handler;
    }

    public void SubscribeAddSubCategoryRequested(EventHandler<CategoryEventArgs> handler)
    {
        AddSubCategoryRequested += handler;
    }

    public void UnsubscribeAddSubCategoryRequested(EventHandler<CategoryEventArgs> handler)
    {
        AddSubCategoryRequested -= handler;
    }

    public void SubscribeCutCategoryRequested(EventHandler<CategoryEventArgs> handler)
    {
        CutCategoryRequested += handler;
    }

    public void UnsubscribeCutCategoryRequested(EventHandler<CategoryEventArgs> handler)
    {
        CutCategoryRequested -= handler;
    }

    public void SubscribeCopyCategoryRequested(EventHandler<CategoryEventArgs> handler)
    {
        CopyCategoryRequested += handler;
    }

    public void UnsubscribeCopyCategoryRequested(EventHandler<CategoryEventArgs> handler)
    {
        CopyCategoryRequested -= handler;
    }

    public void SubscribePasteCategoryRequested(EventHandler<CategoryEventArgs> handler)
    {
        PasteCategoryRequested += handler;
    }

    public void UnsubscribePasteCategoryRequested(EventHandler<CategoryEventArgs> handler)
    {
        PasteCategoryRequested -= handler;
    }

    /// <summary>
    /// Takes a plain EventHandler to match the event, since no category is passed with this
    /// request.
    /// </summary>
    public void SubscribePasteRootCategoryRequested(EventHandler handler)
    {
        PasteRootCategoryRequested += handler;
    }

    public void UnsubscribePasteRootCategoryRequested(EventHandler handler)
    {
        PasteRootCategoryRequested -= handler;
    }

    public void SubscribePasteShapeRequested(EventHandler<CategoryEventArgs> handler)
    {
        PasteShapeRequested += handler;
    }

    public void UnsubscribePasteShapeRequested(EventHandler<CategoryEventArgs> handler)
    {
        PasteShapeRequested -= handler;
    }

    public void SubscribeRenameCategoryRequested(EventHandler<CategoryEventArgs> handler)
    {
        RenameCategoryRequested += handler;
    }

    public void UnsubscribeRenameCategoryRequested(EventHandler<CategoryEventArgs> handler)
    {
        RenameCategoryRequested -= handler;
    }

    public void SubscribeRemoveCategoryRequested(EventHandler<CategoryEventArgs> handler)
    {
        RemoveCategoryRequested += handler;
    }

    public void UnsubscribeRemoveCategoryRequested(EventHandler<CategoryEventArgs> handler)
    {
        RemoveCategoryRequested -= handler;
    }

    /// <summary>
    /// Whole-tree expand takes a plain EventHandler because OnMenuItemClicked raises it without a
    /// category.
    /// </summary>
    public void SubscribeExpandAllRequested(EventHandler handler)
    {
        ExpandAllRequested += handler;
    }

    public void UnsubscribeExpandAllRequested(EventHandler handler)
    {
        ExpandAllRequested -= handler;
    }

    public void SubscribeCollapseAllRequested(EventHandler handler)
    {
        CollapseAllRequested += handler;
    }

    public void UnsubscribeCollapseAllRequested(EventHandler handler)
    {
        CollapseAllRequested -= handler;
    }

    public void SubscribeExpandAllBelowRequested(EventHandler<CategoryEventArgs> handler)
    {
        ExpandAllBelowRequested += handler;
    }

    public void UnsubscribeExpandAllBelowRequested(EventHandler<CategoryEventArgs> handler)
    {
        ExpandAllBelowRequested -= handler;
    }

    public void SubscribeCollapseAllBelowRequested(EventHandler<CategoryEventArgs> handler)
    {
        CollapseAllBelowRequested += handler;
    }

    public void UnsubscribeCollapseAllBelowRequested(EventHandler<CategoryEventArgs> handler)
    {
        CollapseAllBelowRequested -= handler;
    }

    public void SubscribeExportCategoryRequested(EventHandler<CategoryEventArgs> handler)
    {
        ExportCategoryRequested += handler;
    }

    public void UnsubscribeExportCategoryRequested(EventHandler<CategoryEventArgs> handler)
    {
        ExportCategoryRequested -= handler;
    }

    public void SubscribeCategorySettingsRequested(EventHandler<CategoryEventArgs> handler)
    {
        CategorySettingsRequested += handler;
    }

    public void UnsubscribeCategorySettingsRequested(EventHandler<CategoryEventArgs> handler)
    {
        CategorySettingsRequested -= handler;
    }

    #endregion Subscriptions

    /// <summary>
    /// Gets the category control the menu is shown for.
    /// </summary>
    public CategoryControl GetCategory()
    {
        // Returns null before the first ShowMenu and again after the menu has closed, because
        // OnMenuClosed clears the field.
        return m_associatedCategoryControl;
    }

    /// <summary>
    /// Only ShowMenu and OnMenuClosed write this field.
    /// </summary>
    private void SetAssociatedCategoryControl(CategoryControl categoryControl)
    {
        m_associatedCategoryControl = categoryControl;
    }

    #region BCLs (NOT BIND)

    /// <summary>
    /// Disposes of the resources used by this instance.
    /// </summary>
    public void Dispose()
    {
        // The null check and the reset below make a second Dispose call do nothing.
        if (m_rootMenu != null)
        {
            m_rootMenu.Dispose();
            m_rootMenu = null;
        }
    }

    #endregion BCLs (NOT BIND)    

    #region MMs (NOT BIND)

    #region Local Methods

    /// <summary>
    /// associatedNode, its category and that category's library are all dereferenced, so none may
    /// be null. The strip is shown against the node's host control, and point is in that control's
    /// coordinates, as ContextMenuStrip.Show(Control, Point) expects.
    /// </summary>
    public void ShowMenu(CategoryControl associatedNode, Point point, SizeF scale)
    {
        // Stored before any Checking event is raised, so handlers can read the node through
        // GetCategory while they decide.
        SetAssociatedCategoryControl(associatedNode);

        ICategory category = associatedNode.GetCategory();
        associatedNode.GetHostControl();
        // A read-only category disables Add without asking anyone. Because && short-circuits,
        // AddShapeChecking is raised only for writable categories.
        MATItemAdd.Enabled = !category.IsReadOnly && !OnAddShapeChecking();
        var enableAddMultiple = !category.IsReadOnly && !OnAddShapesChecking();
        MATItemAddMultiple.Visible = enableAddMultiple;
        MATItemAddMultiple.Enabled = enableAddMultiple;
        MATItemCut.Enabled = !category.IsReadOnly && !OnCutCategoryChecking();
        // Copy ignores the read-only flag, so a read-only category can still be copied unless a
        // subscriber cancels.
        MATItemCopy.Enabled = !OnCopyCategoryChecking();
        // Two-stage rule: visibility needs a writable category and no cancel from
        // PasteCategoryVisibilityChecking, and enabled additionally needs no cancel from
        // PasteCategoryChecking. Example: a writable category, no visibility cancel and a
        // cancelled paste check give a visible but greyed item. A read-only category gives a
        // hidden, disabled item and raises neither event.
        var pas1 = !category.IsReadOnly && !OnPasteCategoryVisibilityChecking();
        MATItemPaste.Visible = pas1;
        MATItemPaste.Enabled = pas1 && !OnPasteCategoryChecking();
        // Same two-stage visibility-then-enabled rule for pasting as a root category.
        var pas2 = !category.IsReadOnly && !OnPasteRootCategoryVisibilityChecking();
        MATItemPasteAsRoot.Visible = pas2;
        MATItemPasteAsRoot.Enabled = pas2 && !OnPasteRootCategoryChecking(); 
        // Same two-stage rule for pasting a shape into this category.
        var pas3 = !category.IsReadOnly && !OnPasteShapeVisibilityChecking();
        MATItemPasteShape.Visible = pas3;
        MATItemPasteShape.Enabled = pas3 && !OnPasteShapeChecking();
        // Adding a root category follows the library's read-only flag, not the clicked category's.
        MATItemAddCategory.Enabled = !category.ShapeLibrary.IsReadOnly;
        // Strict less-than: a category at depth 13 still offers Add Sub-Category, while one at
        // depth 14 or deeper does not. The category is fetched again here, but it is the same node
        // as above.
        MATItemAddSubCategory.Enabled = !category.IsReadOnly && associatedNode.GetCategory().Depth < 14;
        MATItemRename.Enabled = !category.IsReadOnly;
        MATItemRemove.Enabled = !category.IsReadOnly;
        // For libraries implementing IOnlineShapeLibrary, the export item and the separator above
        // it are both hidden; otherwise both are shown again, since the flags are reset on every
        // call.
        MATItemMore.Visible = !(category.ShapeLibrary is IOnlineShapeLibrary);
        MATItemExport.Visible = !(category.ShapeLibrary is IOnlineShapeLibrary);
        // Icons are rebuilt only when the horizontal scale differs from the last one used; Height
        // is ignored. Example: a first show at 1.5 after the initial 1.0 rebuilds both icons, and
        // a second show at 1.5 reuses them.
        if (scale.Width != m_imageScale)
        {
            m_imageScale = scale.Width;
            Refresh_ADDIcons();
        }
        // Shown last, once every item's state and icon for this node is final.
        m_rootMenu.Show(associatedNode.GetHostControl(), point);
    }

    #endregion Local Methods

    #region Protected Methods

    /// <summary>
    /// Raises the event.
    /// </summary>
    /// <returns>Returns the <see cref="P:System.ComponentModel.CancelEventArgs.Cancel"/> property of the event argument.</returns>
    protected bool OnAddShapeChecking()
    {
        // Returns false when nobody has subscribed, so every command defaults to allowed. All
        // handlers share one CancelEventArgs, so a later handler sees, and can overwrite, an
        // earlier handler's Cancel; the value returned is whatever the last handler left.
        bool cancel = false;
        if (AddShapeChecking != null)
        {
            // Starts the handlers with Cancel false, since cancel has not been changed yet.
            var e = new CancelEventArgs(cancel);
            AddShapeChecking(this, e);
            cancel = e.Cancel;
        }
        return cancel;
    }

    /// <summary>
    /// Raises the event.
    /// </summary>
    protected bool OnAddShapesChecking()
    {
        // Same pattern as OnAddShapeChecking: false with no subscribers, otherwise the final
        // shared Cancel value.
        bool cancel = false;
        if (AddShapesChecking != null)
        {
            var e = new CancelEventArgs(cancel);
            AddShapesChecking(this, e);
            cancel = e.Cancel;
        }
        return cancel;
    }

    /// <summary>
    /// Raises the event.
    /// </summary>
    protected bool OnPasteCategoryVisibilityChecking()
    {
        // Same pattern; ShowMenu uses the result for the Paste item's visibility, not its enabled
        // state.
        bool cancel = false;
        if (PasteCategoryVisibilityChecking != null)
        {
            var e = new CancelEventArgs(cancel);
            PasteCategoryVisibilityChecking(this, e);
            cancel = e.Cancel;
        }
        return cancel;
    }

    /// <summary>
    /// Raises the event.
    /// </summary>
    protected bool OnPasteRootCategoryVisibilityChecking()
    {
        bool cancel = false;
        if (PasteRootCategoryVisibilityChecking != null)
        {
            var e = new CancelEventArgs(cancel);
            PasteRootCategoryVisibilityChecking(this, e);
            cancel = e.Cancel;
        }
        return cancel;
    }

    /// <summary>
    /// Raises the event.
    /// </summary>
    protected bool OnPasteCategoryChecking()
    {
        // Same pattern; ShowMenu raises this only when the Paste item is already visible.
        bool cancel = false;
        if (PasteCategoryChecking != null)
        {
            var e = new CancelEventArgs(cancel);
            PasteCategoryChecking(this, e);
            cancel = e.Cancel;
        }
        return cancel;
    }

    /// <summary>
    /// Raises the event.
    /// </summary>
    protected bool OnPasteRootCategoryChecking()
    {
        bool cancel = false;
        if (PasteRootCategoryChecking != null)
        {
            var e = new CancelEventArgs(cancel);
            PasteRootCategoryChecking(this, e);
            cancel = e.Cancel;
        }
        return cancel;
    }

    /// <summary>
    /// Raises the event.
    /// </summary>
    protected bool OnCutCategoryChecking()
    {
        // Same pattern; ShowMenu raises it only for writable categories.
        bool cancel = false;
        if (CutCategoryChecking != null)
        {
            var e = new CancelEventArgs(cancel);
            CutCategoryChecking(this, e);
            cancel = e.Cancel;
        }
        return cancel;
    }

    /// <summary>
    /// Raises the event.
    /// </summary>
    protected bool OnCopyCategoryChecking()
    {
        // Same pattern; this is the only check that decides Copy, since Copy ignores the read-only
        // flag.
        bool cancel = false;
        if (CopyCategoryChecking != null)
        {
            var e = new CancelEventArgs(cancel);
            CopyCategoryChecking(this, e);
            cancel = e.Cancel;
        }
        return cancel;
    }

    /// <summary>
    /// Raises the event.
    /// </summary>
    protected bool OnPasteShapeVisibilityChecking()
    {
        bool cancel = false;
        if (PasteShapeVisibilityChecking != null)
        {
            var e = new CancelEventArgs(cancel);
            PasteShapeVisibilityChecking(this, e);
            cancel = e.Cancel;
        }
        return cancel;
    }

    /// <summary>
    /// Raises the event.
    /// </summary>
    protected bool OnPasteShapeChecking()
    {
        bool cancel = false;
        if (PasteShapeChecking != null)
        {
            var e = new CancelEventArgs(cancel);
            PasteShapeChecking(this, e);
            cancel = e.Cancel;
        }
        return cancel;
    }

    /// <summary>
    /// Raises the <see cref="E:AddShapeRequested"/> event.
    /// </summary>
    /// <param name="sender">The category control the event is raised for.</param>
    protected void OnAddShapeRequested(CategoryControl sender)
    {
        // The null check skips raising when no handler is attached. The args wrap the node passed
        // in by OnMenuItemClicked.
        if (AddShapeRequested != null)
        {
            AddShapeRequested(this, new CategoryEventArgs(sender));
        }
    }

    /// <summary>
    /// Raises the <see cref="E:AddShapesRequested"/> event.
    /// </summary>
    /// <param name="sender">The category control the event is raised for.</param>
    protected void OnAddShapesRequested(CategoryControl sender)
    {
        if (AddShapesRequested != null)
        {
            AddShapesRequested(this, new CategoryEventArgs(sender));
        }
    }

    /// <summary>
    /// Receives the clicked node even though the command targets the library's root level, and
    /// forwards it in the args like the others.
    /// </summary>
    protected void OnAddRootCategoryRequested(CategoryControl sender)
    {
        if (AddRootCategoryRequested != null)
            AddRootCategoryRequested(this, new CategoryEventArgs(sender));
    }

    /// <summary>
    /// Raises the <see cref="E:AddSubCategoryRequested"/> event.
    /// </summary>
    /// <param name="sender">The category control the event is raised for.</param>
    protected void OnAddSubCategoryRequested(CategoryControl sender)
    {
        if (AddSubCategoryRequested != null)
        {
            AddSubCategoryRequested(this, new CategoryEventArgs(sender));
        }
    }

    /// <summary>
    /// Raises the <see cref="E:CutCategoryRequested"/> event.
    /// </summary>
    /// <param name="sender">The category control the event is raised for.</param>
    protected void OnCutCategoryRequested(CategoryControl sender)
    {
        if (CutCategoryRequested != null)
        {
            CutCategoryRequested(this, new CategoryEventArgs(sender));
        }
    }

    /// <summary>
    /// Raises the <see cref="E:CopyCategoryRequested"/> event.
    /// </summary>
    /// <param name="sender">The category control the event is raised for.</param>
    protected void OnCopyCategoryRequested(CategoryControl sender)
    {
        if (CopyCategoryRequested != null)
        {
            CopyCategoryRequested(this, new CategoryEventArgs(sender));
        }
    }

    /// <summary>
    /// Raises the <see cref="E:PasteCategoryRequested"/> event.
    /// </summary>
    /// <param name="sender">The category control the event is raised for.</param>
    protected void OnPasteCategoryRequested(CategoryControl sender)
    {
        if (PasteCategoryRequested != null)
        {
            PasteCategoryRequested(this, new CategoryEventArgs(sender));
        }
    }

    /// <summary>
    /// Raises the <see cref="E:PasteRootCategoryRequested"/> event.
    /// </summary>
    protected void OnPasteRootCategoryRequested()
    {
        // Raised with EventArgs.Empty because this request carries no target category.
        if (PasteRootCategoryRequested != null)
        {
            PasteRootCategoryRequested(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Raises the <see cref="E:PasteShapeRequested"/> event.
    /// </summary>
    /// <param name="sender">The category control the event is raised for.</param>
    protected void OnPasteShapeRequested(CategoryControl sender)
    {
        if (PasteShapeRequested != null)
        {
            PasteShapeRequested(this, new CategoryEventArgs(sender));
        }
    }

    /// <summary>
    /// Raises the <see cref="E:RenameCategoryRequested"/> event.
    /// </summary>
    /// <param name="sender">The category control the event is raised for.</param>
    protected void OnRenameCategoryRequested(CategoryControl sender)
    {
        if (RenameCategoryRequested != null)
        {
            RenameCategoryRequested(this, new CategoryEventArgs(sender));
        }
    }

    /// <summary>
    /// Raises the <see cref="E:RemoveCategoryRequested"/> event.
    /// </summary>
    /// <param name="sender">The category control the event is raised for.</param>
    protected void OnRemoveCategoryRequested(CategoryControl sender)
    {
        if (RemoveCategoryRequested != null)
        {
            RemoveCategoryRequested(this, new CategoryEventArgs(sender));
        }
    }

    /// <summary>
    /// Raises the <see cref="E:ExpandAllRequested"/> event.
    /// </summary>
    protected void OnExpandAllRequested()
    {
        if (ExpandAllRequested != null)
        {
            ExpandAllRequested(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Raises the <see cref="E:CollapseAllRequested"/> event.
    /// </summary>
    protected void OnCollapseAllRequested()
    {
        if (CollapseAllRequested != null)
        {
            CollapseAllRequested(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Raises the <see cref="E:ExpandAllBelowRequested"/> event.
    /// </summary>
    protected void OnExpandAllBelowRequested(CategoryControl sender)
    {
        // Passes the node so subscribers know which subtree to expand.
        if (ExpandAllBelowRequested != null)
        {
            ExpandAllBelowRequested(this, new CategoryEventArgs(sender));
        }
    }

    /// <summary>
    /// Raises the <see cref="E:CollapseAllBelowRequested"/> event.
    /// </summary>
    protected void OnCollapseAllBelowRequested(CategoryControl sender)
    {
        if (CollapseAllBelowRequested != null)
        {
            CollapseAllBelowRequested(this, new CategoryEventArgs(sender));
        }
    }

    /// <summary>
    /// Raises the <see cref="E:ExportCategoryRequested"/> event.
    /// </summary>
    protected void OnExportCategoryRequested(CategoryControl sender)
    {
        if (ExportCategoryRequested != null)
        {
            ExportCategoryRequested(this, new CategoryEventArgs(sender));
        }
    }

    /// <summary>
    /// Same raise-if-subscribed pattern, forwarding the clicked node.
    /// </summary>
    protected void OnCategorySettingsRequested(CategoryControl sender)
    {
        if (CategorySettingsRequested != null)
            CategorySettingsRequested(this, new CategoryEventArgs(sender));
    }

    #endregion Protected Methods

    #region Private Methods (NOT BIND)

    /// <summary>
    /// Shared by the root strip and the expand/collapse submenu. The node is read before Close
    /// because Close raises Closed, whose handler sets the association to null. Reading it
    /// afterwards would pass null into every Requested event.
    /// </summary>
    private void OnMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        var category = GetCategory();
        // The strip is closed before any request is raised, so handlers run with the menu already
        // dismissed.
        m_rootMenu.Close();
        // Items are matched by reference; the first match raises its event and returns. An item
        // with no branch here, such as the expand/collapse parent or a separator, falls through
        // and raises nothing.
        if (e.ClickedItem == MATItemAdd)
        {
            OnAddShapeRequested(category);
            return;
        }
        if (e.ClickedItem == MATItemAddMultiple)
        {
            OnAddShapesRequested(category);
            return;
        }
        if (e.ClickedItem == MATItemAddCategory)
        {
            OnAddRootCategoryRequested(category);
            return;
        }
        if (e.ClickedItem == MATItemAddSubCategory)
        {
            OnAddSubCategoryRequested(category);
            return;
        }
        if (e.ClickedItem == MATItemCut)
        {
            OnCutCategoryRequested(category);
            return;
        }
        if (e.ClickedItem == MATItemCopy)
        {
            OnCopyCategoryRequested(category);
            return;
        }
        if (e.ClickedItem == MATItemPaste)
        {
            OnPasteCategoryRequested(category);
            return;
        }
        // Paste as root is the only entry in the root strip that passes no category.
        if (e.ClickedItem == MATItemPasteAsRoot)
        {
            OnPasteRootCategoryRequested();
            return;
        }
        if (e.ClickedItem == MATItemPasteShape)
        {
            OnPasteShapeRequested(category);
            return;
        }
        if (e.ClickedItem == MATItemRename)
        {
            OnRenameCategoryRequested(category);
            return;
        }
        if (e.ClickedItem == MATItemRemove)
        {
            OnRemoveCategoryRequested(category);
            return;
        }
        // Whole-tree expand and collapse carry no category, while the two below-this variants that
        // follow pass the node.
        if (e.ClickedItem == MATItemExpand)
        {
            OnExpandAllRequested();
            return;
        }
        if (e.ClickedItem == MATItemCollapse)
        {
            OnCollapseAllRequested();
            return;
        }
        if (e.ClickedItem == MATItemExpandSubCategories)
        {
            OnExpandAllBelowRequested(category);
            return;
        }
        if (e.ClickedItem == MATItemCollapseSubCategories)
        {
            OnCollapseAllBelowRequested(category);
            return;
        }
        if (e.ClickedItem == MATItemExport)
        {
            OnExportCategoryRequested(category);
            return;
        }
        if (e.ClickedItem == MATItemSettings)
        {
            OnCategorySettingsRequested(category);
            return;
        }
    }

    /// <summary>
    /// Runs on every close of the strip, whatever closed it, so no node is kept between showings.
    /// </summary>
    void OnMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
    {
        SetAssociatedCategoryControl(null);

    }
    #region code

    /// <summary>
    /// Last horizontal scale the icons were built for. It starts at 1.0, which is the scale used by
    /// the constructor's first Refresh_ADDIcons call.
    /// </summary>
    float m_imageScale = 1.0F;
    /// <summary>
    /// Rebuilds the icons of the Add and Remove items for m_imageScale; no other item gets an
    /// image.
    /// </summary>
    void Refresh_ADDIcons()
    {
        // The previous image is kept and disposed only after the new one is assigned, so the item
        // never holds a disposed image.
        var old = MATItemAdd.Image;
        MATItemAdd.Image = Lantevex.QuataTor.UI.Resources.Resources.GetIconAddSmall(m_imageScale);
        if (old != null) old.Dispose();
        // Same swap-then-dispose step for the Remove item's icon.
        old = MATItemRemove.Image;
        MATItemRemove.Image = Lantevex.QuataTor.UI.Resources.Resources.bti(m_imageScale);
        if (old != null) old.Dispose();
    }
    #endregion
    #endregion Private Methods (NOT BIND)

    #endregion MMs (NOT BIND)

    #endregion Methods
}
