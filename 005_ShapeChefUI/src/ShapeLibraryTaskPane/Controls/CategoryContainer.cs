using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lantevex.QuataTor.Common;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local.Import;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Online;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities.PropertyEvents;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Data.Common.Archive;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.WebApi.Exceptions;
using Lantevex.QuataTor.UI.Common.Utilities;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.Forms;

namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls
{
    /// <summary>
    /// The shape library UI: a container holding a tree of category controls.
    /// </summary>
    internal sealed class CategoryContainer : ElementContainer
    {
        #region Attributes

        /// <summary>
        /// The DPI awareness context used while showing file dialogs.
        /// </summary>
        private const int DpiAwarenessContextPerMonitorAwareV2 = -4;

        /// <summary>
        /// The extensions of the graphic files that can be imported.
        /// </summary>
        private static readonly string[] ImageExtensions = new string[]
        {
            ".png", ".jpg", ".jpeg", ".gif", ".bmp"
        };

        /// <summary>
        /// The parent pane.
        /// </summary>
        private ShapeLibraryPane parentPane;

        /// <summary>
        /// The calculator for the custom drawing.
        /// </summary>
        private IBoundsCalculator boundsCalculator;

        /// <summary>
        /// The shape library being rendered.
        /// </summary>
        private IShapeLibrary shapeLibrary;

        /// <summary>
        /// The hint to be shown when there are no categories.
        /// </summary>
        private LabelItem hintLabel;

        /// <summary>
        /// The text box to be used when renaming elements.
        /// </summary>
        private SearchTextBox renameTextBox;

        /// <summary>
        /// The element being renamed, if any.
        /// </summary>
        private IElement renamedElement;

        /// <summary>
        /// The save file dialog to be used when exporting categories.
        /// </summary>
        private SaveFileDialog saveFileDialog;

        /// <summary>
        /// The open file dialog to be used when importing shapes and categories.
        /// </summary>
        private OpenFileDialog openFileDialog;

        /// <summary>
        /// The shape shortcut menu.
        /// </summary>
        private ShapeContextMenu shapeMenu;

        /// <summary>
        /// The category shortcut menu.
        /// </summary>
        private CategoryContextMenu2 categoryMenu;

        /// <summary>
        /// The shape library shortcut menu.
        /// </summary>
        private CategoryContextMenu libraryMenu;

        /// <summary>
        /// Value indicating whether the user input is suppressed.
        /// </summary>
        private bool inputSuppressed;

        /// <summary>
        /// The rectangle that wraps the first shape button hit with a left mouse button.
        /// </summary>
        private Rectangle dragBox;

        /// <summary>
        /// Value indicating whether the ownership of categories is ignored.
        /// </summary>
        private bool ownershipIgnored;

        /// <summary>
        /// The timer tracking the keyboard presses.
        /// </summary>
        private Stopwatch typingTimer;

        /// <summary>
        /// Event that is triggered when a menu is opening.
        /// </summary>
        private CancelEventHandler menuOpening;

        /// <summary>
        /// Event that is triggered when a menu is closing.
        /// </summary>
        private CancelEventHandler menuClosing;

        /// <summary>
        /// Event that is triggered when a menu is cancelled.
        /// </summary>
        private CancelEventHandler menuCancelled;

        /// <summary>
        /// Event that is triggered when the data of a shape is requested.
        /// </summary>
        private EventHandler<ShapeDataRequestedEventArgs> shapeDataRequested;

        /// <summary>
        /// Event that is triggered when the data of several shapes is requested.
        /// </summary>
        private EventHandler<ShapesDataRequestedEventArgs> shapesDataRequested;

        /// <summary>
        /// Event that is triggered when a shape is dragged.
        /// </summary>
        private EventHandler<ItemEventArgs<ShapeButton>> shapeDragStarted;

        /// <summary>
        /// Event that is triggered when a shape is activated.
        /// </summary>
        private EventHandler<ItemEventArgs<ShapeButton>> shapeActivated;

        /// <summary>
        /// Event that is triggered when the mode is changed.
        /// </summary>
        private EventHandler modeChanged;

        /// <summary>
        /// Event that is triggered when an operation is blocked.
        /// </summary>
        private EventHandler operationBlocked;

        /// <summary>
        /// Event that is triggered when an item is about to be pasted.
        /// </summary>
        private EventHandler<PasteShapeLibraryItemEventArgs> itemPasting;

        /// <summary>
        /// Event that is triggered when an item has been pasted.
        /// </summary>
        private EventHandler<PasteShapeLibraryItemEventArgs> itemPasted;

        /// <summary>
        /// The category-control map.
        /// </summary>
        private SynchronizedValue<Dictionary<ICategory, CategoryControl>> categoryControls = new SynchronizedValue<Dictionary<ICategory, CategoryControl>>(new Dictionary<ICategory, CategoryControl>());

        /// <summary>
        /// The layout ID to stop any outdated layouts.
        /// </summary>
        private Guid layoutId = Guid.Empty;

        /// <summary>
        /// Value indicating whether the library is being imported.
        /// </summary>
        private SynchronizedValue<bool> isImporting = new SynchronizedValue<bool>(false);

        /// <summary>
        /// The current text to match while searching.
        /// </summary>
        private string typedText = string.Empty;

        /// <summary>
        /// The shape icon scale factors.
        /// </summary>
        private SizeF scaleFactor = new SizeF(1, 1);

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryContainer"/> class.
        /// </summary>
        /// <param name="parent">The parent pane.</param>
        /// <param name="shapeLibraryManager">The calculator with custom drawing methods.</param>
        public CategoryContainer(ShapeLibraryPane parent, IBoundsCalculator shapeLibraryManager)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (shapeLibraryManager == null)
            {
                throw new ArgumentNullException("shapeLibraryManager");
            }

            this.parentPane = parent;
            this.boundsCalculator = shapeLibraryManager;

            this.hintLabel = new LabelItem(this, shapeLibraryManager.GetStyle().GetHintFormat());
            this.AllElements.Add(this.hintLabel);

            this.renameTextBox = new SearchTextBox();
            this.renameTextBox.FontSizeScaleFactor = this.FontSizeScaleFactor;
            this.renameTextBox.Visible = false;
            this.renameTextBox.AddSubmittedHandler(new EventHandler<SubmittedEventArgs>(this.RenameTextBox_Submitted));
            this.renameTextBox.AddCancelledHandler(new EventHandler(this.RenameTextBox_Cancelled));
            this.renameTextBox.MaxLength = 128;
            this.renameTextBox.Multiline = true;
            this.Controls.Add(this.renameTextBox);

            this.shapeMenu = new ShapeContextMenu(this);
            this.shapeMenu.SubscribeAddShapeValidating(new CancelEventHandler(this.Menu_Opening));
            this.shapeMenu.SubscribeAddShapesValidating(new CancelEventHandler(this.Menu_Closing));
            this.shapeMenu.SubscribeUpdateShapeValidating(new CancelEventHandler((object s, CancelEventArgs e) => this.RaiseMenuOpening(e)));
            this.shapeMenu.SubscribeAddToSlideValidating(new CancelEventHandler(this.Menu_Cancelled));
            this.shapeMenu.SubscribeCutShapeValidating(new CancelEventHandler((object s, CancelEventArgs e) =>
            {
                e.Cancel = this.shapeLibrary == null || this.shapeLibrary.IsReadOnly;
            }));
            this.shapeMenu.SubscribePasteShapeVisibleValidating(new CancelEventHandler(this.Menu_QueryPasteShapeVisible));
            this.shapeMenu.SubscribePasteShapeEnabledValidating(new CancelEventHandler(this.Menu_QueryPasteShape));
            this.shapeMenu.SubscribeAddShapeClicked(new EventHandler((object s, EventArgs e) =>
            {
                ShapeButton button = this.GetSelectedElement() as ShapeButton;
                if (button != null)
                {
                    this.AddShape(button.GetShape().Category);
                }
            }));
            this.shapeMenu.SubscribeAddShapesClicked(new EventHandler(this.ShapeMenu_AddShapes));
            this.shapeMenu.SubscribeUpdateShapeClicked(new EventHandler(this.ShapeMenu_UpdateShape));
            this.shapeMenu.SubscribeAddToSlideClicked(new EventHandler((object s, EventArgs e) =>
            {
                ShapeButton button = this.GetSelectedElement() as ShapeButton;
                if (button != null)
                {
                    this.RaiseShapeActivated(button);
                }
            }));
            this.shapeMenu.SubscribeCutShapeClicked(new EventHandler(this.ShapeMenu_CutShape));
            this.shapeMenu.SubscribeCopyShapeClicked(new EventHandler((object s, EventArgs e) =>
            {
                ShapeButton button = this.GetSelectedElement() as ShapeButton;
                if (button != null)
                {
                    this.shapeLibrary.Clipboard.SetShape(button.GetShape(), false);
                }
            }));
            this.shapeMenu.SubscribePasteShapeClicked(new EventHandler((object s, EventArgs e) =>
            {
                ShapeButton button = this.GetSelectedElement() as ShapeButton;
                if (button != null)
                {
                    this.PasteShape(button.GetShape().Category);
                }
            }));
            this.shapeMenu.SubscribeRenameShapeClicked(new EventHandler((object s, EventArgs e) =>
            {
                ShapeButton button = this.GetSelectedElement() as ShapeButton;
                if (button != null)
                {
                    this.RenameShape(button);
                }
            }));
            this.shapeMenu.SubscribeRemoveShapeClicked(new EventHandler(this.ShapeMenu_RemoveShape));
            this.shapeMenu.SubscribeShapeSettingsClicked(new EventHandler((object s, EventArgs e) =>
            {
                ShapeButton button = this.GetSelectedElement() as ShapeButton;
                if (button != null)
                {
                    this.ShowShapeSettings(button);
                }
            }));

            this.categoryMenu = new CategoryContextMenu2();
            this.categoryMenu.SubscribeAddShapeChecking(new CancelEventHandler(this.Menu_Opening));
            this.categoryMenu.SubscribeAddShapesChecking(new CancelEventHandler(this.Menu_Closing));
            this.categoryMenu.SubscribeCutCategoryChecking(new CancelEventHandler((object s, CancelEventArgs e) =>
            {
                e.Cancel = this.shapeLibrary == null || this.shapeLibrary.IsReadOnly;
            }));
            this.categoryMenu.SubscribePasteCategoryVisibilityChecking(new CancelEventHandler(this.Menu_QueryPasteCategoryVisible));
            this.categoryMenu.SubscribePasteCategoryChecking(new CancelEventHandler((object s, CancelEventArgs e) =>
            {
                ICategory category = null;
                if (s is CategoryContextMenu2)
                {
                    category = ((CategoryContextMenu2)s).GetCategory().GetCategory();
                }
                else if (s is ShapeContextMenu)
                {
                    category = ((ShapeContextMenu)s).GetActiveButton().GetShape().Category;
                }

                e.Cancel = !this.CanPasteCategory(category);
            }));
            this.categoryMenu.SubscribePasteRootCategoryVisibilityChecking(new CancelEventHandler(this.Menu_QueryPasteCategoryVisible));
            this.categoryMenu.SubscribePasteRootCategoryChecking(new CancelEventHandler(this.Menu_QueryPasteRootCategory));
            this.categoryMenu.SubscribePasteShapeVisibilityChecking(new CancelEventHandler(this.Menu_QueryPasteShapeVisible));
            this.categoryMenu.SubscribePasteShapeChecking(new CancelEventHandler(this.Menu_QueryPasteShape));
            this.categoryMenu.SubscribeAddShapeRequested(new EventHandler<CategoryEventArgs>((object s, CategoryEventArgs e) => this.AddShape(e.GetCategory().GetCategory())));
            this.categoryMenu.SubscribeAddShapesRequested(new EventHandler<CategoryEventArgs>((object s, CategoryEventArgs e) => this.AddShapes(e.GetCategory().GetCategory())));
            this.categoryMenu.SubscribeAddRootCategoryRequested(new EventHandler<CategoryEventArgs>((object s, CategoryEventArgs e) => this.AddRootCategory(true)));
            this.categoryMenu.SubscribeAddSubCategoryRequested(new EventHandler<CategoryEventArgs>((object s, CategoryEventArgs e) => this.AddSubCategory(e.GetCategory().GetCategory())));
            this.categoryMenu.SubscribeCutCategoryRequested(new EventHandler<CategoryEventArgs>((object s, CategoryEventArgs e) => this.shapeLibrary.Clipboard.SetCategory(e.GetCategory().GetCategory(), true)));
            this.categoryMenu.SubscribeCopyCategoryRequested(new EventHandler<CategoryEventArgs>((object s, CategoryEventArgs e) => this.shapeLibrary.Clipboard.SetCategory(e.GetCategory().GetCategory(), false)));
            this.categoryMenu.SubscribePasteCategoryRequested(new EventHandler<CategoryEventArgs>((object s, CategoryEventArgs e) => this.PasteCategory(e.GetCategory().GetCategory())));
            this.categoryMenu.SubscribePasteRootCategoryRequested(new EventHandler(this.Menu_PasteRootCategory));
            this.categoryMenu.SubscribePasteShapeRequested(new EventHandler<CategoryEventArgs>(this.CategoryMenu_PasteShape));
            this.categoryMenu.SubscribeRenameCategoryRequested(new EventHandler<CategoryEventArgs>((object s, CategoryEventArgs e) => this.BeginCategoryRename(e.GetCategory())));
            this.categoryMenu.SubscribeRemoveCategoryRequested(new EventHandler<CategoryEventArgs>(this.CategoryMenu_RemoveCategory));
            this.categoryMenu.SubscribeExpandAllRequested(new EventHandler(this.CategoryMenu_ExpandAll));
            this.categoryMenu.SubscribeCollapseAllRequested(new EventHandler((object s, EventArgs e) => this.CollapseAll()));
            this.categoryMenu.SubscribeExpandAllBelowRequested(new EventHandler<CategoryEventArgs>((object s, CategoryEventArgs e) => this.ExpandAll(e.GetCategory().GetCategory())));
            this.categoryMenu.SubscribeCollapseAllBelowRequested(new EventHandler<CategoryEventArgs>((object s, CategoryEventArgs e) => this.CollapseAll(e.GetCategory().GetCategory())));
            this.categoryMenu.SubscribeExportCategoryRequested(new EventHandler<CategoryEventArgs>((object s, CategoryEventArgs e) => this.ExportCategory(e.GetCategory())));
            this.categoryMenu.SubscribeCategorySettingsRequested(new EventHandler<CategoryEventArgs>((object s, CategoryEventArgs e) => this.ShowCategorySettings(e.GetCategory())));

            this.libraryMenu = new CategoryContextMenu(this);
            this.libraryMenu.SubscribePasteCategoryVisibleQuerying(new CancelEventHandler(this.Menu_QueryPasteCategoryVisible));
            this.libraryMenu.SubscribePasteCategoryQuerying(new CancelEventHandler(this.Menu_QueryPasteRootCategory));
            this.libraryMenu.SubscribeAddRootCategoryRequested(new EventHandler((object s, EventArgs e) => this.AddRootCategory(true)));
            this.libraryMenu.SubscribePasteCategoryRequested(new EventHandler(this.Menu_PasteRootCategory));

            shapeLibraryManager.RepaintRequested += new EventHandler(this.BoundsCalculator_RepaintRequested);
        }

        #endregion

        #region Methods

        #region Public methods

        /// <summary>
        /// Adds a handler invoked when a menu is opening.
        /// </summary>
        /// <param name="handler">The method to handle the event.</param>
        public void AddMenuOpeningHandler(CancelEventHandler handler)
        {
            var initialHandler = this.menuOpening;
            CancelEventHandler assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (CancelEventHandler)Delegate.Combine(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.menuOpening, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Removes the specified handler invoked when a menu is opening.
        /// </summary>
        /// <param name="handler">The event handler to remove.</param>
        public void RemoveMenuOpeningHandler(CancelEventHandler handler)
        {
            var initialHandler = this.menuOpening;
            CancelEventHandler assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (CancelEventHandler)Delegate.Remove(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.menuOpening, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Adds a handler invoked when a menu is closing.
        /// </summary>
        /// <param name="handler">The method to handle the event.</param>
        public void AddMenuClosingHandler(CancelEventHandler handler)
        {
            var initialHandler = this.menuClosing;
            CancelEventHandler assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (CancelEventHandler)Delegate.Combine(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.menuClosing, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Removes the specified handler invoked when a menu is closing.
        /// </summary>
        /// <param name="handler">The event handler to remove.</param>
        public void RemoveMenuClosingHandler(CancelEventHandler handler)
        {
            var initialHandler = this.menuClosing;
            CancelEventHandler assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (CancelEventHandler)Delegate.Remove(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.menuClosing, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Adds a handler invoked when a menu is cancelled.
        /// </summary>
        /// <param name="handler">The method to handle the event.</param>
        public void AddMenuCancelledHandler(CancelEventHandler handler)
        {
            var initialHandler = this.menuCancelled;
            CancelEventHandler assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (CancelEventHandler)Delegate.Combine(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.menuCancelled, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Removes the specified handler invoked when a menu is cancelled.
        /// </summary>
        /// <param name="handler">The event handler to remove.</param>
        public void RemoveMenuCancelledHandler(CancelEventHandler handler)
        {
            var initialHandler = this.menuCancelled;
            CancelEventHandler assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (CancelEventHandler)Delegate.Remove(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.menuCancelled, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Adds a handler invoked when the data of a shape is requested.
        /// </summary>
        /// <param name="handler">The method to handle the event.</param>
        public void AddShapeDataRequestedHandler(EventHandler<ShapeDataRequestedEventArgs> handler)
        {
            var initialHandler = this.shapeDataRequested;
            EventHandler<ShapeDataRequestedEventArgs> assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (EventHandler<ShapeDataRequestedEventArgs>)Delegate.Combine(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.shapeDataRequested, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Removes the specified handler invoked when the data of a shape is requested.
        /// </summary>
        /// <param name="handler">The event handler to remove.</param>
        public void RemoveShapeDataRequestedHandler(EventHandler<ShapeDataRequestedEventArgs> handler)
        {
            var initialHandler = this.shapeDataRequested;
            EventHandler<ShapeDataRequestedEventArgs> assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (EventHandler<ShapeDataRequestedEventArgs>)Delegate.Remove(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.shapeDataRequested, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Adds a handler invoked when the data of several shapes is requested.
        /// </summary>
        /// <param name="handler">The method to handle the event.</param>
        public void AddShapesDataRequestedHandler(EventHandler<ShapesDataRequestedEventArgs> handler)
        {
            var initialHandler = this.shapesDataRequested;
            EventHandler<ShapesDataRequestedEventArgs> assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (EventHandler<ShapesDataRequestedEventArgs>)Delegate.Combine(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.shapesDataRequested, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Removes the specified handler invoked when the data of several shapes is requested.
        /// </summary>
        /// <param name="handler">The event handler to remove.</param>
        public void RemoveShapesDataRequestedHandler(EventHandler<ShapesDataRequestedEventArgs> handler)
        {
            var initialHandler = this.shapesDataRequested;
            EventHandler<ShapesDataRequestedEventArgs> assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (EventHandler<ShapesDataRequestedEventArgs>)Delegate.Remove(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.shapesDataRequested, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Adds a handler invoked when a shape is dragged.
        /// </summary>
        /// <param name="handler">The method to handle the event.</param>
        public void AddShapeDragStartedHandler(EventHandler<ItemEventArgs<ShapeButton>> handler)
        {
            var initialHandler = this.shapeDragStarted;
            EventHandler<ItemEventArgs<ShapeButton>> assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (EventHandler<ItemEventArgs<ShapeButton>>)Delegate.Combine(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.shapeDragStarted, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Removes the specified handler invoked when a shape is dragged.
        /// </summary>
        /// <param name="handler">The event handler to remove.</param>
        public void RemoveShapeDragStartedHandler(EventHandler<ItemEventArgs<ShapeButton>> handler)
        {
            var initialHandler = this.shapeDragStarted;
            EventHandler<ItemEventArgs<ShapeButton>> assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (EventHandler<ItemEventArgs<ShapeButton>>)Delegate.Remove(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.shapeDragStarted, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Adds a handler invoked when a shape is activated.
        /// </summary>
        /// <param name="handler">The method to handle the event.</param>
        public void AddShapeActivatedHandler(EventHandler<ItemEventArgs<ShapeButton>> handler)
        {
            var initialHandler = this.shapeActivated;
            EventHandler<ItemEventArgs<ShapeButton>> assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (EventHandler<ItemEventArgs<ShapeButton>>)Delegate.Combine(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.shapeActivated, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Removes the specified handler invoked when a shape is activated.
        /// </summary>
        /// <param name="handler">The event handler to remove.</param>
        public void RemoveShapeActivatedHandler(EventHandler<ItemEventArgs<ShapeButton>> handler)
        {
            var initialHandler = this.shapeActivated;
            EventHandler<ItemEventArgs<ShapeButton>> assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (EventHandler<ItemEventArgs<ShapeButton>>)Delegate.Remove(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.shapeActivated, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Adds a handler invoked when the mode is changed.
        /// </summary>
        /// <param name="handler">The method to handle the event.</param>
        public void AddModeChangedHandler(EventHandler handler)
        {
            var initialHandler = this.modeChanged;
            EventHandler assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (EventHandler)Delegate.Combine(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.modeChanged, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Removes the specified handler invoked when the mode is changed.
        /// </summary>
        /// <param name="handler">The event handler to remove.</param>
        public void RemoveModeChangedHandler(EventHandler handler)
        {
            var initialHandler = this.modeChanged;
            EventHandler assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (EventHandler)Delegate.Remove(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.modeChanged, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Adds a handler invoked when an operation is blocked.
        /// </summary>
        /// <param name="handler">The method to handle the event.</param>
        public void AddOperationBlockedHandler(EventHandler handler)
        {
            var initialHandler = this.operationBlocked;
            EventHandler assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (EventHandler)Delegate.Combine(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.operationBlocked, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Removes the specified handler invoked when an operation is blocked.
        /// </summary>
        /// <param name="handler">The event handler to remove.</param>
        public void RemoveOperationBlockedHandler(EventHandler handler)
        {
            var initialHandler = this.operationBlocked;
            EventHandler assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (EventHandler)Delegate.Remove(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.operationBlocked, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Adds a handler invoked when an item is about to be pasted.
        /// </summary>
        /// <param name="handler">The method to handle the event.</param>
        public void AddItemPastingHandler(EventHandler<PasteShapeLibraryItemEventArgs> handler)
        {
            var initialHandler = this.itemPasting;
            EventHandler<PasteShapeLibraryItemEventArgs> assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (EventHandler<PasteShapeLibraryItemEventArgs>)Delegate.Combine(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.itemPasting, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Removes the specified handler invoked when an item is about to be pasted.
        /// </summary>
        /// <param name="handler">The event handler to remove.</param>
        public void RemoveItemPastingHandler(EventHandler<PasteShapeLibraryItemEventArgs> handler)
        {
            var initialHandler = this.itemPasting;
            EventHandler<PasteShapeLibraryItemEventArgs> assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (EventHandler<PasteShapeLibraryItemEventArgs>)Delegate.Remove(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.itemPasting, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Adds a handler invoked when an item has been pasted.
        /// </summary>
        /// <param name="handler">The method to handle the event.</param>
        public void AddItemPastedHandler(EventHandler<PasteShapeLibraryItemEventArgs> handler)
        {
            var initialHandler = this.itemPasted;
            EventHandler<PasteShapeLibraryItemEventArgs> assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (EventHandler<PasteShapeLibraryItemEventArgs>)Delegate.Combine(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.itemPasted, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }

        /// <summary>
        /// Removes the specified handler invoked when an item has been pasted.
        /// </summary>
        /// <param name="handler">The event handler to remove.</param>
        public void RemoveItemPastedHandler(EventHandler<PasteShapeLibraryItemEventArgs> handler)
        {
            var initialHandler = this.itemPasted;
            EventHandler<PasteShapeLibraryItemEventArgs> assumedHandler;

            do
            {
                assumedHandler = initialHandler;
                var initialHandler2 = (EventHandler<PasteShapeLibraryItemEventArgs>)Delegate.Remove(assumedHandler, handler);
                initialHandler = Interlocked.CompareExchange(ref this.itemPasted, initialHandler2, assumedHandler);
            }
            while (initialHandler != assumedHandler);
        }
        #endregion

        #region Other (default) methods

        /// <summary>
        /// Gets the currently selected element.
        /// </summary>
        /// <returns>The currently selected element.</returns>
        public override IElement GetSelectedElement()
        {
            return base.GetSelectedElement();
        }

        /// <summary>
        /// Sets the currently selected element and expands its parent categories.
        /// </summary>
        /// <param name="value">The new selected element.</param>
        public override void SetSelectedElement(IElement value)
        {
            if (value is LabelItem && value.GetParent() is CategoryControl)
            {
                value = value.GetParent();
            }

            if (value is CategoryControl)
            {
                if (!(this.SelectedElement is ShapeButton) || this.SelectedElement.GetParent() != value)
                {
                    value = ((CategoryControl)value).GetHeader();
                }
            }

            if (value != null)
            {
                CategoryControl category;

                if (value is ToggleButton && value.GetParent() != null)
                {
                    category = value.GetParent().GetParent() as CategoryControl;
                }
                else
                {
                    category = value.GetParent() as CategoryControl;
                }

                while (category != null)
                {
                    category.SetExpanded(true);
                    category = category.GetParent() as CategoryControl;
                }
            }

            base.SetSelectedElement(value);
        }

        /// <summary>
        /// Gets the shape library being rendered.
        /// </summary>
        /// <returns>The shape library being rendered.</returns>
        public IShapeLibrary GetShapeLibrary()
        {
            return this.shapeLibrary;
        }

        /// <summary>
        /// Sets the shape library being rendered.
        /// </summary>
        /// <param name="value">The new shape library being rendered.</param>
        public void SetShapeLibrary(IShapeLibrary value)
        {
            if (this.shapeLibrary != value)
            {
                // Cleaning up the tree:
                if (this.shapeLibrary != null)
                {
                    lock (this.shapeLibrary.SyncRoot)
                    {
                        this.UnsubscribeEvents();

                        foreach (ICategory category in this.shapeLibrary.Categories)
                        {
                            this.RemoveCategoryControl(category);
                        }
                    }
                }

                this.shapeLibrary = value;

                // Initializing the new tree:
                if (this.shapeLibrary != null)
                {
                    lock (this.shapeLibrary.SyncRoot)
                    {
                        this.SynchronizeCategoryControls();
                        this.SubscribeEvents();
                    }
                }

                this.PerformLayout();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the ownership of categories is ignored.
        /// </summary>
        /// <returns><c>true</c> if the ownership is ignored; otherwise, <c>false</c>.</returns>
        public bool IsOwnershipIgnored()
        {
            return this.ownershipIgnored;
        }

        /// <summary>
        /// Sets a value indicating whether the ownership of categories is ignored.
        /// </summary>
        /// <param name="value"><c>true</c> to ignore the ownership; otherwise, <c>false</c>.</param>
        public void SetOwnershipIgnored(bool value)
        {
            if (value != this.ownershipIgnored)
            {
                this.ownershipIgnored = value;
                this.RaiseModeChanged();
                this.PerformLayout();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user input is suppressed.
        /// </summary>
        /// <returns><c>true</c> if the user input is suppressed, <c>false</c> otherwise.</returns>
        public bool IsInputSuppressed()
        {
            return this.inputSuppressed;
        }

        /// <summary>
        /// Sets a value indicating whether the user input is suppressed.
        /// </summary>
        /// <param name="value"><c>true</c> to suppress the user input, <c>false</c> otherwise.</param>
        public void SetInputSuppressed(bool value)
        {
            if (value != this.inputSuppressed)
            {
                this.inputSuppressed = value;
                this.TabStop = !this.inputSuppressed;
            }
        }

        /// <summary>
        /// Paints the background, the hint and the tree.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs" /> that contains the event data.</param>
        public override void PaintElements(PaintEventArgs e)
        {
            try
            {
                // Clearing:
                this.boundsCalculator.GetPainter().DrawBackground(e.ClipRectangle, e);
            }
            catch (Exception exception)
            {
                Logger.Error(Strings_Utilities_Logger.CustomRenderingDrawBackgroundFailure, exception);
            }

            try
            {
                // Hint (if any):
                this.hintLabel.Paint(e);
            }
            catch (Exception exception)
            {
                Logger.Error(Strings_Utilities_Logger.DefaultTreeViewDrawHintFailure, exception);
            }

            try
            {
                // Tree:
                base.PaintElements(e);
            }
            catch (Exception exception)
            {
                Logger.Error(Strings_Utilities_Logger.DefaultTreeViewDrawTreeFailure, exception);
            }
        }

        /// <summary>
        /// Requests a new shape to be added to a category.
        /// </summary>
        public void AddItem()
        {
            bool cancel = true;
            this.ConfirmMenuOpening(ref cancel);
            if (cancel)
            {
                return;
            }

            IShapeLibrary library = this.GetShapeLibrary();
            if (library == null)
            {
                Dialogs.ShowInfoMessageBox(this, Strings.NoShapeLibraryAvailableToAddShapeTo);
                return;
            }

            if (library.IsReadOnly)
            {
                Dialogs.ShowInfoMessageBox(this, Strings.CannotAddToReadOnlyShapeLibrary);
                return;
            }

            this.parentPane.LoadShapes(true);

            if (library.Categories.Count() == 0)
            {
                // No (top-level) categories yet, adding the first category manually:
                var newCategory = this.AddRootCategory(false);
                if (newCategory != null)
                {
                    this.Focus();
                    this.AddShape(newCategory);
                    return;
                }

                // Couldn't add category:
                Dialogs.ShowErrorMessageBox(Strings.AddShapeFailure, string.Empty);
                return;
            }

            ICategory category = this.SelectTargetCategory();
            if (category != null)
            {
                this.Focus();
                this.AddShape(category);
            }
        }

        /// <summary>
        /// Requests to import shape library from files.
        /// </summary>
        /// <param name="readerProvider">The import reader provider for single file.</param>
        /// <param name="multiReaderProvider">The import reader provider for multiple files.</param>
        public void ImportFiles(Func<string, IImportReader> readerProvider, Func<IEnumerable<string>, IImportReader> multiReaderProvider)
        {
            if (this.shapeLibrary == null)
            {
                return;
            }

            this.InitializeOpenFileDialog();

            DialogResult result;
            int threadDpiAwarenessContext = Utils.SetThreadDpiAwarenessContext(DpiAwarenessContextPerMonitorAwareV2);
            try
            {
                result = this.openFileDialog.ShowDialog(this);
            }
            finally
            {
                if (threadDpiAwarenessContext != 0)
                {
                    Utils.SetThreadDpiAwarenessContext(threadDpiAwarenessContext);
                }
            }

            if (result == DialogResult.OK)
            {
                bool canceled = false;
                IRequest<ICategory> importRequest = null;
                Stopwatch timer = Stopwatch.StartNew();
                ProgressForm progressForm = null;
                Action requestCanceled = () =>
                {
                    canceled = true;
                    if (importRequest != null)
                    {
                        importRequest.Abort(false);
                    }
                };

                Exception ex = null;
                string error = string.Empty;
                this.Cursor = Cursors.WaitCursor;

                try
                {
                    this.parentPane.LoadShapes(true);

                    IEnumerable<string> pasteAcceptedFile = this.openFileDialog.FileNames.Where(fileName => IsImageExtension(Path.GetExtension(fileName)));
                    string[] fileNames = this.openFileDialog.FileNames.Where(fileName => !IsImageExtension(Path.GetExtension(fileName))).ToArray<string>();

                    // Importing..
                    for (int i = 0; i < fileNames.Length + ((pasteAcceptedFile.Count() > 0) ? 1 : 0); i++)
                    {
                        Stream stream = null;

                        try
                        {
                            string fileName = string.Empty;

                            if (i < fileNames.Length)
                            {
                                fileName = fileNames[i];
                                Logger.Info("CategoryContainer: manual importing from '{0}'", fileName);
                                stream = System.IO.File.Open(fileName, FileMode.Open, FileAccess.Read);
                                string extension = Path.GetExtension(fileName).ToLower();
                                if (extension == ".pmst")
                                {
                                    importRequest = this.shapeLibrary.ImportPmstFile(stream);
                                }
                                else if (extension == ".sbsx")
                                {
                                    importRequest = this.shapeLibrary.ImportSbsxFile(stream, readerProvider);
                                }
                                else
                                {
                                    importRequest = this.shapeLibrary.ImportShapesFile(stream, Strings.ImportShapesDefaultCategoryName, null, false);
                                }
                            }
                            else
                            {
                                Logger.Info("CategoryContainer: paste importing from clipboard");
                                importRequest = this.shapeLibrary.ImportImageFiles(multiReaderProvider(pasteAcceptedFile));
                            }

                            double lastProgress = -1;
                            importRequest.Progress += (object sender, ProgressEventArgs e) =>
                            {
                                if (!importRequest.IsAborted && e.Progress - lastProgress >= 0.0005)
                                {
                                    ControlUtils.ExecuteThreadSafe(this, () =>
                                    {
                                        if (!importRequest.IsAborted)
                                        {
                                            this.ShowImportProgress(e.Progress, fileName, i, fileNames.Length + ((pasteAcceptedFile.Count() > 0) ? 1 : 0), timer.Elapsed, ref progressForm, requestCanceled);
                                            Application.DoEvents();
                                        }
                                    });

                                    lastProgress = e.Progress;
                                }
                            };

                            ICategory newCategory = null;
                            try
                            {
                                newCategory = importRequest.Execute();

                                if (!string.IsNullOrEmpty(fileName))
                                {
                                    Logger.Info("CategoryContainer: manual import completed; {0} shapes imported from '{1}'", (newCategory == null) ? 0 : newCategory.ShapeCount, fileName);
                                }
                                else
                                {
                                    Logger.Info("CategoryContainer: paste import completed; {0} shapes imported", (newCategory == null) ? 0 : newCategory.ShapeCount);
                                }

                                if (newCategory != null)
                                {
                                    ControlUtils.ExecuteThreadSafe(this, () => { this.RevealCategory(newCategory); });
                                }
                            }
                            catch (Exception firstException)
                            {
                                ex = firstException;

                                if (!string.IsNullOrEmpty(fileName))
                                {
                                    error = string.Format(Strings.ImportFileFailure, System.IO.Path.GetFileName(fileName));
                                }
                                else
                                {
                                    error = Strings.ImportImagesFailure;
                                }

                                canceled = true;
                            }
                        }
                        finally
                        {
                            // Closing the stream if opened:
                            if (stream != null)
                            {
                                stream.Dispose();
                            }
                        }

                        if (canceled)
                        {
                            break;
                        }
                    }
                }
                finally
                {
                    this.Cursor = Cursors.Default;

                    // Closing the progress dialog if still opened:
                    if (progressForm != null)
                    {
                        progressForm.Hide();
                        progressForm.Dispose();
                        progressForm = null;
                    }
                }

                if (ex != null)
                {
                    this.ShowErrorMessage(ex, error);
                    return;
                }

                this.Focus();
            }
        }

        /// <summary>
        /// Scrolls the specified category into view and selects it.
        /// </summary>
        /// <param name="category">The category to reveal.</param>
        internal void RevealCategory(ICategory category)
        {
            CategoryControl categoryControl = this.GetCategoryControl(category);
            if (categoryControl != null)
            {
                this.ScrollIntoView(categoryControl);
                this.SetSelectedElement(categoryControl.GetHeader());
            }
        }

        /// <summary>
        /// Selects the first matching element in any top-level category.
        /// </summary>
        /// <returns><c>true</c> if an element was selected; otherwise, <c>false</c>.</returns>
        internal bool HasSelectedCategory()
        {
            foreach (IElement element in this.Elements)
            {
                CategoryControl childCategory = element as CategoryControl;
                if (childCategory != null)
                {
                    bool selected = childCategory.SelectFirstMatch();
                    if (selected)
                    {
                        return selected;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the properties of the shape library.
        /// </summary>
        /// <param name="properties">The properties to update.</param>
        /// <returns><c>true</c> if saving is successful; otherwise, <c>false</c>.</returns>
        internal bool TrySetLibraryProperties(Dictionary<ShapeLibraryProperty, object> properties)
        {
            if (properties.Count == 0)
            {
                return true;
            }

            IRequest request = this.shapeLibrary.SetProperties(properties);
            SynchronizedValue<bool> isSuccess = new SynchronizedValue<bool>(true);
            if (this.shapeLibrary is IOnlineShapeLibrary)
            {
                this.ExecuteRequestWithProgress(request, Strings.UpdateShapeLibraryStatus, Strings.UpdateShapeLibraryFailure, _ => isSuccess.Value = false, false);
            }
            else
            {
                this.ExecuteRequest(request, Strings.UpdateShapeLibraryFailure, _ => isSuccess.Value = false);
            }

            return isSuccess.Value;
        }

        /// <summary>
        /// Validates the password for online shape library.
        /// </summary>
        internal void ValidatePassword()
        {
            IOnlineShapeLibrary onlineShapeLibrary = this.shapeLibrary as IOnlineShapeLibrary;
            if (onlineShapeLibrary == null)
            {
                return;
            }

            IRequest request = onlineShapeLibrary.ValidatePassword();
            this.ExecuteRequestWithProgress(request, Strings.ValidatePasswordStatus, Strings.ValidatePasswordFailure, null, true);
        }

        /// <summary>
        /// Invokes a specific item request with a progress shown in the status bar and shows a failure message if it fails.
        /// </summary>
        /// <typeparam name="T">The type of the request result.</typeparam>
        /// <param name="request">The request to execute.</param>
        /// <param name="statusTextFormat">The text format to use in the status bar (<c>{0}</c> is the progress value).</param>
        /// <param name="errorTextFormat">The text of the dialog in case of an error.</param>
        /// <param name="onError">The additional action to perform on error.</param>
        /// <param name="skipUpdateSchedule">Value indicating whether no update is scheduled after cancelling.</param>
        /// <returns>The result of executing <c>request</c>.</returns>
        internal T ExecuteRequestForResult<T>(IRequest<T> request, string statusTextFormat, string errorTextFormat, Action<Exception> onError, bool skipUpdateSchedule)
        {
            T result = default(T);

            Action cancelRequest = () =>
            {
                ControlUtils.ExecuteThreadSafeAsync(this, () =>
                {
                    this.parentPane.ShowStatusMessage(Strings.CancelRequestStatus, string.Empty, null, false);
                });

                request.Abort(true);

                if (!skipUpdateSchedule)
                {
                    IOnlineShapeLibrary onlineShapeLibrary = this.shapeLibrary as IOnlineShapeLibrary;
                    if (onlineShapeLibrary != null)
                    {
                        onlineShapeLibrary.ScheduleUpdate(false);
                    }
                }
            };

            Action abortRequest = () => cancelRequest.BeginInvoke(asyncResult => cancelRequest.EndInvoke(asyncResult), null);

            // Show progress:
            this.UseWaitCursor = true;
            this.parentPane.ShowStatusMessage(string.Format(statusTextFormat, 0.0f), string.Empty, abortRequest, false);
            this.SetInputSuppressed(true);
            this.Refresh();

            SynchronizedValue<bool> completed = new SynchronizedValue<bool>(false);
            try
            {
                request.Progress += (object sender, ProgressEventArgs e) =>
                {
                    if (!request.IsAborted)
                    {
                        ControlUtils.ExecuteThreadSafe(this, () =>
                        {
                            if (!request.IsAborted)
                            {
                                this.parentPane.ShowStatusMessage(string.Format(statusTextFormat, e.Progress), string.Empty, abortRequest, false);
                            }
                        });
                    }
                };

                request.ExecuteAsync(
                    r =>
                    {
                        result = r;
                        completed.Value = true;
                    },
                    ex =>
                    {
                        // Execution error (including abortion):
                        if (onError != null)
                        {
                            onError(ex);
                        }

                        this.ShowErrorMessage(ex, errorTextFormat);
                        completed.Value = true;
                    });

                while (!completed.Value)
                {
                    Application.DoEvents();
                }
            }
            finally
            {
                this.SetInputSuppressed(false);

                // Hide progress:
                this.parentPane.ShowStatusMessage(string.Empty, string.Empty, null, false);
                this.UseWaitCursor = false;
            }

            return result;
        }

        /// <summary>
        /// Invokes a specific request with a progress shown in the status bar and shows a failure message if it fails.
        /// </summary>
        /// <param name="request">The request to execute.</param>
        /// <param name="statusTextFormat">The text format to use in the status bar (<c>{0}</c> is the progress value).</param>
        /// <param name="errorTextFormat">The text of the dialog in case of an error.</param>
        /// <param name="onError">The additional action to perform on error.</param>
        /// <param name="skipUpdateSchedule">Value indicating whether no update is scheduled after cancelling.</param>
        internal void ExecuteRequestWithProgress(IRequest request, string statusTextFormat, string errorTextFormat, Action<Exception> onError, bool skipUpdateSchedule)
        {
            Action cancelRequest = () =>
            {
                ControlUtils.ExecuteThreadSafeAsync(this, () =>
                {
                    this.parentPane.ShowStatusMessage(Strings.CancelRequestStatus, string.Empty, null, false);
                });

                request.Abort(true);

                if (!skipUpdateSchedule)
                {
                    IOnlineShapeLibrary onlineShapeLibrary = this.shapeLibrary as IOnlineShapeLibrary;
                    if (onlineShapeLibrary != null)
                    {
                        onlineShapeLibrary.ScheduleUpdate(false);
                    }
                }
            };

            Action abortRequest = () => cancelRequest.BeginInvoke(asyncResult => cancelRequest.EndInvoke(asyncResult), null);

            // Show progress:
            this.UseWaitCursor = true;
            this.parentPane.ShowStatusMessage(string.Format(statusTextFormat, 0.0f), string.Empty, abortRequest, false);
            this.SetInputSuppressed(true);
            this.Refresh();

            SynchronizedValue<bool> completed = new SynchronizedValue<bool>(false);
            try
            {
                request.Progress += (object sender, ProgressEventArgs e) =>
                {
                    if (!request.IsAborted)
                    {
                        ControlUtils.ExecuteThreadSafe(this, () =>
                        {
                            if (!request.IsAborted)
                            {
                                this.parentPane.ShowStatusMessage(string.Format(statusTextFormat, e.Progress), string.Empty, abortRequest, false);
                            }
                        });
                    }
                };

                request.ExecuteAsync(
                    () => { completed.Value = true; },
                    ex =>
                    {
                        // Execution error (including abortion):
                        if (onError != null)
                        {
                            onError(ex);
                        }

                        this.ShowErrorMessage(ex, errorTextFormat);
                        completed.Value = true;
                    });

                while (!completed.Value)
                {
                    Application.DoEvents();
                }
            }
            finally
            {
                this.SetInputSuppressed(false);

                // Hide progress:
                this.parentPane.ShowStatusMessage(string.Empty, string.Empty, null, false);
                this.UseWaitCursor = false;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to releases only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.UnsubscribeEvents();
                this.categoryControls.Value.Clear();

                if (this.shapeMenu != null)
                {
                    this.shapeMenu.Dispose();
                    this.shapeMenu = null;
                }

                if (this.categoryMenu != null)
                {
                    this.categoryMenu.Dispose();
                    this.categoryMenu = null;
                }

                if (this.libraryMenu != null)
                {
                    this.libraryMenu.Dispose();
                    this.libraryMenu = null;
                }

                if (this.renameTextBox != null)
                {
                    this.renameTextBox.Dispose();
                    this.renameTextBox = null;
                }

                if (this.saveFileDialog != null)
                {
                    this.saveFileDialog.Dispose();
                    this.saveFileDialog = null;
                }

                if (this.openFileDialog != null)
                {
                    this.openFileDialog.Dispose();
                    this.openFileDialog = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Processes Windows messages.
        /// </summary>
        /// <param name="message">The Windows System.Windows.Forms.Message to process.</param>
        protected override void WndProc(ref Message message)
        {
            if (this.inputSuppressed)
            {
                // Smothering all mouse/keyboard messages:
                if (message.Msg == 0x100 || message.Msg == 0x101 || message.Msg == 0x200 || message.Msg == 0x201 || message.Msg == 0x202 || message.Msg == 0x203 || message.Msg == 0x204 || message.Msg == 0x205 || message.Msg == 0x206 || message.Msg == 0x207 || message.Msg == 0x208 || message.Msg == 0x209 || message.Msg == 0x20A || message.Msg == 0x20E)
                {
                    return;
                }
            }

            // WM_CONTEXTMENU of a right click: the click opens the shape, category or library menu on mouse up; passed on,
            // the message would also open the menu of the library page (its tab menu)
            if (message.Msg == 0x7B && (int)(long)message.LParam != -1)
            {
                return;
            }

            base.WndProc(ref message);
        }

        /// <summary>
        /// Scales this <see cref="Control"/> and any child controls.
        /// </summary>
        /// <param name="factor">The factor by which the height and width of the control will be scaled.</param>
        /// <param name="specified">A <see cref="BoundsSpecified"/> value that specifies the bounds of the control to use when defining its size and position.</param>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // User scaling:
            this.scaleFactor = new SizeF(this.scaleFactor.Width * factor.Width, this.scaleFactor.Height * factor.Height);

            // System scaling:
            base.ScaleControl(factor, specified);
        }

        /// <summary>
        /// Processes a dialog key.
        /// </summary>
        /// <param name="keyData">One of the System.Windows.Forms.Keys values that represents the key to process.</param>
        /// <returns><c>true</c> if the key was processed by the control; otherwise, <c>false</c>.</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (this.inputSuppressed)
            {
                return false;
            }

            if (keyData == Keys.Tab && this.renameTextBox.Focused && this.Focus())
            {
                this.MoveFocus(true);

                return true;
            }

            if (this.Focused)
            {
                if (keyData == Keys.F2)
                {
                    var element = this.GetSelectedElement();

                    if (element is ShapeButton)
                    {
                        this.RenameShape((ShapeButton)element);

                        return true;
                    }

                    if (element is ToggleButton && element.GetParent() is CategoryControl)
                    {
                        this.BeginCategoryRename((CategoryControl)element.GetParent());

                        return true;
                    }
                }
                else if (keyData == Keys.Delete)
                {
                    var element = this.GetSelectedElement();

                    if (element is ShapeButton)
                    {
                        this.DeleteShape((ShapeButton)element);

                        return true;
                    }

                    if (element is ToggleButton && element.GetParent() is CategoryControl)
                    {
                        this.DeleteCategory((CategoryControl)element.GetParent());

                        return true;
                    }
                }
                else if (keyData == Keys.Enter)
                {
                    ShapeButton button = this.GetSelectedElement() as ShapeButton;
                    if (button != null)
                    {
                        this.RaiseShapeActivated(button);
                    }
                }
                else
                {
                    if (keyData == Keys.F5 && this.shapeLibrary is IOnlineShapeLibrary)
                    {
                        ((IOnlineShapeLibrary)this.shapeLibrary).ScheduleUpdate(false);

                        return true;
                    }

                    if (keyData == (Keys.Control | Keys.C) || keyData == (Keys.Control | Keys.Insert))
                    {
                        // Copying selected shape or category to clipboard:
                        var element = this.GetSelectedElement();

                        if (element is ShapeButton)
                        {
                            this.shapeLibrary.Clipboard.SetShape(((ShapeButton)element).GetShape(), false);

                            return true;
                        }

                        if (element is ToggleButton && element.GetParent() is CategoryControl)
                        {
                            this.shapeLibrary.Clipboard.SetCategory(((CategoryControl)element.GetParent()).GetCategory(), false);

                            return true;
                        }
                    }
                    else if (keyData == (Keys.Control | Keys.X) || keyData == (Keys.Shift | Keys.Delete))
                    {
                        // Cutting selected shape or category to clipboard:
                        var element = this.GetSelectedElement();

                        if (element is ShapeButton)
                        {
                            this.shapeLibrary.Clipboard.SetShape(((ShapeButton)element).GetShape(), true);

                            return true;
                        }

                        if (element is ToggleButton && element.GetParent() is CategoryControl)
                        {
                            this.shapeLibrary.Clipboard.SetCategory(((CategoryControl)element.GetParent()).GetCategory(), true);

                            return true;
                        }
                    }
                    else if (keyData == (Keys.Control | Keys.V) || keyData == (Keys.Shift | Keys.Insert))
                    {
                        // Pasting category or shape from clipboard:
                        ICategory category = null;
                        var element = this.GetSelectedElement();

                        if (element is ShapeButton)
                        {
                            category = ((ShapeButton)element).GetShape().Category;
                        }
                        else if (element is ToggleButton && element.GetParent() is CategoryControl)
                        {
                            category = ((CategoryControl)element.GetParent()).GetCategory();
                        }

                        if (this.CanPasteShape(category))
                        {
                            return this.PasteShape(category);
                        }

                        if (this.CanPasteCategory(category))
                        {
                            return this.PasteCategory(category);
                        }

                        if (this.CanPasteCategory(this.shapeLibrary))
                        {
                            return this.PasteCategory(this.shapeLibrary);
                        }
                    }
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Raises the <see cref="E:KeyPress"/> event.
        /// </summary>
        /// <param name="e">An <see cref="KeyPressEventArgs"/> that contains the event data.</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                if (this.typingTimer == null || this.typingTimer.ElapsedMilliseconds < 1000)
                {
                    this.typedText += e.KeyChar;
                }
                else
                {
                    this.typedText = e.KeyChar.ToString();
                }

                var element = this.GetSelectedElement();
                if (element != null)
                {
                    // Trying to find appropriate element starting from selected one:
                    CategoryControl category = null;

                    if (element is ShapeButton || element is ToggleButton)
                    {
                        category = element.GetParent() as CategoryControl;
                    }
                    else
                    {
                        category = element as CategoryControl;
                    }

                    if (category != null)
                    {
                        // Checking elements of the category:
                        IElement match = category.GetChildren().FirstOrDefault(c => c is ShapeButton && ((ShapeButton)c).GetShape().Name.StartsWith(this.typedText, StringComparison.InvariantCultureIgnoreCase));
                        if (match != null)
                        {
                            this.SetSelectedElement(match);
                        }
                    }
                }
            }
            else
            {
                // Clearing the typed text:
                this.typedText = string.Empty;
            }

            // Measuring new input:
            this.typingTimer = Stopwatch.StartNew();

            base.OnKeyPress(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Layout" /> event.
        /// </summary>
        /// <param name="e">A <see cref="LayoutEventArgs" /> that contains the event data.</param>
        protected override void OnLayout(LayoutEventArgs e)
        {
            if (!this.IsDisposed && !this.Disposing && this.Visible)
            {
                if (e.AffectedControl == this || e.AffectedControl == null)
                {
                    if (this.shapeLibrary != null)
                    {
                        if (!this.RequiresLayout(this.Size, this.AutoScrollMinSize))
                        {
                            return;
                        }

                        this.AutoScrollPosition = new Point(-this.AutoScrollPosition.X, -this.AutoScrollPosition.Y);

                        // Adjusting scrollable area according to tree height:
                        this.AutoScrollMinSize = new Size(200, this.Elements.Count > 0 ? this.Elements.Last().Bounds.Bottom : this.Height);
                    }

                    // Synchronizing renaming text box position and size to the underlying element (important for scrolling and resizing events):
                    if (this.renameTextBox != null && this.renameTextBox.Visible && this.renamedElement != null)
                    {
                        if (this.renamedElement.GetHostControl() == this && this.renamedElement.IsEffectivelyEnabled())
                        {
                            if (this.renamedElement is ShapeButton)
                            {
                                var renamed = (ShapeButton)this.renamedElement;
                                this.renameTextBox.Bounds = this.boundsCalculator.GetTextEditRectangle(renamed.GetContentRectangle(), renamed.GetShape(), this.scaleFactor);
                            }
                            else if (this.renamedElement is ToggleButton)
                            {
                                var renamed = (ToggleButton)this.renamedElement;
                                if (renamed != null)
                                {
                                    this.renameTextBox.Bounds = this.boundsCalculator.GetTextEditRectangle(renamed.GetContentRectangle());
                                }
                            }
                        }
                        else
                        {
                            this.renameTextBox.Hide();

                            if (this.renameTextBox.Focused)
                            {
                                this.Focus();
                            }
                        }
                    }
                }
            }

            base.OnLayout(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseDown" /> event.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs" /> that contains the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (this.GetHotElement() != null && e.Button == MouseButtons.Left && e.Clicks <= 1)
            {
                Size dragSize = SystemInformation.DragSize;
                this.dragBox = new Rectangle(new Point(e.X - dragSize.Width / 2, e.Y - dragSize.Height / 2), dragSize);
            }
            else
            {
                this.dragBox = Rectangle.Empty;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseUp" /> event.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs" /> that contains the event data.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.dragBox = Rectangle.Empty;

            IElement element = this.GetHotElement();
            if (element != null)
            {
                // Context menu for shape or category:
                if (e.Button == MouseButtons.Right)
                {
                    if (element is ShapeButton)
                    {
                        lock (this.GetShapeLibrary().SyncRoot)
                        {
                            this.shapeMenu.ShowForButton((ShapeButton)element, e.Location, this.scaleFactor);
                        }
                    }
                    else if (element is CategoryControl)
                    {
                        lock (this.GetShapeLibrary().SyncRoot)
                        {
                            this.categoryMenu.ShowMenu((CategoryControl)element, e.Location, this.scaleFactor);
                        }
                    }
                    else if ((element is ToggleButton || element is LabelItem) && element.GetParent() is CategoryControl)
                    {
                        lock (this.GetShapeLibrary().SyncRoot)
                        {
                            this.categoryMenu.ShowMenu((CategoryControl)element.GetParent(), e.Location, this.scaleFactor);
                        }
                    }
                }
            }
            else
            {
                // Context menu for shape library:
                if (e.Button == MouseButtons.Right)
                {
                    this.libraryMenu.ShowMenu(e.Location, this.scaleFactor);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseMove" /> event.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs" /> that contains the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ShapeButton button = this.GetHotElement() as ShapeButton;
                if (button != null && this.dragBox != Rectangle.Empty && !this.dragBox.Contains(e.X, e.Y))
                {
                    this.dragBox = Rectangle.Empty;

                    // Dragging shape:
                    this.RaiseShapeDragStarted(button);

                    this.OnMouseUp(e);
                }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseDoubleClick" /> event.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs" /> that contains the event data.</param>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            ShapeButton button = this.GetHotElement() as ShapeButton;
            if (button != null)
            {
                this.RaiseShapeActivated(button);
            }
        }

        /// <summary>
        /// Lays out the hint or the top-level category controls.
        /// </summary>
        /// <param name="availableSize">The available size.</param>
        /// <param name="displayableSize">The displayable size.</param>
        /// <returns><c>true</c> if the layout is completed; otherwise, <c>false</c>.</returns>
        protected override bool RequiresLayout(Size availableSize, Size displayableSize)
        {
            if (this.isImporting.Value && this.IsSuspended())
            {
                return false;
            }

            // Tracking layout:
            var id = Guid.NewGuid();
            this.layoutId = id;

            int maxWidth = Math.Max(availableSize.Width, displayableSize.Width);
            bool changedWidth;

            do
            {
                this.Elements.Clear();
                changedWidth = false;
                CategoryControl lastControl = null;

                if (this.GetShapeLibrary() != null)
                {
                    lock (this.GetShapeLibrary().SyncRoot)
                    {
                        var categoryCount = this.GetShapeLibrary().Categories.Count();
                        if (categoryCount == 0 && this.GetShapeLibrary().IsLoaded)
                        {
                            // Displaying a hint:
                            if (!this.GetShapeLibrary().IsReadOnly)
                            {
                                this.hintLabel.SetLabelText(Strings.EmptyShapeLibraryAddRootCategory);
                            }
                            else if (!(this.GetShapeLibrary() is IOnlineShapeLibrary))
                            {
                                this.hintLabel.SetLabelText(Strings.EmptyShapeLibraryDownloadMore);
                            }
                            else
                            {
                                this.hintLabel.SetLabelText(Strings.EmptyShapeLibraryDefault);
                            }

                            // Rendering it:
                            this.hintLabel.SetVisibleBounds(new Rectangle(2, 2, maxWidth - 4, 0));
                            this.hintLabel.SetEnabled(true);
                            this.hintLabel.Redraw();

                            if (maxWidth == availableSize.Width)
                            {
                                if (this.hintLabel.Bounds.Bottom > availableSize.Height)
                                {
                                    // Redimensioning:
                                    maxWidth = availableSize.Width - SystemInformation.VerticalScrollBarWidth;
                                    changedWidth = true;
                                    continue;
                                }
                            }

                            // Centering hint vertically (if no scrolling is available):
                            this.hintLabel.SetVisibleBounds(new Rectangle(
                                this.hintLabel.Bounds.Left,
                                Math.Max((this.Height - this.hintLabel.GetPixelHeight()) / 2, this.hintLabel.Bounds.Top),
                                this.hintLabel.Bounds.Width,
                                this.hintLabel.Bounds.Height));

                            this.Elements.Add(this.hintLabel);
                            continue;
                        }

                        if (categoryCount > 0)
                        {
                            // Displaying categories:
                            this.hintLabel.SetEnabled(false);

                            foreach (ICategory category in this.GetShapeLibrary().Categories)
                            {
                                CategoryControl childCategory;
                                if (this.categoryControls.Value.TryGetValue(category, out childCategory))
                                {
                                    childCategory.SetVisibleBounds(new Rectangle(0, lastControl != null ? lastControl.Bounds.Bottom : 0, maxWidth, childCategory.GetPixelHeight()));
                                    childCategory.Redraw();

                                    if (childCategory.IsEffectivelyEnabled())
                                    {
                                        if (maxWidth == availableSize.Width)
                                        {
                                            if (childCategory.Bounds.Bottom > availableSize.Height - (availableSize.Width < displayableSize.Width ? SystemInformation.HorizontalScrollBarHeight : 0))
                                            {
                                                // Redimensioning:
                                                maxWidth = availableSize.Width - SystemInformation.VerticalScrollBarWidth;
                                                changedWidth = true;
                                                break;
                                            }
                                        }

                                        this.Elements.Add(childCategory);
                                        lastControl = childCategory;
                                    }

                                    if (this.IsApplyingText)
                                    {
                                        // Processing Windows messages to give a chance to stop the layout immediately:
                                        Application.DoEvents();

                                        if (this.layoutId != id)
                                        {
                                            // Another layout was started before the end of this one:
                                            return false;
                                        }
                                    }
                                }
                            }

                            continue;
                        }
                    }
                }
            }
            while (changedWidth);

            return true;
        }

        /// <summary>
        /// Raises the HandleCreated event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            this.SynchronizeCategoryControls();
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// Asks the menu opening handlers whether to cancel.
        /// </summary>
        /// <param name="cancel">The initial and resulting cancel value.</param>
        protected void ConfirmMenuOpening(ref bool cancel)
        {
            if (this.menuOpening != null)
            {
                var args = new CancelEventArgs(cancel);
                this.menuOpening(this, args);
                cancel = args.Cancel;
            }
        }

        /// <summary>
        /// Raises the menu opening event.
        /// </summary>
        /// <param name="e">The <see cref="CancelEventArgs" /> instance containing the event data.</param>
        protected void RaiseMenuOpening(CancelEventArgs e)
        {
            if (this.menuOpening != null)
            {
                this.menuOpening(this, e);
            }
        }

        /// <summary>
        /// Raises the menu closing event.
        /// </summary>
        /// <param name="e">The <see cref="CancelEventArgs" /> instance containing the event data.</param>
        protected void RaiseMenuClosing(CancelEventArgs e)
        {
            if (this.menuClosing != null)
            {
                this.menuClosing(this, e);
            }
        }

        /// <summary>
        /// Raises the menu cancelled event.
        /// </summary>
        /// <param name="e">The <see cref="CancelEventArgs" /> instance containing the event data.</param>
        protected void RaiseMenuCancelled(CancelEventArgs e)
        {
            if (this.menuCancelled != null)
            {
                this.menuCancelled(this, e);
            }
        }

        /// <summary>
        /// Raises the shape data requested event.
        /// </summary>
        /// <returns>The <see cref="ShapeDataRequestedEventArgs"/> instance containing the event data.</returns>
        protected ShapeDataRequestedEventArgs RaiseShapeDataRequested()
        {
            ShapeDataRequestedEventArgs e = new ShapeDataRequestedEventArgs();
            if (this.shapeDataRequested != null)
            {
                this.shapeDataRequested(this, e);
            }

            return e;
        }

        /// <summary>
        /// Raises the shapes data requested event.
        /// </summary>
        /// <returns>The <see cref="ShapeDataRequestedEventArgs" /> instances containing the event data.</returns>
        protected IEnumerable<ShapeDataRequestedEventArgs> RaiseShapesDataRequested()
        {
            ShapesDataRequestedEventArgs e = new ShapesDataRequestedEventArgs();
            if (this.shapesDataRequested != null)
            {
                this.shapesDataRequested(this, e);
            }

            return e.Items;
        }

        /// <summary>
        /// Raises the shape drag started event.
        /// </summary>
        /// <param name="e">The dragged shape button.</param>
        protected void RaiseShapeDragStarted(ShapeButton e)
        {
            if (this.shapeDragStarted != null)
            {
                this.shapeDragStarted(this, new ItemEventArgs<ShapeButton>(e));
            }
        }

        /// <summary>
        /// Raises the shape activated event.
        /// </summary>
        /// <param name="e">The activated shape button.</param>
        protected void RaiseShapeActivated(ShapeButton e)
        {
            if (this.shapeActivated != null)
            {
                this.shapeActivated(this, new ItemEventArgs<ShapeButton>(e));
            }
        }

        /// <summary>
        /// Raises the mode changed event.
        /// </summary>
        protected void RaiseModeChanged()
        {
            if (this.modeChanged != null)
            {
                this.modeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the operation blocked event.
        /// </summary>
        protected void RaiseOperationBlocked()
        {
            if (this.operationBlocked != null)
            {
                this.operationBlocked(this, EventArgs.Empty);

                this.Focus();
            }
        }

        /// <summary>
        /// Raises the item pasting event.
        /// </summary>
        /// <param name="item">The item to be pasted.</param>
        /// <param name="destination">The destination to be pasted to.</param>
        protected void RaiseItemPasting(object item, object destination)
        {
            if (this.itemPasting != null)
            {
                this.itemPasting(this, new PasteShapeLibraryItemEventArgs(item, destination));
            }
        }

        /// <summary>
        /// Raises the item pasted event.
        /// </summary>
        /// <param name="item">The pasted item.</param>
        /// <param name="destination">The destination pasted to.</param>
        protected void RaiseItemPasted(object item, object destination)
        {
            if (this.itemPasted != null)
            {
                this.itemPasted(this, new PasteShapeLibraryItemEventArgs(item, destination));
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Builds a file dialog pattern from the specified extensions.
        /// </summary>
        /// <param name="extensions">The extensions.</param>
        /// <returns>The pattern.</returns>
        private static string JoinExtensions(string[] extensions)
        {
            return string.Join(";", extensions.Select(extension => "*" + extension).ToArray());
        }

        /// <summary>
        /// Gets a value indicating whether the specified extension is one of <see cref="ImageExtensions"/>.
        /// </summary>
        /// <param name="extension">The extension to check.</param>
        /// <returns>True if the extension is contained in <see cref="ImageExtensions"/>; otherwise, false.</returns>
        private static bool IsImageExtension(string extension)
        {
            if (extension == null)
            {
                return false;
            }

            extension = extension.ToLower();

            if (!extension.StartsWith("."))
            {
                extension = "." + extension;
            }

            return ImageExtensions.Contains(extension);
        }

        /// <summary>
        /// Subscribes to shape library events.
        /// </summary>
        private void SubscribeEvents()
        {
            if (this.shapeLibrary != null)
            {
                lock (this.shapeLibrary.SyncRoot)
                {
                    // Shape library events:
                    this.shapeLibrary.CategoryAdded += this.ShapeLibrary_CategoryAdded;
                    this.shapeLibrary.CategoryRemoved += this.ShapeLibrary_CategoryRemoved;
                    this.shapeLibrary.CategoryOrderChanged += this.ShapeLibrary_CategoryOrderChanged;

                    this.shapeLibrary.ImportStart += this.ShapeLibrary_ImportStarted;
                    this.shapeLibrary.ImportEnd += this.ShapeLibrary_ImportFinished;

                    // Synchronization context:
                    this.shapeLibrary.SynchronizationContextRequest += this.ShapeLibrary_SynchronizationContextRequested;

                    // Online shape library-exclusive events:
                    if (this.shapeLibrary is IOnlineShapeLibrary)
                    {
                        ((IOnlineShapeLibrary)this.shapeLibrary).UpdateStart += this.ShapeLibrary_UpdateStarted;
                        ((IOnlineShapeLibrary)this.shapeLibrary).UpdateProgress += this.ShapeLibrary_UpdateProgressed;
                        ((IOnlineShapeLibrary)this.shapeLibrary).UpdateEnd += this.ShapeLibrary_UpdateFinished;
                        ((IOnlineShapeLibrary)this.shapeLibrary).UpdateError += this.ShapeLibrary_UpdateError;
                        ((IOnlineShapeLibrary)this.shapeLibrary).BeforeShapeIconDownload += this.ShapeLibrary_BeforeShapeIconDownload;
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes from shape library events.
        /// </summary>
        private void UnsubscribeEvents()
        {
            if (this.shapeLibrary != null)
            {
                lock (this.shapeLibrary.SyncRoot)
                {
                    // Shape library events:
                    this.shapeLibrary.CategoryAdded -= this.ShapeLibrary_CategoryAdded;
                    this.shapeLibrary.CategoryRemoved -= this.ShapeLibrary_CategoryRemoved;
                    this.shapeLibrary.CategoryOrderChanged -= this.ShapeLibrary_CategoryOrderChanged;

                    this.shapeLibrary.ImportStart -= this.ShapeLibrary_ImportStarted;
                    this.shapeLibrary.ImportEnd -= this.ShapeLibrary_ImportFinished;

                    // Synchronization context:
                    this.shapeLibrary.SynchronizationContextRequest -= this.ShapeLibrary_SynchronizationContextRequested;

                    // Online shape library-exclusive events:
                    if (this.shapeLibrary is IOnlineShapeLibrary)
                    {
                        ((IOnlineShapeLibrary)this.shapeLibrary).UpdateStart -= this.ShapeLibrary_UpdateStarted;
                        ((IOnlineShapeLibrary)this.shapeLibrary).UpdateProgress -= this.ShapeLibrary_UpdateProgressed;
                        ((IOnlineShapeLibrary)this.shapeLibrary).UpdateEnd -= this.ShapeLibrary_UpdateFinished;
                        ((IOnlineShapeLibrary)this.shapeLibrary).UpdateError -= this.ShapeLibrary_UpdateError;
                        ((IOnlineShapeLibrary)this.shapeLibrary).BeforeShapeIconDownload -= this.ShapeLibrary_BeforeShapeIconDownload;
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the modification of a category is blocked because another user modified it last.
        /// </summary>
        /// <param name="category">The category to check.</param>
        /// <returns><c>true</c> if the modification is blocked; otherwise, <c>false</c>.</returns>
        private bool IsModificationBlocked(ICategory category)
        {
            return !this.ownershipIgnored && category.LastModifiedBy != string.Empty && category.LastModifiedBy != this.parentPane.GetRequestedItemName();
        }

        /// <summary>
        /// Scrolls the button of the specified shape into view and selects it.
        /// </summary>
        /// <param name="shape">The shape to reveal.</param>
        private void RevealShape(IShape shape)
        {
            ShapeButton button = this.GetShapeButton(shape);
            if (button != null)
            {
                this.ScrollIntoView(button);
                this.SetSelectedElement(button);
            }
        }

        /// <summary>
        /// Shows the settings dialog for the specified category.
        /// </summary>
        /// <param name="control">The category control.</param>
        private void ShowCategorySettings(CategoryControl control)
        {
            ICategory category = control.GetCategory();

            bool isLibraryRoot = category.RootCategory == category;
            bool isPublic = category.ShapeLibrary is IOnlineShapeLibrary ? ((IOnlineShapeLibrary)category.ShapeLibrary).IsPublic : false;

            using (var form = new CategorySettingsForm(isPublic, isLibraryRoot))
            {
                form.SetCategoryName(category.Name);
                form.SetIconSize(category.ShapeIconSize);
                form.SetShowShapeNames(category.ShowShapeNames);
                form.SetSortKey(category.SortKey);
                if (isPublic)
                {
                    if (isLibraryRoot)
                    {
                        form.SetSlug(category.Slug);
                        form.SetAuthor(category.Author);
                        form.SetAuthorWebsite(category.AuthorWebsite);
                        form.SetLicense(category.License);
                        form.SetLicenseLink(category.LicenseLink);
                        form.SetDescription(category.Description);
                        form.SetTags(category.Tags);
                        form.SetPaymentRequired(category.IsPaid);
                        form.SetCost(category.Cost);
                        form.SetIconImage(category.Icon);
                        form.SetScreenshotImage(category.Screenshot);
                        form.SetIsPublic(category.IsPublic);
                        form.SetIsFeatured(category.IsFeatured);
                    }

                    form.SetTrialShapesPerCategory(category.TrialShapesPerCategory);
                }

                form.SetReadOnly(category.IsReadOnly ? true : this.IsModificationBlocked(category));

                // Refreshing the icon and the screenshot when they are loaded lazily:
                EventHandler<PropertiesChangedEventArgs<CategoryProperty>> handler =
                    (sender2, e2) =>
                    {
                        ControlUtils.ExecuteThreadSafeAsync(this, () =>
                        {
                            if (e2.Properties.Contains(CategoryProperty.Icon))
                            {
                                if (!form.IsIconImageOwned())
                                {
                                    form.SetIconImage(category.Icon);
                                }
                            }
                            else if (e2.Properties.Contains(CategoryProperty.Screenshot) && !form.IsScreenshotImageOwned())
                            {
                                form.SetScreenshotImage(category.Screenshot);
                            }
                        });
                    };

                category.PropertiesChanged += handler;

                try
                {
                    if (form.ShowDialog(this) == DialogResult.OK)
                    {
                        var properties = new Dictionary<CategoryProperty, object>();

                        if (form.GetCategoryName() != category.Name)
                        {
                            properties.Add(CategoryProperty.Name, form.GetCategoryName());
                        }

                        if (form.GetIconSize() != category.ShapeIconSize)
                        {
                            properties.Add(CategoryProperty.IconSize, form.GetIconSize());
                        }

                        if (form.GetShowShapeNames() != category.ShowShapeNames)
                        {
                            properties.Add(CategoryProperty.ShowShapeNames, form.GetShowShapeNames());
                        }

                        if (form.GetSortKey() != category.SortKey)
                        {
                            properties.Add(CategoryProperty.SortKey, form.GetSortKey());
                        }

                        if (form.GetShowCategoryFields())
                        {
                            if (form.GetShowDetailFields())
                            {
                                if (form.GetSlug() != category.Slug)
                                {
                                    properties.Add(CategoryProperty.Slug, form.GetSlug());
                                }

                                if (form.GetAuthor() != category.Author)
                                {
                                    properties.Add(CategoryProperty.Author, form.GetAuthor());
                                }

                                if (form.GetAuthorWebsite() != category.AuthorWebsite)
                                {
                                    properties.Add(CategoryProperty.AuthorWebsite, form.GetAuthorWebsite());
                                }

                                if (form.GetLicense() != category.License)
                                {
                                    properties.Add(CategoryProperty.License, form.GetLicense());
                                }

                                if (form.GetLicenseLink() != category.LicenseLink)
                                {
                                    properties.Add(CategoryProperty.LicenseLink, form.GetLicenseLink());
                                }

                                if (form.GetDescription() != category.Description)
                                {
                                    properties.Add(CategoryProperty.Description, form.GetDescription());
                                }

                                string tags = form.GetTags();
                                if (tags != category.Tags)
                                {
                                    properties.Add(CategoryProperty.Tags, tags);
                                }

                                if (form.GetPaymentRequired() != category.IsPaid)
                                {
                                    properties.Add(CategoryProperty.IsPaid, form.GetPaymentRequired());
                                }

                                if (form.GetCost() != category.Cost)
                                {
                                    properties.Add(CategoryProperty.Cost, form.GetCost());
                                }

                                if (form.IsIconImageOwned())
                                {
                                    properties.Add(CategoryProperty.Icon, form.GetIconImage());
                                }

                                if (form.IsScreenshotImageOwned())
                                {
                                    properties.Add(CategoryProperty.Screenshot, form.GetScreenshotImage());
                                }

                                if (form.GetIsPublic() != category.IsPublic)
                                {
                                    properties.Add(CategoryProperty.IsPublic, form.GetIsPublic());
                                }

                                if (form.GetIsFeatured() != category.IsFeatured)
                                {
                                    properties.Add(CategoryProperty.IsFeatured, form.GetIsFeatured());
                                }
                            }

                            if (form.GetTrialShapesPerCategory() != category.TrialShapesPerCategory)
                            {
                                properties.Add(CategoryProperty.TrialShapesPerCategory, form.GetTrialShapesPerCategory());
                            }
                        }

                        if (properties.Count > 0)
                        {
                            // Updating category:
                            this.ChangeCategory(control, properties);

                            this.PerformLayout();
                            this.Invalidate();

                            this.ScrollIntoView(control);
                        }
                    }

                    this.Focus();
                }
                finally
                {
                    category.PropertiesChanged -= handler;
                }
            }
        }

        /// <summary>
        /// Shows the settings dialog for the specified shape.
        /// </summary>
        /// <param name="button">The shape button.</param>
        private void ShowShapeSettings(ShapeButton button)
        {
            IShape shape = button.GetShape();

            using (var form = new ShapeSettingsForm(false))
            {
                form.SetName(shape.Name);
                form.SetIconSize(shape.Category.ShapeIconSize);
                form.SetIcon(shape.Icon);
                form.SetTags(shape.Tags);
                form.SetExtraValue(shape.EditShapeName);
                form.SetReadOnly(shape.IsReadOnly ? true : this.IsModificationBlocked(shape.Category));

                // Refreshing the icon when it is loaded lazily:
                EventHandler<PropertiesChangedEventArgs<ShapeProperty>> handler =
                    (sender2, e2) =>
                    {
                        if (e2.Properties.Contains(ShapeProperty.Icon))
                        {
                            ControlUtils.ExecuteThreadSafeAsync(this, () =>
                            {
                                if (!form.IsIconOwned())
                                {
                                    form.SetIcon(shape.Icon);
                                }
                            });
                        }
                    };

                shape.PropertiesChanged += handler;

                try
                {
                    if (form.ShowDialog(this) == DialogResult.OK)
                    {
                        var properties = new Dictionary<ShapeProperty, object>();

                        if (form.GetName() != shape.Name)
                        {
                            properties.Add(ShapeProperty.Name, form.GetName());
                        }

                        if (form.IsIconOwned())
                        {
                            properties.Add(ShapeProperty.Icon, form.GetIcon());
                        }

                        string tags = form.GetTags();
                        if (tags != shape.Tags)
                        {
                            properties.Add(ShapeProperty.Tags, tags);
                        }

                        string editShapeName = form.GetExtraValue();
                        if (editShapeName != shape.EditShapeName)
                        {
                            properties.Add(ShapeProperty.EditShapeName, editShapeName);
                        }

                        if (properties.Count > 0)
                        {
                            // Updating shape:
                            this.ChangeShape(button, properties, null);

                            this.PerformLayout();
                            this.Invalidate();

                            this.ScrollIntoView(button);
                        }
                    }

                    this.Focus();
                }
                finally
                {
                    shape.PropertiesChanged -= handler;
                }
            }
        }

        /// <summary>
        /// Selects the specified category and starts renaming it.
        /// </summary>
        /// <param name="category">The category.</param>
        private void RevealAndRenameCategory(ICategory category)
        {
            CategoryControl categoryControl = this.GetCategoryControl(category);
            if (categoryControl != null)
            {
                this.SetSelectedElement(categoryControl.GetHeader());
                this.BeginCategoryRename(categoryControl);
            }
        }

        /// <summary>
        /// Selects the specified shape and starts renaming it.
        /// </summary>
        /// <param name="shape">The shape.</param>
        private void RevealAndRenameShape(IShape shape)
        {
            ShapeButton button = this.GetShapeButton(shape);
            if (button != null)
            {
                this.SetSelectedElement(button);
                this.RenameShape(button);
            }
        }

        /// <summary>
        /// Shows the rename text box for the specified shape button.
        /// </summary>
        /// <param name="button">The <see cref="ShapeButton" /> to request renaming for.</param>
        private void BeginShapeRename(ShapeButton button)
        {
            if (button.GetShape().IsReadOnly)
            {
                Dialogs.ShowInfoMessageBox(this, Strings.RenameShapeFailureReadOnly);
                return;
            }

            if (this.IsModificationBlocked(button.GetShape().Category))
            {
                this.RaiseOperationBlocked();
                return;
            }

            if (button.GetHostControl() == this && button.IsEffectivelyEnabled())
            {
                this.renamedElement = button;
                this.renameTextBox.Bounds = this.boundsCalculator.GetTextEditRectangle(button.GetContentRectangle(), button.GetShape(), this.scaleFactor);
                this.renameTextBox.Text = button.GetShape().Name;
                this.renameTextBox.SelectAll();
                this.renameTextBox.Show();
                this.renameTextBox.Focus();
            }
        }

        /// <summary>
        /// Shows the rename text box for the specified category control.
        /// </summary>
        /// <param name="category">The <see cref="CategoryControl" /> to request renaming for.</param>
        private void BeginCategoryRename(CategoryControl category)
        {
            if (category.GetCategory().IsReadOnly)
            {
                Dialogs.ShowInfoMessageBox(this, Strings.RenameCategoryFailureReadOnly);
                return;
            }

            if (this.IsModificationBlocked(category.GetCategory()))
            {
                this.RaiseOperationBlocked();
                return;
            }

            if (category.GetHostControl() == this && category.IsEffectivelyEnabled() && category.GetHeader().IsEffectivelyEnabled())
            {
                this.renamedElement = category.GetHeader();
                this.renameTextBox.Bounds = this.boundsCalculator.GetTextEditRectangle(category.GetHeader().GetContentRectangle());
                this.renameTextBox.Text = category.GetCategory().Name;
                this.renameTextBox.SelectAll();
                this.renameTextBox.Show();
                this.renameTextBox.Focus();
            }
        }

        /// <summary>
        /// Renames the specified shape inline or shows its settings dialog.
        /// </summary>
        /// <param name="button">The <see cref="ShapeButton" /> to request renaming for.</param>
        private void RenameShape(ShapeButton button)
        {
            if (button.GetShape().IsReadOnly)
            {
                Dialogs.ShowInfoMessageBox(this, Strings.RenameShapeFailureReadOnly);
                return;
            }

            if (this.IsModificationBlocked(button.GetShape().Category))
            {
                this.RaiseOperationBlocked();
                return;
            }

            if (button.GetShape().ShowName || (int)button.GetShape().IconSize > 32)
            {
                // Rename:
                this.BeginShapeRename(button);
                return;
            }

            // Shape properties dialog:
            this.ShowShapeSettings(button);
        }

        /// <summary>
        /// Requests a new root category to be created.
        /// </summary>
        /// <param name="reveal">if set to <c>true</c> select and rename the category after creation.</param>
        /// <returns>New category or null if it couldn't be created.</returns>
        private ICategory AddRootCategory(bool reveal)
        {
            // Checking if addition is allowed:
            if (this.shapeLibrary.IsReadOnly)
            {
                Dialogs.ShowInfoMessageBox(this, Strings.CannotAddToReadOnlyShapeLibrary);
                return null;
            }

            ICategory category = null;
            IRequest<ICategory> request = this.shapeLibrary.AddCategory();

            if (this.shapeLibrary is IOnlineShapeLibrary)
            {
                category = this.ExecuteRequestForResult(request, Strings.AddCategoryStatus, Strings.AddCategoryFailure, null, false);
            }
            else
            {
                category = this.ExecuteRequest(request, Strings.AddCategoryFailure, null);
            }

            if (reveal)
            {
                Application.DoEvents();
                if (category != null)
                {
                    this.RevealAndRenameCategory(category);
                }
            }

            return category;
        }

        /// <summary>
        /// Requests a new subcategory to be created.
        /// </summary>
        /// <param name="parentCategory">The parent category.</param>
        private void AddSubCategory(ICategory parentCategory)
        {
            // Checking if addition is allowed:
            if (parentCategory.IsReadOnly)
            {
                Dialogs.ShowInfoMessageBox(this, Strings.CannotAddToReadOnlyShapeLibrary);
                return;
            }

            if (this.IsModificationBlocked(parentCategory))
            {
                this.RaiseOperationBlocked();
                return;
            }

            ICategory category = null;
            IRequest<ICategory> request = parentCategory.AddCategory();

            if (parentCategory.ShapeLibrary is IOnlineShapeLibrary)
            {
                category = this.ExecuteRequestForResult(request, Strings.AddCategoryStatus, Strings.AddCategoryFailure, null, false);
            }
            else
            {
                category = this.ExecuteRequest(request, Strings.AddCategoryFailure, null);
            }

            Application.DoEvents();
            if (category != null)
            {
                this.RevealAndRenameCategory(category);
            }
        }

        /// <summary>
        /// Determines whether the category from the clipboard can be pasted into the root of the specified shape library.
        /// </summary>
        /// <param name="library">The destination shape library.</param>
        /// <returns>True if the category can be pasted; otherwise, false.</returns>
        private bool CanPasteCategory(IShapeLibrary library)
        {
            if (this.shapeLibrary == null || library == null)
            {
                return false;
            }

            bool cut;
            ICategory sourceCategory = this.shapeLibrary.Clipboard.GetCategory(out cut);
            if (sourceCategory == null)
            {
                return false;
            }

            // Ensuring target library is not in read-only state:
            if (library.IsReadOnly)
            {
                return false;
            }

            // Ensuring source category can be deleted:
            if (cut && sourceCategory.IsReadOnly)
            {
                return false;
            }

            // Preventing cutting root category into its own library which effectively makes no sense:
            if (cut && library == sourceCategory.ShapeLibrary && sourceCategory.ParentCategory == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the category from the clipboard can be pasted into the specified destination category.
        /// </summary>
        /// <param name="category">Destination category.</param>
        /// <returns>True if the category can be pasted into <paramref name="category"/>; otherwise, false.</returns>
        private bool CanPasteCategory(ICategory category)
        {
            if (this.shapeLibrary == null || category == null)
            {
                return false;
            }

            bool cut;
            ICategory sourceCategory = this.shapeLibrary.Clipboard.GetCategory(out cut);
            if (sourceCategory == null)
            {
                return false;
            }

            // Ensuring target category is not in read-only state:
            if (category.IsReadOnly)
            {
                return false;
            }

            // Ensuring source category can be deleted:
            if (cut && sourceCategory.IsReadOnly)
            {
                return false;
            }

            // Preventing cutting category into same parent which effectively makes no sense:
            if (cut && sourceCategory.ParentCategory == category)
            {
                return false;
            }

            // Preventing pasting a category into itself or its descendants:
            if (category == sourceCategory || category.IsDescendantOf(sourceCategory))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the shape from the clipboard can be pasted into the specified destination category.
        /// </summary>
        /// <param name="category">Destination category.</param>
        /// <returns>True if the shape can be pasted into <paramref name="category" />; otherwise, false.</returns>
        private bool CanPasteShape(ICategory category)
        {
            if (this.shapeLibrary == null || category == null)
            {
                return false;
            }

            bool cut;
            IShape sourceShape = this.shapeLibrary.Clipboard.GetShape(out cut);
            if (sourceShape == null)
            {
                return false;
            }

            // Ensuring target category is not in read-only state:
            if (category.IsReadOnly)
            {
                return false;
            }

            // Ensuring source shape can be deleted:
            if (cut && sourceShape.IsReadOnly)
            {
                return false;
            }

            // Preventing cutting shape into same category which effectively makes no sense:
            if (cut && sourceShape.Category == category)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Pastes the category from the clipboard into the root of the specified shape library.
        /// </summary>
        /// <param name="library">The shape library that is pasted into.</param>
        /// <returns><c>true</c> if category is pasted; otherwise, <c>false</c>.</returns>
        private bool PasteCategory(IShapeLibrary library)
        {
            bool cut;
            ICategory category = this.shapeLibrary.Clipboard.GetCategory(out cut);

            if (category != null)
            {
                if (!this.CanPasteCategory(library))
                {
                    return false;
                }

                if (this.IsModificationBlocked(category))
                {
                    this.RaiseOperationBlocked();
                    return false;
                }

                IRequest<ICategory> request;
                if (cut)
                {
                    // Move category and all its child shapes to shape library root.
                    request = category.MoveTo(library);
                }
                else
                {
                    // Copy category and all its child shapes to shape library root.
                    request = category.CopyTo(library, null, false);
                }

                request = new RequestWithProgressManager<ICategory>(request);

                if (library is IOnlineShapeLibrary)
                {
                    // Suppressing synchronization during copy operation:
                    ((IOnlineShapeLibrary)library).SuspendUpdate();
                }

                this.RaiseItemPasting(category, library);

                ICategory newCategory;
                try
                {
                    newCategory = this.ExecuteRequestForResult(request, Strings.PasteCategoryStatus, Strings.PasteCategoryFailure, null, false);
                }
                finally
                {
                    if (library is IOnlineShapeLibrary)
                    {
                        ((IOnlineShapeLibrary)library).ResumeUpdate();
                    }

                    this.RaiseItemPasted(category, library);
                }

                Application.DoEvents();
                if (newCategory != null)
                {
                    this.RevealCategory(newCategory);

                    if (cut)
                    {
                        // Clearing in-memory clipboard:
                        this.shapeLibrary.Clipboard.Clear();
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Pastes the category from the clipboard into the specified category.
        /// </summary>
        /// <param name="category">The category that is pasted into.</param>
        /// <returns><c>true</c> if category is pasted; otherwise, <c>false</c>.</returns>
        private bool PasteCategory(ICategory category)
        {
            bool cut;
            ICategory sourceCategory = this.shapeLibrary.Clipboard.GetCategory(out cut);

            if (sourceCategory != null)
            {
                if (!this.CanPasteCategory(category))
                {
                    return false;
                }

                if (this.IsModificationBlocked(category) || this.IsModificationBlocked(sourceCategory))
                {
                    this.RaiseOperationBlocked();
                    return false;
                }

                IRequest<ICategory> request;
                if (cut)
                {
                    request = sourceCategory.MoveTo(category);
                }
                else
                {
                    request = sourceCategory.CopyTo(category, null);
                }

                request = new RequestWithProgressManager<ICategory>(request);

                if (category.ShapeLibrary is IOnlineShapeLibrary)
                {
                    // Suppressing synchronization during copy operation:
                    ((IOnlineShapeLibrary)category.ShapeLibrary).SuspendUpdate();
                }

                ICategory newCategory;
                try
                {
                    newCategory = this.ExecuteRequestForResult(request, Strings.PasteCategoryStatus, Strings.PasteCategoryFailure, null, false);
                }
                finally
                {
                    if (category.ShapeLibrary is IOnlineShapeLibrary)
                    {
                        ((IOnlineShapeLibrary)category.ShapeLibrary).ResumeUpdate();
                    }

                    this.RaiseItemPasted(sourceCategory, category);
                }

                Application.DoEvents();
                if (newCategory != null)
                {
                    this.RevealCategory(newCategory);

                    if (cut)
                    {
                        // Clearing in-memory clipboard:
                        this.shapeLibrary.Clipboard.Clear();
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Pastes the shape from the clipboard into the specified category.
        /// </summary>
        /// <param name="category">The category that the shape is pasted into.</param>
        /// <returns><c>true</c> if the shape is pasted; otherwise, <c>false</c>.</returns>
        private bool PasteShape(ICategory category)
        {
            bool cut;
            IShape shape = this.shapeLibrary.Clipboard.GetShape(out cut);

            if (shape != null)
            {
                if (!this.CanPasteShape(category))
                {
                    return false;
                }

                if (this.IsModificationBlocked(category) || this.IsModificationBlocked(shape.Category))
                {
                    this.RaiseOperationBlocked();
                    return false;
                }

                IRequest<IShape> request;
                if (cut)
                {
                    request = shape.MoveTo(category);
                }
                else
                {
                    request = shape.CopyTo(category);
                }

                this.RaiseItemPasting(shape, category);

                IShape newShape;
                try
                {
                    if (category is IOnlineCategory || shape is IOnlineShape)
                    {
                        // There is network traffic, showing progress:
                        request = new RequestWithProgressManager<IShape>(request);

                        // Suppressing synchronization during copy operation:
                        if (category.ShapeLibrary is IOnlineShapeLibrary)
                        {
                            ((IOnlineShapeLibrary)category.ShapeLibrary).SuspendUpdate();
                        }

                        try
                        {
                            newShape = this.ExecuteRequestForResult(request, Strings.PasteShapeStatus, Strings.PasteShapeFailure, null, false);
                        }
                        finally
                        {
                            if (category.ShapeLibrary is IOnlineShapeLibrary)
                            {
                                ((IOnlineShapeLibrary)category.ShapeLibrary).ResumeUpdate();
                            }
                        }
                    }
                    else
                    {
                        // No network traffic at all:
                        newShape = this.ExecuteRequest(request, Strings.PasteShapeFailure, null);
                    }
                }
                finally
                {
                    this.RaiseItemPasted(shape, category);
                }

                Application.DoEvents();
                if (newShape != null)
                {
                    this.RevealShape(newShape);

                    if (cut)
                    {
                        // Clearing in-memory clipboard:
                        this.shapeLibrary.Clipboard.Clear();
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the control associated with the specified category.
        /// </summary>
        /// <param name="category">The category to get control for.</param>
        /// <returns>A <see cref="CategoryControl" /> object or <c>null</c>.</returns>
        private CategoryControl GetCategoryControl(ICategory category)
        {
            CategoryControl result = null;

            if (category.ParentCategory == null)
            {
                this.categoryControls.Value.TryGetValue(category, out result);
            }
            else
            {
                CategoryControl parent = this.GetCategoryControl(category.ParentCategory);
                if (parent != null)
                {
                    result = parent.FindCategoryControl(category);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a shape button for the specified shape.
        /// </summary>
        /// <param name="shape">The shape to get the button for.</param>
        /// <returns>Related shape button or <c>null</c>.</returns>
        private ShapeButton GetShapeButton(IShape shape)
        {
            CategoryControl categoryControl = this.GetCategoryControl(shape.Category);
            if (categoryControl != null)
            {
                return categoryControl.FindShapeButton(shape);
            }

            return null;
        }

        /// <summary>
        /// Deletes the shape from the library.
        /// </summary>
        /// <param name="button">The <see cref="ShapeButton" /> to delete the shape of.</param>
        private void DeleteShape(ShapeButton button)
        {
            if (button.GetShape().IsReadOnly)
            {
                Dialogs.ShowInfoMessageBox(this, Strings.RemoveShapeFailureReadOnly);
                return;
            }

            if (this.IsModificationBlocked(button.GetShape().Category))
            {
                this.RaiseOperationBlocked();
                return;
            }

            if (Dialogs.ShowQuestionMessageBox(this, string.Format(Strings.RemoveShapeConfirmation, button.GetShape().Name), MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                IRequest<bool> request = button.GetShape().Category.RemoveShape(button.GetShape());

                if (button.GetShape().Category.ShapeLibrary is IOnlineShapeLibrary)
                {
                    // Server request in progress, showing progress:
                    button.SetHighlighted();
                    try
                    {
                        this.ExecuteRequestForResult(request, Strings.RemoveShapeStatus, Strings.RemoveShapeFailure, null, false);
                    }
                    finally
                    {
                        button.ClearHighlighted();
                    }
                }
                else
                {
                    // No server request, not showing progress:
                    this.ExecuteRequest(request, Strings.RemoveShapeFailure, null);
                }

                Application.DoEvents();
            }
        }

        /// <summary>
        /// Deletes the specified category.
        /// </summary>
        /// <param name="category">The category control to delete.</param>
        private void DeleteCategory(CategoryControl category)
        {
            if (category.GetCategory().IsReadOnly)
            {
                Dialogs.ShowInfoMessageBox(this, Strings.RemoveCategoryFailureReadOnly);
                return;
            }

            if (category.GetCategory().RootCategory != category.GetCategory() && this.IsModificationBlocked(category.GetCategory()))
            {
                this.RaiseOperationBlocked();
                return;
            }

            if (Dialogs.ShowQuestionMessageBox(this, string.Format(Strings.RemoveCategoryConfirmation, category.GetCategory().Name), MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                IRequest<bool> request;
                if (category.GetCategory().ParentCategory != null)
                {
                    request = category.GetCategory().ParentCategory.RemoveCategory(category.GetCategory());
                }
                else
                {
                    request = category.GetCategory().ShapeLibrary.RemoveCategory(category.GetCategory());
                }

                if (category.GetCategory().ShapeLibrary is IOnlineShapeLibrary)
                {
                    category.BeginHighlight();

                    try
                    {
                        this.ExecuteRequestForResult(request, Strings.RemoveCategoryStatus, Strings.RemoveCategoryFailure, null, false);
                    }
                    finally
                    {
                        category.EndHighlight();
                    }
                }
                else
                {
                    this.ExecuteRequest(request, Strings.RemoveCategoryFailure, null);
                }

                Application.DoEvents();
            }
        }

        /// <summary>
        /// Expands all categories in shape library.
        /// </summary>
        private void ExpandAll()
        {
            var library = this.shapeLibrary;

            if (library == null)
            {
                return;
            }

            Cursor.Current = Cursors.WaitCursor;
            try
            {
                library.ExpandAll();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Collapses all categories in shape library.
        /// </summary>
        private void CollapseAll()
        {
            var library = this.shapeLibrary;

            if (library == null)
            {
                return;
            }

            Cursor.Current = Cursors.WaitCursor;
            try
            {
                library.CollapseAll();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Expands all categories in category.
        /// </summary>
        /// <param name="category">Category to expand.</param>
        private void ExpandAll(ICategory category)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                category.ExpandAll();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Collapses all categories in category.
        /// </summary>
        /// <param name="category">Category to collapse.</param>
        private void CollapseAll(ICategory category)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                category.CollapseAll();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Exports the specified category into a file.
        /// </summary>
        /// <param name="categoryControl">The category to export.</param>
        private void ExportCategory(CategoryControl categoryControl)
        {
            this.InitializeSaveFileDialog();
            string fileName = Utils.GenerateFileName(categoryControl.GetCategory().Name, ".pmst");
            this.saveFileDialog.FileName = fileName;

            DialogResult result;
            int threadDpiAwarenessContext = Utils.SetThreadDpiAwarenessContext(DpiAwarenessContextPerMonitorAwareV2);
            try
            {
                result = this.saveFileDialog.ShowDialog(this);
            }
            finally
            {
                if (threadDpiAwarenessContext != 0)
                {
                    Utils.SetThreadDpiAwarenessContext(threadDpiAwarenessContext);
                }
            }

            if (result == DialogResult.OK)
            {
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    categoryControl.GetCategory().Export(this.saveFileDialog.FileName);
                }
                catch (Exception e)
                {
                    Logger.Error("Pmst export", e);
                    Dialogs.ShowErrorMessageBox(this, e, Strings.ExportCategoryFailure);
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }

            this.Focus();
        }

        /// <summary>
        /// Shows a message box for an error.
        /// </summary>
        /// <param name="exception">The exception to show.</param>
        /// <param name="prefix">The optional message to use in the message box (<c>null</c> for <see cref="Strings.ServerAccessFailure" />).</param>
        private void ShowErrorMessage(Exception exception, string prefix)
        {
            if (exception is RequestAbortedException)
            {
                // No error in case of requested abort:
                return;
            }

            if (prefix == null)
            {
                prefix = Strings.ServerAccessFailure;
            }

            Logger.Error(prefix, exception);

            string message = prefix;

            if (exception is FasooDrmException)
            {
                message = message + Strings.CommaSeparator + string.Format(Strings.FasooDrmDetected, Consts.AppName);
            }

            ControlUtils.ExecuteThreadSafe(this, () => Dialogs.ShowErrorMessageBox(this, exception, message));

            if (exception is WebApiServerException)
            {
                // Critical server errors - scheduling update:
                WebApiServerException serverException = (WebApiServerException)exception;
                if (serverException.Error == WebApiServerError.LibraryOwnershipViolation ||
                    serverException.Error == WebApiServerError.ShapeLibraryNotFound ||
                    serverException.Error == WebApiServerError.InvalidPasswordAccessDenied ||
                    serverException.Error == WebApiServerError.InvalidPasswordUpdatePassword ||
                    serverException.Error == WebApiServerError.WriteAccessDenied)
                {
                    IOnlineShapeLibrary onlineShapeLibrary = this.shapeLibrary as IOnlineShapeLibrary;
                    if (onlineShapeLibrary != null)
                    {
                        onlineShapeLibrary.ScheduleUpdate(true);
                    }
                }
            }
        }

        /// <summary>
        /// Executes a specific request and shows a failure message if it fails.
        /// </summary>
        /// <param name="request">The request to execute.</param>
        /// <param name="errorTextFormat">The text of the dialog in case of an error.</param>
        /// <param name="onError">The additional action to perform on error.</param>
        private void ExecuteRequest(IRequest request, string errorTextFormat, Action<Exception> onError)
        {
            try
            {
                request.Execute();
            }
            catch (Exception e)
            {
                Logger.Error(errorTextFormat, e);
                if (onError != null)
                {
                    onError(e);
                }

                string message = errorTextFormat;

                if (e is FasooDrmException)
                {
                    message = string.Concat(message, Strings.CommaSeparator, string.Format(Strings.FasooDrmDetected, Consts.AppName));
                }

                Dialogs.ShowErrorMessageBox(this, message, string.Empty);
            }
        }

        /// <summary>
        /// Executes a specific item request and shows a failure message if it fails.
        /// </summary>
        /// <typeparam name="T">The type of the request result.</typeparam>
        /// <param name="request">The request to execute.</param>
        /// <param name="errorTextFormat">The text of the dialog in case of an error.</param>
        /// <param name="onError">The additional action to perform on error.</param>
        /// <returns>The result of executing <c>request</c>, or the default value.</returns>
        private T ExecuteRequest<T>(IRequest<T> request, string errorTextFormat, Action<Exception> onError)
        {
            try
            {
                return request.Execute();
            }
            catch (Exception e)
            {
                Logger.Error(errorTextFormat, e);
                string message = errorTextFormat;

                if (e is FasooDrmException)
                {
                    message = string.Concat(message, Strings.CommaSeparator, string.Format(Strings.FasooDrmDetected, Consts.AppName));
                }

                Dialogs.ShowErrorMessageBox(this, message, string.Empty);
            }

            return default(T);
        }

        /// <summary>
        /// Changes the shape properties.
        /// </summary>
        /// <param name="button">The shape's button.</param>
        /// <param name="properties">The properties.</param>
        /// <param name="onComplete">The action to perform when the request completes.</param>
        private void ChangeShape(ShapeButton button, Dictionary<ShapeProperty, object> properties, Action onComplete)
        {
            Action newComplete = onComplete;
            if (properties.Count == 0)
            {
                return;
            }

            IRequest request = button.GetShape().SetProperties(properties);
            request.Complete += (sender, e) =>
            {
                if (newComplete != null)
                {
                    newComplete();
                }
            };

            if (button.GetShape().Category.ShapeLibrary is IOnlineShapeLibrary)
            {
                button.SetHighlighted();
                try
                {
                    this.ExecuteRequestWithProgress(request, Strings.UpdateShapeStatus, Strings.UpdateShapeFailure, null, false);
                }
                finally
                {
                    button.ClearHighlighted();
                }

                this.Refresh();
                return;
            }

            this.ExecuteRequest(request, Strings.UpdateShapeFailure, null);
        }

        /// <summary>
        /// Changes the name of the shape.
        /// </summary>
        /// <param name="button">The shape's button.</param>
        /// <param name="name">The new name.</param>
        private void ChangeShapeName(ShapeButton button, string name)
        {
            if (name == button.GetShape().Name)
            {
                return;
            }

            ShapeButton sender = button;
            var properties = new Dictionary<ShapeProperty, object>();
            properties.Add(ShapeProperty.Name, name);
            this.ChangeShape(sender, properties, null);
        }

        /// <summary>
        /// Changes the category properties.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="properties">The properties.</param>
        private void ChangeCategory(CategoryControl control, Dictionary<CategoryProperty, object> properties)
        {
            if (properties.Count == 0)
            {
                return;
            }

            IRequest request = control.GetCategory().SetProperties(properties);

            if (control.GetCategory().ShapeLibrary is IOnlineShapeLibrary)
            {
                control.BeginHighlight();
                try
                {
                    this.ExecuteRequestWithProgress(request, Strings.UpdateCategoryStatus, Strings.UpdateCategoryFailure, null, false);
                }
                finally
                {
                    control.EndHighlight();
                }

                this.Refresh();
                return;
            }

            this.ExecuteRequest(request, Strings.UpdateCategoryFailure, null);
        }

        /// <summary>
        /// Changes the name of the category.
        /// </summary>
        /// <param name="control">The category control.</param>
        /// <param name="name">The new name.</param>
        private void ChangeCategoryName(CategoryControl control, string name)
        {
            if (name == control.GetCategory().Name)
            {
                return;
            }

            CategoryControl sender = control;
            var properties = new Dictionary<CategoryProperty, object>();
            properties.Add(CategoryProperty.Name, name);
            this.ChangeCategory(sender, properties);
        }

        /// <summary>
        /// Adds the shape provided by the shape data requested event to the specified category.
        /// </summary>
        /// <param name="category">The category to add the shape to.</param>
        private void AddShape(ICategory category)
        {
            if (category.IsReadOnly)
            {
                Dialogs.ShowInfoMessageBox(this, Strings.CannotAddToReadOnlyShapeLibrary);
                return;
            }

            if (this.IsModificationBlocked(category))
            {
                this.RaiseOperationBlocked();
                return;
            }

            try
            {
                IShape shape = null;
                ShapeDataRequestedEventArgs shapeData = this.RaiseShapeDataRequested();
                if (shapeData.Data != null && shapeData.Screenshot != null)
                {
                    Image icon = Utils.ScaleDownImage(shapeData.Screenshot, new Size(96, 96));
                    IRequest<IShape> request = category.AddShape(icon, shapeData.Screenshot, shapeData.Data, shapeData.DataFormat, string.Empty, shapeData.Position, null, string.Empty);
                    request.Complete += (sender, e) => ControlUtils.ExecuteThreadSafe(this, () =>
                    {
                        shapeData.Screenshot.Dispose();
                        icon.Dispose();
                    });

                    if (category.ShapeLibrary is IOnlineShapeLibrary)
                    {
                        shape = this.ExecuteRequestForResult(request, Strings.AddShapeStatus, Strings.AddShapeFailure, null, false);
                    }
                    else
                    {
                        shape = this.ExecuteRequest(request, Strings.AddShapeFailure, null);
                    }
                }

                Application.DoEvents();
                if (shape != null)
                {
                    this.RevealAndRenameShape(shape);
                }
            }
            catch (Exception e)
            {
                Logger.Error(string.Empty, e);
                Dialogs.ShowErrorMessageBox(this, e, Strings.AddShapeFailure);
            }
        }

        /// <summary>
        /// Adds the shapes provided by the shapes data requested event to the specified category.
        /// </summary>
        /// <param name="category">The category to add the shapes to.</param>
        private void AddShapes(ICategory category)
        {
            if (category.IsReadOnly)
            {
                Dialogs.ShowInfoMessageBox(this, Strings.CannotAddToReadOnlyShapeLibrary);
                return;
            }

            if (this.IsModificationBlocked(category))
            {
                this.RaiseOperationBlocked();
                return;
            }

            string baseName = Strings.ShapeDefaultName;
            using (AddShapesForm form = new AddShapesForm())
            {
                form.BaseName = baseName;
                try
                {
                    if (form.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }

                    baseName = form.BaseName;
                }
                finally
                {
                    this.Focus();
                }
            }

            try
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    foreach (ShapeDataRequestedEventArgs shapeData in this.RaiseShapesDataRequested())
                    {
                        if (shapeData.Data != null && shapeData.Screenshot != null)
                        {
                            Image icon = Utils.ScaleDownImage(shapeData.Screenshot, new Size(96, 96));
                            string name = baseName;
                            if (!string.IsNullOrEmpty(name))
                            {
                                if (!string.IsNullOrEmpty(shapeData.Name))
                                {
                                    TemplateEngine template = new TemplateEngine(name);
                                    template.SetValue(string.Empty, shapeData.Name);
                                    name = template.Text;
                                }

                                name = category.GenerateShapeName(name);
                            }
                            else
                            {
                                name = null;
                            }

                            IRequest<IShape> request = category.AddShape(icon, shapeData.Screenshot, shapeData.Data, shapeData.DataFormat, string.Empty, shapeData.Position, name, string.Empty);
                            request.Complete += (sender, e) => ControlUtils.ExecuteThreadSafe(this, () =>
                            {
                                shapeData.Screenshot.Dispose();
                                icon.Dispose();
                            });

                            if (category.ShapeLibrary is IOnlineShapeLibrary)
                            {
                                this.ExecuteRequestForResult(request, Strings.AddShapeStatus, Strings.AddShapeFailure, null, false);
                            }
                            else
                            {
                                this.ExecuteRequest(request, Strings.AddShapeFailure, null);
                            }
                        }
                    }
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
            catch (Exception e)
            {
                Logger.Error(string.Empty, e);
                Dialogs.ShowErrorMessageBox(this, e, Strings.AddShapesFailure);
            }
        }

        /// <summary>
        /// Replaces the contents of the specified shape with the shape provided by the shape data requested event.
        /// </summary>
        /// <param name="button">The shape button.</param>
        private void UpdateShape(ShapeButton button)
        {
            if (button.GetShape().IsReadOnly)
            {
                Dialogs.ShowInfoMessageBox(this, Strings.UpdateShapeFailureReadOnly);
                return;
            }

            if (this.IsModificationBlocked(button.GetShape().Category))
            {
                this.RaiseOperationBlocked();
                return;
            }

            try
            {
                ShapeDataRequestedEventArgs shapeData = this.RaiseShapeDataRequested();
                if (shapeData.Data != null && shapeData.Screenshot != null)
                {
                    Image icon = Utils.ScaleDownImage(shapeData.Screenshot, new Size(96, 96));
                    ShapeButton sender = button;
                    var properties = new Dictionary<ShapeProperty, object>();
                    properties.Add(ShapeProperty.Position, shapeData.Position);
                    properties.Add(ShapeProperty.Icon, icon);
                    properties.Add(ShapeProperty.Screenshot, shapeData.Screenshot);
                    properties.Add(ShapeProperty.Data, shapeData.Data);
                    properties.Add(ShapeProperty.DataFormat, shapeData.DataFormat);
                    this.ChangeShape(sender, properties, () => ControlUtils.ExecuteThreadSafe(this, () =>
                    {
                        shapeData.Screenshot.Dispose();
                        icon.Dispose();
                    }));
                }
            }
            catch (Exception e)
            {
                Logger.Error(string.Empty, e);
                Dialogs.ShowErrorMessageBox(this, e, Strings.UpdateShapeFailure);
            }
        }

        /// <summary>
        /// Shows the import progress, opening the progress dialog if the import takes long.
        /// </summary>
        /// <param name="progress">The progress of the current file.</param>
        /// <param name="fileName">The current file name (empty for images).</param>
        /// <param name="index">The index of the current file.</param>
        /// <param name="count">The number of files.</param>
        /// <param name="elapsed">The elapsed time.</param>
        /// <param name="progressForm">The progress dialog, if already opened.</param>
        /// <param name="abortAction">The action aborting the import.</param>
        private void ShowImportProgress(double progress, string fileName, int index, int count, TimeSpan elapsed, ref ProgressForm progressForm, Action abortAction)
        {
            int percent = (int)(((float)index / count + 1f / count * progress) * 99d);

            if (progressForm == null)
            {
                if ((elapsed.TotalMilliseconds > 500 && percent <= 50) || (elapsed.TotalMilliseconds > 1000 && percent <= 60) || (elapsed.TotalMilliseconds > 2000 && percent <= 70) || elapsed.TotalMilliseconds > 3000)
                {
                    progressForm = new ProgressForm();
                    progressForm.Text = Strings.ImportShapesStatusDialogTitle;
                    progressForm.AbortClick += (sender, e) => abortAction();
                    progressForm.Progress = percent;
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        progressForm.Status = string.Format(Strings.ImportShapesStatus, Path.GetFileName(fileName));
                    }
                    else
                    {
                        progressForm.Status = Strings.ImportImagesStatus;
                    }

                    progressForm.Show(this);
                    progressForm.Refresh();
                    return;
                }
            }

            if (progressForm != null)
            {
                progressForm.Progress = percent;
                if (!string.IsNullOrEmpty(fileName))
                {
                    progressForm.Status = string.Format(Strings.ImportShapesStatus, Path.GetFileName(fileName));
                    return;
                }

                progressForm.Status = Strings.ImportImagesStatus;
            }
        }

        /// <summary>
        /// Creates or removes category controls so they match the categories of the shape library.
        /// </summary>
        private void SynchronizeCategoryControls()
        {
            if (this.shapeLibrary != null)
            {
                lock (this.shapeLibrary.SyncRoot)
                {
                    lock (this.categoryControls.LockToken)
                    {
                        foreach (ICategory category in this.shapeLibrary.Categories)
                        {
                            if (!this.categoryControls.Value.ContainsKey(category))
                            {
                                this.AddCategoryControl(category);
                            }
                        }

                        foreach (ICategory category in this.categoryControls.Value.Keys.ToArray())
                        {
                            if (!this.shapeLibrary.Categories.Contains(category))
                            {
                                this.RemoveCategoryControl(category);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a control for the specified top-level category.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <returns>The created control.</returns>
        private CategoryControl AddCategoryControl(ICategory category)
        {
            CategoryControl control = new CategoryControl(this, category, this.boundsCalculator.GetStyle());
            this.categoryControls.Value.Add(category, control);
            this.AllElements.Add(control);
            this.AddElement(control);
            return control;
        }

        /// <summary>
        /// Removes and disposes the control of the specified top-level category.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <returns><c>true</c> if a control was removed; otherwise, <c>false</c>.</returns>
        private bool RemoveCategoryControl(ICategory category)
        {
            lock (this.categoryControls.LockToken)
            {
                CategoryControl control;
                if (this.categoryControls.Value.TryGetValue(category, out control))
                {
                    this.RemoveElement(control);
                    this.categoryControls.Value.Remove(category);
                    this.AllElements.Remove(control);
                    this.FinishRemoveElement(control);
                    control.Dispose();
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Determines whether the button of the specified shape is in the visible area.
        /// </summary>
        /// <param name="shape">The shape.</param>
        /// <returns><c>true</c> if the shape is visible; otherwise, <c>false</c>.</returns>
        private bool IsShapeVisible(IShape shape)
        {
            ShapeButton button = this.GetShapeButton(shape);
            if (button != null)
            {
                Rectangle visibleArea = this.ClientRectangle;
                visibleArea.Offset(-this.AutoScrollPosition.X, -this.AutoScrollPosition.Y);
                return button.GetAbsoluteBounds().IntersectsWith(visibleArea);
            }

            return false;
        }

        /// <summary>
        /// Creates the save file dialog if not created yet.
        /// </summary>
        private void InitializeSaveFileDialog()
        {
            if (this.saveFileDialog == null)
            {
                this.saveFileDialog = new SaveFileDialog();
                this.saveFileDialog.SupportMultiDottedExtensions = true;
                this.saveFileDialog.Title = Strings.ExportCategoryDialogTitle;
                this.saveFileDialog.DefaultExt = ".pmst";
                this.saveFileDialog.Filter = string.Format(Strings.DialogFilterShapeFiles, Consts.AppName, ".pmst") + "|" + Strings.DialogFilterAllFiles;
            }
        }

        /// <summary>
        /// Creates the open file dialog if not created yet.
        /// </summary>
        private void InitializeOpenFileDialog()
        {
            if (this.openFileDialog == null)
            {
                this.openFileDialog = new OpenFileDialog();
                this.openFileDialog.SupportMultiDottedExtensions = true;
                this.openFileDialog.Title = Strings.ImportShapesDialogTitle;
                this.openFileDialog.DefaultExt = ".pmst";
                this.openFileDialog.Filter = string.Format(Strings.DialogFilterAllSupportedFiles, string.Format("*{0};{1}", ".pmst", JoinExtensions(ImageExtensions))) + "|" + string.Format(Strings.DialogFilterShapeFiles, Consts.AppName, ".pmst") + "|" + string.Format(Strings.DialogFilterGraphicFiles, JoinExtensions(ImageExtensions)) + "|" + Strings.DialogFilterAllFiles;
                this.openFileDialog.Multiselect = true;
            }
        }

        /// <summary>
        /// Determines the category to add a shape to, asking the user when there are several.
        /// </summary>
        /// <returns>The selected category or <c>null</c>.</returns>
        private ICategory SelectTargetCategory()
        {
            IShapeLibrary library = this.GetShapeLibrary();
            if (library == null)
            {
                return null;
            }

            int count = library.Categories.Count();
            if (count == 0)
            {
                return null;
            }

            if (count == 1 && !library.Categories.FirstOrDefault().Categories.Any())
            {
                return library.Categories.FirstOrDefault();
            }

            ICategory focusedCategory = this.GetFocusedCategory();
            using (SelectCategoryForm form = new SelectCategoryForm(library.Categories, focusedCategory))
            {
                try
                {
                    if (form.ShowDialog(this) == DialogResult.OK)
                    {
                        return form.SelectedCategory;
                    }
                }
                finally
                {
                    this.Focus();
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the category of the selected element.
        /// </summary>
        /// <returns>The category or <c>null</c>.</returns>
        private ICategory GetFocusedCategory()
        {
            ICategory category = null;
            IElement element = this.GetSelectedElement();

            if (element is ToggleButton)
            {
                CategoryControl categoryControl = element.GetParent() as CategoryControl;
                if (categoryControl != null)
                {
                    category = categoryControl.GetCategory();
                }
            }
            else if (element is CategoryControl)
            {
                category = ((CategoryControl)element).GetCategory();
            }
            else if (element is ShapeButton)
            {
                category = ((ShapeButton)element).GetShape().Category;
            }

            return category;
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Repaints the container when requested by the bounds calculator.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void BoundsCalculator_RepaintRequested(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Occurs when the name edit is submitted.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="SubmittedEventArgs" /> that contains the event data.</param>
        private void RenameTextBox_Submitted(object sender, SubmittedEventArgs e)
        {
            this.renameTextBox.Hide();

            if (this.renamedElement != null)
            {
                if (this.renamedElement is ShapeButton)
                {
                    this.ChangeShapeName((ShapeButton)this.renamedElement, e.GetText());
                }
                else if (this.renamedElement is ToggleButton)
                {
                    this.ChangeCategoryName((CategoryControl)this.renamedElement.GetParent(), e.GetText());
                }

                this.PerformLayout();
                this.Invalidate();

                this.ScrollIntoView(this.renamedElement is ToggleButton ? this.renamedElement.GetParent() : this.renamedElement);
            }

            if (this.renameTextBox != null && this.renameTextBox.Focused)
            {
                this.Focus();
            }
        }

        /// <summary>
        /// Closes the text box when the name edit is cancelled.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void RenameTextBox_Cancelled(object sender, EventArgs e)
        {
            this.renameTextBox.Hide();

            if (this.renameTextBox.Focused)
            {
                this.Focus();
            }
        }

        /// <summary>
        /// Forwards the menu query to the menu opening event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="CancelEventArgs" /> that contains the event data.</param>
        private void Menu_Opening(object sender, CancelEventArgs e)
        {
            this.RaiseMenuOpening(e);
        }

        /// <summary>
        /// Forwards the menu query to the menu closing event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="CancelEventArgs" /> that contains the event data.</param>
        private void Menu_Closing(object sender, CancelEventArgs e)
        {
            this.RaiseMenuClosing(e);
        }

        /// <summary>
        /// Determines whether the paste category item is visible.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="CancelEventArgs" /> that contains the event data.</param>
        private void Menu_QueryPasteCategoryVisible(object sender, CancelEventArgs e)
        {
            e.Cancel = this.shapeLibrary == null || !this.shapeLibrary.Clipboard.ContainsCategory();
        }

        /// <summary>
        /// Determines whether the category can be pasted into the library root.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="CancelEventArgs" /> that contains the event data.</param>
        private void Menu_QueryPasteRootCategory(object sender, CancelEventArgs e)
        {
            e.Cancel = !this.CanPasteCategory(this.shapeLibrary);
        }

        /// <summary>
        /// Determines whether the paste shape item is visible.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="CancelEventArgs" /> that contains the event data.</param>
        private void Menu_QueryPasteShapeVisible(object sender, CancelEventArgs e)
        {
            e.Cancel = this.shapeLibrary == null || !this.shapeLibrary.Clipboard.ContainsShape();
        }

        /// <summary>
        /// Determines whether the shape can be pasted into the category of the menu.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="CancelEventArgs" /> that contains the event data.</param>
        private void Menu_QueryPasteShape(object sender, CancelEventArgs e)
        {
            ICategory category = null;
            if (sender is CategoryContextMenu2)
            {
                category = ((CategoryContextMenu2)sender).GetCategory().GetCategory();
            }
            else if (sender is ShapeContextMenu)
            {
                category = ((ShapeContextMenu)sender).GetActiveButton().GetShape().Category;
            }

            e.Cancel = !this.CanPasteShape(category);
        }

        /// <summary>
        /// Pastes the category into the library root.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="System.EventArgs" /> that contains the event data.</param>
        private void Menu_PasteRootCategory(object sender, EventArgs e)
        {
            this.PasteCategory(this.GetShapeLibrary());
        }

        /// <summary>
        /// Forwards the menu query to the menu cancelled event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="CancelEventArgs" /> that contains the event data.</param>
        private void Menu_Cancelled(object sender, CancelEventArgs e)
        {
            this.RaiseMenuCancelled(e);
        }

        /// <summary>
        /// Adds several shapes to the category of the selected shape.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="System.EventArgs" /> that contains the event data.</param>
        private void ShapeMenu_AddShapes(object sender, EventArgs e)
        {
            ShapeButton button = this.GetSelectedElement() as ShapeButton;
            if (button != null)
            {
                this.AddShapes(button.GetShape().Category);
            }
        }

        /// <summary>
        /// Updates the selected shape.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="System.EventArgs" /> that contains the event data.</param>
        private void ShapeMenu_UpdateShape(object sender, EventArgs e)
        {
            ShapeButton button = this.GetSelectedElement() as ShapeButton;
            if (button != null)
            {
                this.UpdateShape(button);
            }
        }

        /// <summary>
        /// Cuts the selected shape.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="System.EventArgs" /> that contains the event data.</param>
        private void ShapeMenu_CutShape(object sender, EventArgs e)
        {
            ShapeButton button = this.GetSelectedElement() as ShapeButton;
            if (button != null)
            {
                this.shapeLibrary.Clipboard.SetShape(button.GetShape(), true);
            }
        }

        /// <summary>
        /// Removes the selected shape.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="System.EventArgs" /> that contains the event data.</param>
        private void ShapeMenu_RemoveShape(object sender, EventArgs e)
        {
            ShapeButton button = this.GetSelectedElement() as ShapeButton;
            if (button != null)
            {
                this.DeleteShape(button);
            }
        }

        /// <summary>
        /// Pastes the shape into the category of the menu.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="CategoryEventArgs" /> that contains the event data.</param>
        private void CategoryMenu_PasteShape(object sender, CategoryEventArgs e)
        {
            this.PasteShape(e.GetCategory().GetCategory());
        }

        /// <summary>
        /// Removes the category of the menu.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="CategoryEventArgs" /> that contains the event data.</param>
        private void CategoryMenu_RemoveCategory(object sender, CategoryEventArgs e)
        {
            this.DeleteCategory(e.GetCategory());
        }

        /// <summary>
        /// Expands all categories.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="System.EventArgs" /> that contains the event data.</param>
        private void CategoryMenu_ExpandAll(object sender, EventArgs e)
        {
            this.ExpandAll();
        }

        /// <summary>
        /// Occurs when a top-level category is added.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ItemEventArgs{ICategory}" /> instance containing the event data.</param>
        private void ShapeLibrary_CategoryAdded(object sender, ItemEventArgs<ICategory> e)
        {
            ControlUtils.ExecuteThreadSafeAsync(this, () =>
            {
                this.AddCategoryControl(e.Item);
                this.PerformLayout();
                this.Invalidate();
            });
        }

        /// <summary>
        /// Occurs when a top-level category is removed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ItemEventArgs{ICategory}" /> instance containing the event data.</param>
        private void ShapeLibrary_CategoryRemoved(object sender, ItemEventArgs<ICategory> e)
        {
            ControlUtils.ExecuteThreadSafeAsync(this, () =>
            {
                bool suspended = false;
                if (this.isImporting.Value)
                {
                    this.SuspendLayout();
                    suspended = true;
                }

                try
                {
                    this.RemoveCategoryControl(e.Item);
                }
                finally
                {
                    if (suspended)
                    {
                        this.ResumeLayout(false);
                    }
                }

                if (!this.isImporting.Value)
                {
                    this.PerformLayout();
                    this.Invalidate();
                }
            });
        }

        /// <summary>
        /// Occurs when the category order is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void ShapeLibrary_CategoryOrderChanged(object sender, EventArgs e)
        {
            ControlUtils.ExecuteThreadSafeAsync(this, () =>
            {
                this.PerformLayout();
                this.Invalidate();
            });
        }

        /// <summary>
        /// Occurs when an import is started.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void ShapeLibrary_ImportStarted(object sender, EventArgs e)
        {
            this.isImporting.Value = true;
        }

        /// <summary>
        /// Occurs when an import is finished.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void ShapeLibrary_ImportFinished(object sender, EventArgs e)
        {
            this.isImporting.Value = false;

            ControlUtils.ExecuteThreadSafe(this, () =>
            {
                this.PerformLayout();
                this.Invalidate();
            });
        }

        /// <summary>
        /// Occurs when the shape library requests the UI synchronization context.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ItemRequestedEventArgs{SynchronizationContext}" /> instance containing the event data.</param>
        private void ShapeLibrary_SynchronizationContextRequested(object sender, ItemRequestedEventArgs<SynchronizationContext> e)
        {
            ControlUtils.ExecuteThreadSafe(this, () =>
            {
                e.RequestedItem = SynchronizationContext.Current;
            });
        }

        /// <summary>
        /// Occurs when an update from the server is started.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void ShapeLibrary_UpdateStarted(object sender, EventArgs e)
        {
            ControlUtils.ExecuteThreadSafe(this, () =>
                this.parentPane.ShowStatusMessage(string.Format(Strings.UpdateFromServerStatus, 0.0f), string.Empty, null, false));
        }

        /// <summary>
        /// Occurs when an update from the server reports progress.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ProgressEventArgs" /> instance containing the event data.</param>
        private void ShapeLibrary_UpdateProgressed(object sender, ProgressEventArgs e)
        {
            ControlUtils.ExecuteThreadSafe(this, () =>
                this.parentPane.ShowStatusMessage(string.Format(Strings.UpdateFromServerStatus, e.Progress), string.Empty, null, false));
        }

        /// <summary>
        /// Occurs when an update from the server has finished.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ItemEventArgs{Boolean}" /> instance containing the event data.</param>
        private void ShapeLibrary_UpdateFinished(object sender, ItemEventArgs<bool> e)
        {
            if (e.Item)
            {
                ControlUtils.ExecuteThreadSafe(this, () =>
                    this.parentPane.ShowStatusMessage(string.Empty, string.Empty, null, false));
            }
        }

        /// <summary>
        /// Occurs when an update from the server fails.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ItemEventArgs{Exception}" /> instance containing the event data.</param>
        private void ShapeLibrary_UpdateError(object sender, ItemEventArgs<Exception> e)
        {
            ControlUtils.ExecuteThreadSafeAsync(this, () =>
            {
                string message;

                WebApiServerException webApiServerException = e.Item as WebApiServerException;
                if (webApiServerException != null && webApiServerException.Error == WebApiServerError.InvalidPasswordBase64Decoding)
                {
                    message = Strings.UpdateFromServerFailureInvalidPassword;
                }
                else if (webApiServerException != null && webApiServerException.Error == WebApiServerError.ShapeLibraryNotFound)
                {
                    message = Strings.UpdateFromServerFailureShapeLibraryNotFound;
                }
                else
                {
                    message = Strings.UpdateFromServerFailure;
                }

                string errorMessage = string.Empty;
                if (e.Item is WebApiException)
                {
                    errorMessage = e.Item.Message;
                }
                else if (e.Item is FasooDrmException)
                {
                    errorMessage = string.Format(Strings.FasooDrmDetected, Consts.AppName);
                }

                this.parentPane.ShowStatusMessage(message, errorMessage, null, true);
            });
        }

        /// <summary>
        /// Occurs when a shape icon download is about to begin; cancels it for shapes out of view.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CancelItemEventArgs{IShape}" /> instance containing the event data.</param>
        private void ShapeLibrary_BeforeShapeIconDownload(object sender, CancelItemEventArgs<IShape> e)
        {
            ControlUtils.ExecuteThreadSafe(this, () =>
            {
                e.Cancel |= !this.IsShapeVisible(e.Item);
            });
        }
        #endregion
        #endregion
    }
}
