/*
 * Shows local and online shape libraries as tabs of a Krypton navigator, one page per library,
 * plus a shared-shapes page that is visible only while the online collection is loaded and empty.
 * Assigning the collections, and creating the handle, builds the pages and subscribes to each
 * collection's Added, Removed, OrderChanged and Loaded events, whose handlers marshal onto the UI
 * thread to add, remove, reorder or re-show pages. Each page holds a ShapeLibraryPane whose
 * requests are re-raised as this control's public events, and drags run through a
 * ShapeDragController whose drop path downloads online shape data while pumping messages.
 * Selecting a tab sets the current library, which drives the CanAddShape, CanImportShapes,
 * CanAddUser and CanDownloadShapes flags and their change events. Wherever both collection locks
 * are held, the local SyncRoot is taken before the online one.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Linq;
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local.Import;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Online;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities.PropertyEvents;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Core.Account;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.WebApi.Exceptions;
using Lantevex.QuataTor.UI.Common.Utilities;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.DragDrop;
using Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.Forms;

namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane
{
	/// <summary>
	/// Provides access to local and online shape libraries.
	/// </summary>
	public class ShapeLibraryTaskPane : UserControl
	{
		#region Fields

		/// <summary>
		/// Win32 extended window style that makes the window paint all its descendants
		/// bottom-to-top with double buffering; it is OR-ed into CreateParams below.
		/// </summary>
		private const int WS_EX_COMPOSITED = 0x02000000;

		/// <summary>
		/// Source of the local library pages; its events stay subscribed while it is assigned and
		/// are detached in the setter.
		/// </summary>
		private ILocalShapeLibraryCollection _localShapeLibraries;
		private IOnlineShapeLibraryCollection _onlineShapeLibraries;
		/// <summary>
		/// Collection the download form lists as its source; every library in it carries a
		/// BeforeUpdate handler that lets updates run only while the download form is visible.
		/// </summary>
		private IOnlineShapeLibraryCollection _downloadShapeLibraries;

		/// <summary>
		/// Created on the first OpenShapeLibraryDownloadForm call and reused afterwards;
		/// DownloadShapeLibraries also repoints its SourceModel once it exists.
		/// </summary>
		private ShapeLibraryDownloadForm.ShapeLibraryDownloadForm _downloadForm;

		/// <summary>
		/// Pushed into every pane through SetIsFiltered, both when it changes and when a new page
		/// is built.
		/// </summary>
		private bool _isActivated;
		private string _clientId;
		/// <summary>
		/// Starts as true, so download panels created before the property is ever set are shown.
		/// </summary>
		private bool _downloadPanelsExpanded = true;
		private bool _isFloating;
		private bool _isOffice2021VisualRefresh;
		private float _fontSizeScaleFactor = 1F;
		/// <summary>
		/// Product of every factor passed to ScaleControl, not only the last one.
		/// </summary>
		private SizeF _scaleFactor = new SizeF(1F, 1F);
		/// <summary>
		/// Bottom "download more shapes" panels of the local library pages; DownloadPanelsExpanded
		/// toggles all of them and RemoveShapeLibraryPanel drops those of a removed page.
		/// </summary>
		private List<Control> _downloadPanels = new List<Control>();

		/// <summary>
		/// Backing delegates of the events with explicit add/remove accessors; the accessors change
		/// them with compare-and-swap and the On... methods invoke them.
		/// </summary>
		private CancelEventHandler _enablingAddOrUpdateShape;
		private EventHandler<ShapeDataRequestedEventArgs> _shapeDataRequested;
		private EventHandler<DragStartEventArgs> _shapeDragStart;
		private EventHandler<DraggingEventArgs> _shapeDragging;
		private EventHandler<ShapeDropEventArgs> _shapeDrop;
		private EventHandler _shapeDragEnd;
		private EventHandler<ShapeDoubleClickEventArgs> _shapeDoubleClick;
		private EventHandler _orderLinkClick;
		private EventHandler _canAddShapeChanged;
		private EventHandler _canImportShapesChanged;
		private EventHandler _canAddUserChanged;
		private EventHandler _showFullVersionRequiredMessage;
		private EventHandler _editAccountClick;

		private System.ComponentModel.IContainer components;
		private ComponentFactory.Krypton.Toolkit.KryptonPanel _shapeLibrariesPanel;
		private KryptonNavigator _shapeLibrariesNavigator;
		private ComponentFactory.Krypton.Toolkit.KryptonPanel _shapesSearchPanel;
		private SearchTextBox2 _shapesSearchTextBox;
		private ButtonSpecNavigator _shapesNavigatorPrevButtonSpec;
		private ButtonSpecNavigator _shapesNavigatorNextButtonSpec;
		private ButtonSpecNavigator _shapesNavigatorAddButtonSpec;
		private ContextMenuStrip _kryptonContextMenu;
		private ToolStripMenuItem _removeShapeLibraryMenuItem;
		private ToolStripMenuItem _removeShapeLibraryCompletelyMenuItem;
		private ToolStripSeparator _sharedShapesTabContextMenuSeparator;
		private ToolStripMenuItem _shapeLibrarySettingsMenuItem;
		private CustomBackgroundControl _layoutPanel;
		private KryptonPage _sharedShapesPage;
		private ScalingTableLayout _sharedShapesPanel;
		private ShapeLibraryPanel _sharedLibrariesPanel;
		private ToolStripMenuItem _addUserMenuItem;
		private ToolStripSeparator _sharedShapesTabContextMenuSeparator2;
		private KryptonWrapLabel _sharedShapesMessageLabel;
		/// <summary>
		/// Cached capability flags; the UpdateCapabilitiesStateFor... methods compare the old and
		/// new value so the matching Changed event fires only on a real change.
		/// </summary>
		private bool _isCanAddShape;
		private bool _isCanDownloadShapes;
		private bool _isCanImportShapes;
		private bool _isCanAddUser;

		#endregion Fields

		#region Instance Data

		/// <summary>
		/// Styles the navigator and paints the background; it is set to null in Dispose, which
		/// OnPaintBackground checks for.
		/// </summary>
		private NavigatorPaletteStyler _shapeLibraryRenderer;
		/// <summary>
		/// Library of the selected tab, written in ShapeLibrariesNavigator_SelectedPageChanged and
		/// also read by handlers of library events before they marshal to the UI thread.
		/// </summary>
		private SynchronizedValue<IShapeLibrary> _currentShapeLibrary = new SynchronizedValue<IShapeLibrary>(null);
		/// <summary>
		/// Only link from a library to its tab page; the shared-shapes page is never a value here,
		/// so lookups by page return null for it.
		/// </summary>
		private Dictionary<IShapeLibrary, KryptonPage> _shapeLibraryPages =
			new Dictionary<IShapeLibrary, KryptonPage>();

		/// <summary>
		/// Turns a selected shape button into a drag and raises start, dragging, drop and finish
		/// callbacks that this control forwards.
		/// </summary>
		private ShapeDragController _dragDropHandler = new ShapeDragController();

		#endregion Instance Data

		/// <summary>
		/// Initializes the component.
		/// </summary>
		public ShapeLibraryTaskPane()
		{
			// Builds the designer controls; the shared page, navigator and layout panel below must
			// exist before the renderer is created.
			InitializeComponent();

			// Hidden until UpdateVisibilityOfPanelsThatShouldLoadFirst finds both collections
			// loaded and no online library present.
			_sharedShapesPage.Visible = false;

			// Must be created before RenderNavigator and RenderUi, both of which dereference it
			// without a null check.
			_shapeLibraryRenderer = new NavigatorPaletteStyler(_shapeLibrariesNavigator, _shapeLibrariesPanel);
			_layoutPanel.SetBackgroundRenderer(_shapeLibraryRenderer);

			RenderNavigator();
			RenderUi();
			RetranslateUi();

			// Subscribed after the first render; later palette changes repeat RenderNavigator and
			// RenderUi through Renderer_RepaintRequested.
			_shapeLibraryRenderer.RepaintRequested += Renderer_RepaintRequested;

			_removeShapeLibraryMenuItem.Image = Resources.Resources.Delete;

			// Each drag controller callback is forwarded to the matching public event; the drop
			// callback first fetches online shape data.
			_dragDropHandler.AddDragStartHandler(new EventHandler<DragStartEventArgs>(DragDropHandler_ShapeDragStart));
			_dragDropHandler.AddDraggingHandler(new EventHandler<DraggingEventArgs>(DragDropHandler_ShapeDragging));
			_dragDropHandler.AddDroppedHandler(new EventHandler<ShapeButtonMouseEventArgs>(DragDropHandler_ShapeDrop));
			_dragDropHandler.AddDragFinishedHandler(new EventHandler(DragDropHandler_ShapeDragEnd));

			// An online library created from the shared-shapes page gets its tab selected if its
			// page already exists.
			_sharedLibrariesPanel.AddOnlineLibraryCreatedHandler(new EventHandler<ItemEventArgs<IOnlineShapeLibrary>>(AddShapeLibraryForm_ShapeLibraryAdded));
			_sharedLibrariesPanel.AddAccountEditRequestedHandler(new EventHandler(EditAccount_Click));

			// No collection is assigned yet, so every capability flag computes to false and no
			// Changed event fires.
			UpdateCapabilitiesState();
		}

		#region Properties

		/// <summary>
		/// Occurs when the task pane is prepared to enable the Add dialog commands or to enable the Enter Shape command.
		/// </summary>
		/// <remarks>
		/// By adding an event handler and canceling the event you can prevent the Add dialog and Enter Shape commands
		/// from being enabled.
		/// </remarks>
		public event CancelEventHandler EnablingAddOrUpdateShape
		{
			// Lock-free add: combine with a snapshot and publish with CompareExchange; if another
			// thread replaced the delegate in between, the exchange fails and the loop retries
			// with the value it found.
			add
			{
				CancelEventHandler prevHandler;
				CancelEventHandler currHandler = _enablingAddOrUpdateShape;

				do
				{
					prevHandler = currHandler;
					CancelEventHandler newHandler = (CancelEventHandler)Delegate.Combine(prevHandler, value);
					// CompareExchange returns the value that was in the field; it equals
					// prevHandler only when the swap succeeded, which ends the loop.
					currHandler = Interlocked.CompareExchange(ref _enablingAddOrUpdateShape, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
			// Same compare-and-swap loop with Delegate.Remove; removing a handler that was never
			// added leaves the invocation list unchanged.
			remove
			{
				CancelEventHandler prevHandler;
				CancelEventHandler currHandler = _enablingAddOrUpdateShape;

				do
				{
					prevHandler = currHandler;
					CancelEventHandler newHandler = (CancelEventHandler)Delegate.Remove(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _enablingAddOrUpdateShape, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
		}

		/// <summary>
		/// Occurs when the task pane needs data for the selected shape.
		/// </summary>
		public event EventHandler<ShapeDataRequestedEventArgs> ShapeDataRequested
		{
			// Same compare-and-swap pattern as EnablingAddOrUpdateShape; the other explicit
			// accessors in this region follow it too.
			add
			{
				EventHandler<ShapeDataRequestedEventArgs> prevHandler;
				EventHandler<ShapeDataRequestedEventArgs> currHandler = _shapeDataRequested;

				do
				{
					prevHandler = currHandler;
					var newHandler = (EventHandler<ShapeDataRequestedEventArgs>)Delegate.Combine(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _shapeDataRequested, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
			remove
			{
				EventHandler<ShapeDataRequestedEventArgs> prevHandler;
				EventHandler<ShapeDataRequestedEventArgs> currHandler = _shapeDataRequested;

				do
				{
					prevHandler = currHandler;
					var newHandler = (EventHandler<ShapeDataRequestedEventArgs>)Delegate.Remove(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _shapeDataRequested, newHandler, prevHandler);
					
				}
				while (currHandler != prevHandler);
			}
		}

		/// <summary>
		/// Occurs when the task pane has started a drag operation of <B>IShape</B> data directly from a
		/// preview image.
		/// </summary>
		public event EventHandler<DragStartEventArgs> ShapeDragStart
		{
			add
			{
				EventHandler<DragStartEventArgs> prevHandler;
				EventHandler<DragStartEventArgs> currHandler = _shapeDragStart;

				do
				{
					prevHandler = currHandler;
					var newHandler = (EventHandler<DragStartEventArgs>)Delegate.Combine(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _shapeDragStart, newHandler, prevHandler);

				}
				while (currHandler != prevHandler);
			}
			remove
			{
				EventHandler<DragStartEventArgs> prevHandler;
				EventHandler<DragStartEventArgs> currHandler = _shapeDragStart;

				do
				{
					prevHandler = currHandler;
					var newHandler = (EventHandler<DragStartEventArgs>)Delegate.Remove(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _shapeDragStart, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
		}

		/// <summary>
		/// Occurs while a shape is being dragged from the task pane.
		/// </summary>
		public event EventHandler<DraggingEventArgs> ShapeDragging
		{
			add
			{
				EventHandler<DraggingEventArgs> prevHandler;
				EventHandler<DraggingEventArgs> currHandler = _shapeDragging;

				do
				{
					prevHandler = currHandler;
					var newHandler = (EventHandler<DraggingEventArgs>)Delegate.Combine(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _shapeDragging, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
			remove
			{
				EventHandler<DraggingEventArgs> prevHandler;
				EventHandler<DraggingEventArgs> currHandler = _shapeDragging;

				do
				{
					prevHandler = currHandler;
					var newHandler = (EventHandler<DraggingEventArgs>)Delegate.Remove(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _shapeDragging, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
		}

		/// <summary>
		/// Occurs when a shape dragged from a preview image has been dropped and its data is available.
		/// </summary>
		public event EventHandler<ShapeDropEventArgs> ShapeDrop
		{
			add
			{
				EventHandler<ShapeDropEventArgs> prevHandler;
				EventHandler<ShapeDropEventArgs> currHandler = _shapeDrop;

				do
				{
					prevHandler = currHandler;
					var newHandler = (EventHandler<ShapeDropEventArgs>)Delegate.Combine(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _shapeDrop, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
			remove
			{
				EventHandler<ShapeDropEventArgs> prevHandler;
				EventHandler<ShapeDropEventArgs> currHandler = _shapeDrop;

				do
				{
					prevHandler = currHandler;
					var newHandler = (EventHandler<ShapeDropEventArgs>)Delegate.Remove(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _shapeDrop, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
		}

		/// <summary>
		/// Occurs when a task pane has completed a drag-and-drop operation from a preview image.
		/// </summary>
		public event EventHandler ShapeDragEnd
		{
			add
			{
				EventHandler prevHandler;
				EventHandler currHandler = _shapeDragEnd;

				do
				{
					prevHandler = currHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _shapeDragEnd, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
			remove
			{
				EventHandler prevHandler;
				EventHandler currHandler = _shapeDragEnd;

				do
				{
					prevHandler = currHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _shapeDragEnd, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
		}

		/// <summary>
		/// Occurs when a shape has been double-clicked in the task pane.
		/// </summary>
		public event EventHandler<ShapeDoubleClickEventArgs> ShapeDoubleClick
		{
			add
			{
				EventHandler<ShapeDoubleClickEventArgs> prevHandler;
				EventHandler<ShapeDoubleClickEventArgs> currHandler = _shapeDoubleClick;

				do
				{
					prevHandler = currHandler;
					var newHandler = (EventHandler<ShapeDoubleClickEventArgs>)Delegate.Combine(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _shapeDoubleClick, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
			remove
			{
				EventHandler<ShapeDoubleClickEventArgs> prevHandler;
				EventHandler<ShapeDoubleClickEventArgs> currHandler = _shapeDoubleClick;

				do
				{
					prevHandler = currHandler;
					var newHandler = (EventHandler<ShapeDoubleClickEventArgs>)Delegate.Remove(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _shapeDoubleClick, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
		}

		/// <summary>
		/// Occurs when the order link of the trial note is clicked.
		/// </summary>
		public event EventHandler OrderLinkClick
		{
			add
			{
				EventHandler prevHandler;
				EventHandler currHandler = _orderLinkClick;

				do
				{
					prevHandler = currHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _orderLinkClick, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
			remove
			{
				EventHandler prevHandler;
				EventHandler currHandler = _orderLinkClick;

				do
				{
					prevHandler = currHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _orderLinkClick, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
		}

		/// <summary>
		/// Occurs when the CanAddShape property has changed.
		/// </summary>
		public event EventHandler CanAddShapeChanged
		{
			add
			{
				EventHandler prevHandler;
				EventHandler currHandler = _canAddShapeChanged;

				do
				{
					prevHandler = currHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _canAddShapeChanged, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
			remove
			{
				EventHandler prevHandler;
				EventHandler currHandler = _canAddShapeChanged;

				do
				{
					prevHandler = currHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _canAddShapeChanged, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
		}

		/// <summary>
		/// Occurs when the CanImportShapes property has changed.
		/// </summary>
		public event EventHandler CanImportShapesChanged
		{
			add
			{
				EventHandler prevHandler;
				EventHandler currHandler = _canImportShapesChanged;

				do
				{
					prevHandler = currHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _canImportShapesChanged, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
			remove
			{
				EventHandler prevHandler;
				EventHandler currHandler = _canImportShapesChanged;

				do
				{
					prevHandler = currHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _canImportShapesChanged, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
		}

		/// <summary>
		/// Occurs when the CanAddUser property has changed.
		/// </summary>
		public event EventHandler CanAddUserChanged
		{
			add
			{
				EventHandler prevHandler;
				EventHandler currHandler = _canAddUserChanged;

				do
				{
					prevHandler = currHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _canAddUserChanged, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
			remove
			{
				EventHandler prevHandler;
				EventHandler currHandler = _canAddUserChanged;

				do
				{
					prevHandler = currHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _canAddUserChanged, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
		}

		/// <summary>
		/// Occurs when an action needs the full version (the shape quota of the trial applies).
		/// </summary>
		public event EventHandler ShowFullVersionRequiredMessage
		{
			add
			{
				EventHandler prevHandler;
				EventHandler currHandler = _showFullVersionRequiredMessage;

				do
				{
					prevHandler = currHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _showFullVersionRequiredMessage, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
			remove
			{
				EventHandler prevHandler;
				EventHandler currHandler = _showFullVersionRequiredMessage;

				do
				{
					prevHandler = currHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _showFullVersionRequiredMessage, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
		}

		/// <summary>
		/// Occurs before several selected shapes are added at once; cancel it to add one shape.
		/// </summary>
		public event CancelEventHandler ShowingAddShapes;

		/// <summary>
		/// Occurs when the task pane is prepared to enable the Add to Slide command.
		/// </summary>
		public event CancelEventHandler EnablingAddShapeToSlide;

		/// <summary>
		/// Occurs when the task pane needs data for each of the selected shapes.
		/// </summary>
		public event EventHandler<ShapesDataRequestedEventArgs> ShapesDataRequested;

		/// <summary>
		/// Occurs when the CanDownloadShapes property has changed.
		/// </summary>
		public event EventHandler CanDownloadShapesChanged;

		/// <summary>
		/// Occurs when the DownloadPanelsExpanded property has changed.
		/// </summary>
		public event EventHandler DownloadPanelsExpandedChanged;

		/// <summary>
		/// Occurs when the Edit Account link is clicked.
		/// </summary>
		public event EventHandler EditAccountClick
		{
			add
			{
				EventHandler prevHandler;
				EventHandler currHandler = _editAccountClick;

				do
				{
					prevHandler = currHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _editAccountClick, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
			remove
			{
				EventHandler prevHandler;
				EventHandler currHandler = _editAccountClick;

				do
				{
					prevHandler = currHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _editAccountClick, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
		}

		/// <summary>
		/// Gets or sets the <B>ILocalShapeLibraryCollection</B> object to use for accessing local shape
		/// libraries. This property should be configured before the task pane becomes visible.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ILocalShapeLibraryCollection LocalShapeLibraries
		{
			get { return _localShapeLibraries; }
			set
			{
				// Re-assigning the same collection is a no-op, so it never detaches and rebuilds
				// its own pages.
				if (_localShapeLibraries == value)
					return;

				// Tear down the old collection under its SyncRoot so no Added or Removed event can
				// interleave with unsubscribing and removing its pages.
				if (_localShapeLibraries != null)
				{
					lock (_localShapeLibraries.SyncRoot)
					{
						_localShapeLibraries.Added -= new EventHandler<ItemEventArgs<IShapeLibrary>>(ShapeLibraries_ShapeLibraryAdded);
						_localShapeLibraries.Removed -= new EventHandler<ItemEventArgs<IShapeLibrary>>(ShapeLibraries_ShapeLibraryRemoved);
						_localShapeLibraries.OrderChanged -= new EventHandler(ShapeLibraries_OrderChanged);
						_localShapeLibraries.Loaded -= new EventHandler(ShapeLibraries_Loaded);
						
						foreach (IShapeLibrary shapeLibrary in _localShapeLibraries)
							RemoveShapeLibraryPanel(shapeLibrary);
					}
				}

				_localShapeLibraries = value;

				// Builds pages and subscriptions for the new collection; with null it only
				// recomputes the shared page visibility.
				UpdateLocalShapeLibraries();
			}
		}

		/// <summary>
		/// Gets or sets the <B>IOnlineShapeLibraryCollection</B> object to use for accessing online shape
		/// libraries. This property should be configured before the task pane becomes visible.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IOnlineShapeLibraryCollection OnlineShapeLibraries
		{
			get { return _onlineShapeLibraries; }
			set
			{
				// Same detach-then-rebuild order as LocalShapeLibraries, applied to the online
				// collection.
				if (_onlineShapeLibraries == value)
					return;

				if (_onlineShapeLibraries != null)
				{
					lock (_onlineShapeLibraries.SyncRoot)
					{
						_onlineShapeLibraries.Added -= new EventHandler<ItemEventArgs<IShapeLibrary>>(ShapeLibraries_ShapeLibraryAdded);
						_onlineShapeLibraries.Removed -= new EventHandler<ItemEventArgs<IShapeLibrary>>(ShapeLibraries_ShapeLibraryRemoved);
						_onlineShapeLibraries.OrderChanged -= new EventHandler(ShapeLibraries_OrderChanged);
						_onlineShapeLibraries.Loaded -= new EventHandler(ShapeLibraries_Loaded);

						foreach (IShapeLibrary shapeLibrary in _onlineShapeLibraries)
							RemoveShapeLibraryPanel(shapeLibrary);
					}
				}

				_onlineShapeLibraries = value;

				// Also hands the new collection to the shared-shapes panel before building pages.
				UpdateOnlineShapeLibraries();
			}
		}

		/// <summary>
		/// Gets or sets the <B>IOnlineShapeLibraryCollection</B> object to use for downloading shape
		/// libraries. This property should be configured before the task pane becomes visible.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IOnlineShapeLibraryCollection DownloadShapeLibraries
		{
			get { return _downloadShapeLibraries; }
			set
			{
				if (_downloadShapeLibraries == value)
					return;

				if (_downloadShapeLibraries != null)
				{
					lock (_downloadShapeLibraries.SyncRoot)
					{
						// Cast requires every item to be an IOnlineShapeLibrary; any other item
						// would throw InvalidCastException.
						foreach (IOnlineShapeLibrary downloadShapeLibrary in _downloadShapeLibraries.Cast<IOnlineShapeLibrary>())
							downloadShapeLibrary.BeforeUpdate -= new CancelEventHandler(DownloadShapeLibrary_BeforeUpdate);

						_downloadShapeLibraries.Added -= new EventHandler<ItemEventArgs<IShapeLibrary>>(DownloadShapeLibraries_ShapeLibraryAdded);
						_downloadShapeLibraries.Removed -= new EventHandler<ItemEventArgs<IShapeLibrary>>(DownloadShapeLibraries_ShapeLibraryRemoved);
					}
				}

				_downloadShapeLibraries = value;

				if (_downloadShapeLibraries != null)
				{
					// Handlers and the update interval are applied under the new collection's
					// lock, and Added/Removed keep libraries added later in the same state.
					lock (_downloadShapeLibraries.SyncRoot)
					{
						foreach (IOnlineShapeLibrary downloadShapeLibrary in _downloadShapeLibraries.Cast<IOnlineShapeLibrary>())
						{
							downloadShapeLibrary.BeforeUpdate += new CancelEventHandler(DownloadShapeLibrary_BeforeUpdate);
							downloadShapeLibrary.UpdateInterval = 1800;
						}

						_downloadShapeLibraries.Added += new EventHandler<ItemEventArgs<IShapeLibrary>>(DownloadShapeLibraries_ShapeLibraryAdded);
						_downloadShapeLibraries.Removed += new EventHandler<ItemEventArgs<IShapeLibrary>>(DownloadShapeLibraries_ShapeLibraryRemoved);
					}
				}

				// A form created earlier keeps listing the old collection unless its SourceModel
				// is replaced here.
				if (_downloadForm != null)
				{
					_downloadForm.SourceModel = _downloadShapeLibraries;
				}

				// CanDownloadShapes depends on this collection being non-null, so it is recomputed
				// after every assignment.
				UpdateCapabilitiesStateForDownloadShapes();
			}
		}

		/// <summary>
		/// Gets or sets the IAccountManager used to handle the local user's account synchronization.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IAccountManager AccountManager
		{
			// Held by the shared-shapes panel; this control stores no copy of its own.
			get { return _sharedLibrariesPanel.GetAccountManager(); }
			set { _sharedLibrariesPanel.SetAccountManager(value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the full version is activated; if not, the shape quota of the trial applies.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsActivated
		{
			get { return _isActivated; }
			set
			{
				// Unchanged values return early so panes are not refiltered for nothing.
				if (value == IsActivated)
					return;

				_isActivated = value;

				// Existing panes get the new value here; pages created later read _isActivated in
				// AddShapeLibraryPanel.
				foreach (ShapeLibraryPane curLibraryPanel in GetLibraryPanels())
					curLibraryPanel.SetIsFiltered(_isActivated);

				UpdateCapabilitiesState();
			}
		}

		/// <summary>
		/// Gets or sets the client ID; categories last modified by another client cannot be modified in the trial.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string ClientId
		{
			get { return _clientId; }
			// Stored only; Page_ItemNameRequested hands it to the panes on request.
			set { _clientId = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the download panels of the local libraries are expanded.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool DownloadPanelsExpanded
		{
			get { return _downloadPanelsExpanded; }
			set
			{
				// The Changed event is raised only on an actual change, after every tracked panel
				// has been shown or hidden.
				if (value == _downloadPanelsExpanded)
					return;

				_downloadPanelsExpanded = value;

				foreach (Control downloadPanel in _downloadPanels)
					downloadPanel.Visible = _downloadPanelsExpanded;

				if (DownloadPanelsExpandedChanged != null)
					DownloadPanelsExpandedChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the task pane is floating; the library panels then draw a frame.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsFloating
		{
			get { return _isFloating; }
			set
			{
				// No equality check: every assignment is pushed to all panes, and new panes read
				// it when built.
				_isFloating = value;

				foreach (ShapeLibraryPane curLibraryPanel in GetLibraryPanels())
					curLibraryPanel.SetShowBorder(_isFloating);
			}
		}

		/// <summary>
		/// Gets or sets whether the Office version is Office 2021 Visual Refresh (it sets the background color).
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsOffice2021VisualRefresh
		{
			get { return _isOffice2021VisualRefresh; }
			set
			{
				_isOffice2021VisualRefresh = value;
				// Re-applies the background color, whose value depends on this flag.
				RenderUi();
			}
		}

		/// <summary>
		/// Gets the display scale factors for the width and height of the shape item image.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SizeF ScaleFactor
		{
			// Cumulative scale; after scalings by 1.25 and then 1.2 it reads 1.5 in each
			// direction.
			get { return _scaleFactor; }
		}

		/// <summary>
		/// Gets or sets the multiplication factor of the text size.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float FontSizeScaleFactor
		{
			get { return _fontSizeScaleFactor; }
			set
			{
				// Pushed to the shared panel, the search box and every existing pane; new panes
				// pick it up in AddShapeLibraryPanel.
				_fontSizeScaleFactor = value;

				_sharedLibrariesPanel.FontSizeScaleFactor = value;
				_shapesSearchTextBox.FontSizeScaleFactor = value;
				foreach (ShapeLibraryPane curLibraryPanel in GetLibraryPanels())
					curLibraryPanel.SetFontSizeScaleFactor(value);
			}
		}

		/// <summary>
		/// Gets a value indicating whether shapes can be downloaded into a local shape library.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool CanDownloadShapes
		{
			get { return _isCanDownloadShapes; }
		}

		/// <summary>
		/// Gets a value indicating whether the user can add a shape to the current shape library.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool CanAddShape
		{
			get { return _isCanAddShape; }
		}

		/// <summary>
		/// Raw setter without notification; UpdateCapabilitiesStateForAddShape raises
		/// CanAddShapeChanged itself.
		/// </summary>
		private void SetIsCanAddShape(bool value)
		{
			_isCanAddShape = value;
		}

		/// <summary>
		/// Gets a value indicating whether the user can import shapes to the current local shape library.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool CanImportShapes
		{
			get { return _isCanImportShapes; }
		}

		private void SetIsCanImportShapes(bool value)
		{
			_isCanImportShapes = value;
		}

		/// <summary>
		/// Gets a value indicating whether the user can add a user to the current online shape library.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool CanAddUser
		{
			get { return _isCanAddUser; }
		}

		private void SetIsCanAddUser(bool value)
		{
			_isCanAddUser = value;
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Opens the dialog for adding an online shape library.
		/// </summary>
		public void AddOnlineShapeLibrary()
		{
			// Requires OnlineShapeLibraries to be set; with 20 or more online libraries the user
			// gets a message and no dialog opens.
			if (_onlineShapeLibraries.Count() >= 20)
			{
				Dialogs.ShowInfoMessageBox(this, Strings.YouAreAlreadyAMemberOfMaxNumberOfShapeLibraries);
				return;
			}

			// Both the form and the panel are disposed when ShowDialog returns, so the panel's
			// handlers go with it.
			using (Form dlg = new Form())
			using (ShapeLibraryPanel panel = new ShapeLibraryPanel())
			{
				panel.Dock = DockStyle.Fill;
				panel.SetOnlineLibraries(_onlineShapeLibraries);
				panel.SetAccountManager(AccountManager);
				// Handlers run in the order added: the new library's tab is selected first, then
				// the dialog closes.
				panel.AddOnlineLibraryCreatedHandler(AddShapeLibraryForm_ShapeLibraryAdded);
				panel.AddOnlineLibraryCreatedHandler(delegate { dlg.Close(); });
				panel.AddAccountEditRequestedHandler(EditAccount_Click);
				dlg.Text = Strings.AddOnlineShapeLibraryDialogTitle;
				// Same client size as the designer size of this task pane.
				dlg.ClientSize = new Size(320, 400);
				dlg.StartPosition = FormStartPosition.CenterParent;
				dlg.ShowInTaskbar = false;
				dlg.Controls.Add(panel);
				dlg.ShowDialog(this);
			}
		}

		/// <summary>
		/// Adds a shape to the selected shape library.
		/// </summary>
		public void AddShape()
		{
			// With the shared-shapes page selected, its first child is not a ShapeLibraryPane, so
			// page is null and the user gets the no-library message.
			ShapeLibraryPane page = GetSelectedLibraryPanel();
			if (page != null)
				page.ReloadCategories();
			else
				Dialogs.ShowInfoMessageBox(this, Strings.NoShapeLibraryAvailableToAddShapeTo);
		}

		/// <summary>
		/// Imports shapes into the selected shape library.
		/// </summary>
		/// <param name="importReaderGetter">Creates the reader of one shape file.</param>
		/// <param name="importGroupReaderGetter">Creates the reader of several image files.</param>
		public void ImportShapes(Func<string, IImportReader> importReaderGetter, Func<IEnumerable<string>, IImportReader> importGroupReaderGetter)
		{
			// Hands both reader factories to the selected pane; the shared-shapes page again
			// yields null and shows a message.
			ShapeLibraryPane page = GetSelectedLibraryPanel();
			if (page != null)
				page.SetImportReaders(importReaderGetter, importGroupReaderGetter);
			else
				Dialogs.ShowInfoMessageBox(this, Strings.NoShapeLibraryAvailableToImportInto);
		}

		/// <summary>
		/// Opens the download form for the selected local shape library, or for the first one.
		/// </summary>
		public void DownloadShapes()
		{
			// Without a selection, or with an online library selected, it falls back to the first
			// local library.
			IShapeLibrary library = GetSelectedShapeLibrary();
			if ((library == null || library is IOnlineShapeLibrary) && _localShapeLibraries != null)
				library = _localShapeLibraries.FirstOrDefault();

			// With no local library, or no page for it, nothing opens and nothing is shown.
			ShapeLibraryPane page = library != null ? GetLibraryPanel(library) : null;
			if (page != null)
				OpenShapeLibraryDownloadForm(library, page);
		}

		/// <summary>
		/// Opens the dialog for adding a user to the current online shape library.
		/// </summary>
		public void AddUser()
		{
			// Only an online library as current selection opens the dialog; otherwise the call
			// does nothing.
			IOnlineShapeLibrary library = _currentShapeLibrary.Value as IOnlineShapeLibrary;
			if (library != null)
			{
				using (AddUserForm dlg = new AddUserForm())
				{
					dlg.ShapeLibrary = library;
					dlg.ShowDialog(this);
				}
			}
		}

		/// <summary>
		/// Sets the <B>WS_EX_COMPOSITED</B> style to reduce flicker while painting.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams ret = base.CreateParams;
				// Adds WS_EX_COMPOSITED to whatever the base class produces, keeping its other
				// styles.
				ret.ExStyle |= WS_EX_COMPOSITED;
				return ret;
			}
		}

		/// <summary>
		/// Called to paint the background of the control.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> containing the event data.</param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Falls back to the default background when the renderer is gone after Dispose or
			// reports that it did not paint.
			if (_shapeLibraryRenderer == null || !_shapeLibraryRenderer.Render(e.Graphics, ClientRectangle))
				base.OnPaintBackground(e);
		}

		/// <summary>
		/// Called when the control's handle has been created.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> which contains the event data.</param>
		protected override void OnHandleCreated(EventArgs e)
		{
			// Library event handlers drop events while IsHandleCreated is false, so the pages are
			// rebuilt here to catch up with collections changed before the handle existed.
			UpdateLocalShapeLibraries();
			UpdateOnlineShapeLibraries();
			base.OnHandleCreated(e);
		}

		/// <summary>
		/// Raises the <see cref="EditAccountClick"/> event.
		/// </summary>
		protected void OnEditAccountClick()
		{
			// Raised when the shared panel or the add-library dialog asks for account editing.
			if (_editAccountClick != null)
				_editAccountClick(this, EventArgs.Empty);
		}

		private void RenderUi()
		{
			// Both this control and the layout panel take the palette base color, so no gap shows
			// the old color.
			this.BackColor = _shapeLibraryRenderer.GetPaletteBaseColor(_isOffice2021VisualRefresh);
			_layoutPanel.BackColor = this.BackColor;
		}

		private void RenderNavigator()
		{
			_shapeLibraryRenderer.ApplyPaletteStyle();
		}
		
		/// <summary>
		/// Removes every page of the current local collection, unsubscribes, re-adds pages and
		/// resubscribes; unsubscribing first keeps handlers from being attached twice on repeated
		/// calls.
		/// </summary>
		private void UpdateLocalShapeLibraries()
		{
			if (_localShapeLibraries != null)
			{
				// Holding SyncRoot keeps the collection from changing between the removal pass and
				// the add pass.
				lock (_localShapeLibraries.SyncRoot)
				{
					foreach (IShapeLibrary shapeLibrary in _localShapeLibraries)
						RemoveShapeLibraryPanel(shapeLibrary);

					_localShapeLibraries.Added -= new EventHandler<ItemEventArgs<IShapeLibrary>>(ShapeLibraries_ShapeLibraryAdded);
					_localShapeLibraries.Removed -= new EventHandler<ItemEventArgs<IShapeLibrary>>(ShapeLibraries_ShapeLibraryRemoved);
					_localShapeLibraries.OrderChanged -= new EventHandler(ShapeLibraries_OrderChanged);
					_localShapeLibraries.Loaded -= new EventHandler(ShapeLibraries_Loaded);

					foreach (IShapeLibrary shapeLibrary in _localShapeLibraries)
						AddShapeLibraryPanel(shapeLibrary);

					_localShapeLibraries.Added += new EventHandler<ItemEventArgs<IShapeLibrary>>(ShapeLibraries_ShapeLibraryAdded);
					_localShapeLibraries.Removed += new EventHandler<ItemEventArgs<IShapeLibrary>>(ShapeLibraries_ShapeLibraryRemoved);
					_localShapeLibraries.OrderChanged += new EventHandler(ShapeLibraries_OrderChanged);
					_localShapeLibraries.Loaded += new EventHandler(ShapeLibraries_Loaded);
				}
			}

			// Runs outside the lock; it takes both locks itself in local-then-online order.
			UpdateVisibilityOfPanelsThatShouldLoadFirst();
		}

		private void UpdateOnlineShapeLibraries()
		{
			// The shared panel gets the collection even when it is null.
			_sharedLibrariesPanel.SetOnlineLibraries(_onlineShapeLibraries);

			if (_onlineShapeLibraries != null)
			{
				lock (_onlineShapeLibraries.SyncRoot)
				{
					// Same rebuild order as UpdateLocalShapeLibraries, here for the online
					// collection.
					foreach (IShapeLibrary shapeLibrary in _onlineShapeLibraries)
						RemoveShapeLibraryPanel(shapeLibrary);
					
					_onlineShapeLibraries.Added -= new EventHandler<ItemEventArgs<IShapeLibrary>>(ShapeLibraries_ShapeLibraryAdded);
					_onlineShapeLibraries.Removed -= new EventHandler<ItemEventArgs<IShapeLibrary>>(ShapeLibraries_ShapeLibraryRemoved);
					_onlineShapeLibraries.OrderChanged -= new EventHandler(ShapeLibraries_OrderChanged);
					_onlineShapeLibraries.Loaded -= new EventHandler(ShapeLibraries_Loaded);

					foreach (IShapeLibrary shapeLibrary in _onlineShapeLibraries)
						AddShapeLibraryPanel(shapeLibrary);

					_onlineShapeLibraries.Added += new EventHandler<ItemEventArgs<IShapeLibrary>>(ShapeLibraries_ShapeLibraryAdded);
					_onlineShapeLibraries.Removed += new EventHandler<ItemEventArgs<IShapeLibrary>>(ShapeLibraries_ShapeLibraryRemoved);
					_onlineShapeLibraries.OrderChanged += new EventHandler(ShapeLibraries_OrderChanged);
					_onlineShapeLibraries.Loaded += new EventHandler(ShapeLibraries_Loaded);
				}
			}

			UpdateVisibilityOfPanelsThatShouldLoadFirst();
		}

		/// <summary>
		/// Builds the tab page and pane for one library, inserts the page at its ordered position
		/// and subscribes to the library's events.
		/// </summary>
		private void AddShapeLibraryPanel(IShapeLibrary shapeLibrary)
		{
			KryptonPage shapeLibraryPage = new KryptonPage();
			// Registered before the position search below; Dictionary.Add throws if the library
			// already has a page.
			_shapeLibraryPages.Add(shapeLibrary, shapeLibraryPage);
			shapeLibraryPage.Text = shapeLibrary.Name;
			shapeLibraryPage.Size = new Size(312, 350);

			// The pane shares the renderer's palette host so it draws in the same palette as the
			// navigator.
			ShapeLibraryPane page = new ShapeLibraryPane(_shapeLibraryRenderer.PaletteHost);
			page.Dock = DockStyle.Fill;
			page.SetShapeLibrary(shapeLibrary);
			// New panes start with the current activation, floating and font scale settings that
			// the properties push to existing panes.
			page.SetIsFiltered(_isActivated);
			page.SetShowBorder(_isFloating);
			page.SetFontSizeScaleFactor(_fontSizeScaleFactor);
			// Each pane event is relayed to a public event; RemoveShapeLibraryPanel detaches the
			// same handler methods.
			page.AddCancelRequestedHandler(new CancelEventHandler(Page_EnablingAddOrUpdateShape));
			page.AddCategoryCancelRequestedHandler(new CancelEventHandler(Page_ShowingAddShapes));
			page.AddShapeCancelRequestedHandler(new CancelEventHandler(Page_EnablingAddShapeToSlide));
			page.AddShapeDataRequestedHandler(new EventHandler<ShapeDataRequestedEventArgs>(Page_ShapeDataRequested));
			page.AddShapesDataRequestedHandler(new EventHandler<ShapesDataRequestedEventArgs>(Page_ShapesDataRequested));
			page.AddShapeSelectedHandler(new EventHandler<ItemEventArgs<ShapeButton>>(Page_ShapeDragStart));
			page.AddShapeDoubleClickedHandler(new EventHandler<ItemEventArgs<ShapeButton>>(Page_ShapeDoubleClick));
			page.AddRefreshedHandler(new EventHandler(Page_ShowFullVersionRequiredMessage));
			page.AddItemNameRequestedHandler(new EventHandler<ItemRequestedEventArgs<string>>(Page_ItemNameRequested));

			shapeLibraryPage.Controls.Add(page);

			// Creates the pane and its child controls before the page is inserted into the
			// navigator.
			page.CreateControl();

			if (!(shapeLibrary is IOnlineShapeLibrary))
			{
				// Local libraries get a link for downloading more shapes at the bottom of the page.
				KryptonPanel downloadMoreShapesPanel = new KryptonPanel();
				downloadMoreShapesPanel.PanelBackStyle = PaletteBackStyle.ButtonAlternate;
				downloadMoreShapesPanel.AutoSize = true;
				downloadMoreShapesPanel.Dock = DockStyle.Bottom;
				downloadMoreShapesPanel.Padding = new Padding(0, 1, 0, 0);
				// Starts in the current expanded state and is tracked so DownloadPanelsExpanded
				// can toggle it later.
				downloadMoreShapesPanel.Visible = _downloadPanelsExpanded;
				_downloadPanels.Add(downloadMoreShapesPanel);

				KryptonLinkLabel downloadMoreShapesLink = new KryptonLinkLabel();
				downloadMoreShapesLink.OverrideFocus.DrawFocus = InheritBool.False;
				downloadMoreShapesLink.Dock = DockStyle.Top;
				downloadMoreShapesLink.Values.Text = Strings.DownloadMoreShapes;
				downloadMoreShapesLink.Values.Image = Resources.Resources.Download;
				// The closure captures this library and its pane, so the link always targets the
				// page it sits on.
				downloadMoreShapesLink.Click += delegate
					{
						OpenShapeLibraryDownloadForm(shapeLibrary, page);
					};

				downloadMoreShapesPanel.Controls.Add(downloadMoreShapesLink);
				shapeLibraryPage.Controls.Add(downloadMoreShapesPanel);
			}

			shapeLibraryPage.ContextMenuStrip = _kryptonContextMenu; // the tab menu: remove, settings (and add user)

			// Counts how many existing library pages must stay before the new one; that count is
			// the insert index.
			int index = 0;
			// A missing collection gets a fresh lock object, which nothing else can hold, so the
			// nested lock order stays local then online.
			object localLock = _localShapeLibraries != null ? _localShapeLibraries.SyncRoot : new object();
			object onlineLock = _onlineShapeLibraries != null ? _onlineShapeLibraries.SyncRoot : new object();
			lock (localLock)
			{
				lock (onlineLock)
				{
					// A library found in the local collection is never searched in the online one,
					// so only one of the two indexes can be other than -1.
					int localShapeLibraryIndex = _localShapeLibraries != null ? _localShapeLibraries.IndexOf(shapeLibrary) : -1;
					int onlineShapeLibraryIndex = localShapeLibraryIndex == -1 && _onlineShapeLibraries != null ? _onlineShapeLibraries.IndexOf(shapeLibrary) : -1;

					// The shared-shapes page is skipped; it has no entry in _shapeLibraryPages.
					foreach (KryptonPage curPage in _shapeLibrariesNavigator.Pages.Except(new[] { _sharedShapesPage }))
					{
						// Reverse lookup from page to library; the new page is not in the
						// navigator yet, so it is never matched here.
						IShapeLibrary shapeLibrary2 = _shapeLibraryPages.FirstOrDefault(delegate(KeyValuePair<IShapeLibrary, KryptonPage> kvp)
							{
								return kvp.Value == curPage;
							}).Key;

						// Place local library pages before any online libraries plus before or after local libraries
						if (localShapeLibraryIndex != -1 &&
							(shapeLibrary2 is IOnlineShapeLibrary || _localShapeLibraries.IndexOf(shapeLibrary2) > localShapeLibraryIndex))
							break;

						// Place online library pages after local library pages and before or after online libraries
						if (onlineShapeLibraryIndex != -1 && _onlineShapeLibraries.IndexOf(shapeLibrary2) > onlineShapeLibraryIndex)
							break;

						// Example: local libraries L0, L1, L2 with tabs L0, L2, O0; adding L1
						// counts L0, stops at L2 (index 2 > 1) and inserts at 1.
						index++;
					}
				}
			}

			// Example for online: online O0, O1, O2 with tabs L0, L1, O0, O2; adding O1 counts L0,
			// L1 and O0, stops at O2 and inserts at 3.
			_shapeLibrariesNavigator.Pages.Insert(index, shapeLibraryPage);

			// Auto select this new shape library tab when the shared shapes page is the current one.
			if (_shapeLibrariesNavigator.SelectedPage == _sharedShapesPage)
				_shapeLibrariesNavigator.SelectedPage = shapeLibraryPage;

			// Every library gets a name handler; online libraries also get BeforeUpdate and
			// PropertiesChanged handlers, all removed in RemoveShapeLibraryPanel.
			shapeLibrary.NameChanged += new EventHandler(ShapeLibrary_NameChanged);
			if (shapeLibrary is IOnlineShapeLibrary)
			{
				((IOnlineShapeLibrary)shapeLibrary).BeforeUpdate += new CancelEventHandler(OnlineShapeLibrary_BeforeUpdate);
				shapeLibrary.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs<ShapeLibraryProperty>>(OnlineShapeLibrary_PropertiesChanged);
			}
		}

		/// <summary>
		/// After a category is downloaded, hands it to the pane of its library and switches to that
		/// tab.
		/// </summary>
		private void SelectShapeLibraryShapeCategory(ICategory shapeCategory)
		{
			IShapeLibrary shapeLibrary = shapeCategory.ShapeLibrary;
			
			KryptonPage page;
			// A category without a library, or whose library has no tab, changes nothing.
			if (shapeLibrary != null && _shapeLibraryPages.TryGetValue(shapeLibrary, out page))
			{
				ShapeLibraryPane panel = GetLibraryPanel(page);
				if (panel != null)
					panel.AddCategory(shapeCategory);

				_shapeLibrariesNavigator.SelectedPage = page;
			}
		}

		/// <summary>
		/// Shows the download form modally with the given library as target, then gives focus back
		/// to that library's pane.
		/// </summary>
		private void OpenShapeLibraryDownloadForm(IShapeLibrary targetLibrary, ShapeLibraryPane page)
		{
			// Created once and hooked once, so CategoryDownload never gets a second handler.
			if (_downloadForm == null)
			{
				_downloadForm = new ShapeLibraryDownloadForm.ShapeLibraryDownloadForm();
				_downloadForm.SourceModel = _downloadShapeLibraries;
				_downloadForm.CategoryDownload += new EventHandler<ItemEventArgs<ICategory>>(DownloadForm_CategoryDownload);
			}
			// The target is set on every call, because the reused form may last have served
			// another library.
			_downloadForm.TargetModel = targetLibrary;
			_downloadForm.ShowDialog(this);

			page.Select();
		}

		/// <summary>
		/// Starts the async request for an online shape's data and blocks the caller, pumping
		/// messages, until the request succeeds, fails or is aborted; returns null unless it
		/// succeeded.
		/// </summary>
		private System.IO.Stream DownloadShapeData(IOnlineShape shape, Point toolTipPosition)
		{
			IRequest<System.IO.Stream> shapeDataRequest = shape.GetProperty<System.IO.Stream>(ShapeProperty.Data);
			
			System.IO.Stream shapeData = null;
			// Captured by the closures below and only touched on the UI thread; finally hides and
			// disposes it.
			ToolTipControlForm frmDownloadToolTip = null;

			// Show the download tool tip once the shape data download actually starts.
			EventHandler beforeDataDownloadHandler =
				delegate
				{
					// Invoke on a disposing control would fail, so the tooltip is skipped then.
					if (Disposing)
						return;

					// Invoke runs the tooltip creation on the thread that owns this control and
					// waits for it.
					Invoke(new MethodInvoker(delegate
						{
							// Created once per call even if BeforeDataDownload fires more than
							// once.
							if (frmDownloadToolTip == null)
							{
								frmDownloadToolTip = new ToolTipControlForm();
								// Centers the tooltip horizontally on the drop point with its
								// bottom edge 5 px below it; a 200×60 tooltip at (400, 300) goes
								// to (300, 245).
								frmDownloadToolTip.Location = new Point(toolTipPosition.X - frmDownloadToolTip.Width / 2, toolTipPosition.Y - frmDownloadToolTip.Height + 5);
								// Cancel shows the cancel message and aborts the request; the
								// failure callback then sees RequestAbortedException and stays
								// silent.
								frmDownloadToolTip.Cancel += delegate
									{
										frmDownloadToolTip.Message = Strings.DownloadCanceledMessage;
										shapeDataRequest.Abort();
									};
								// Owned by the top-level window when there is one, so it stays
								// above it.
								frmDownloadToolTip.Show(new WindowWrapper(TopLevelControl != null ? TopLevelControl.Handle : Handle));
							}
						}));
				};
			shape.BeforeDataDownload += beforeDataDownloadHandler;

			// Set by both the success and the failure callback; the wait loop after ExecuteAsync
			// exits once it is true.
			SynchronizedValue<bool> shapeDataReady = new SynchronizedValue<bool>(false);

			try
			{
				shapeDataRequest.Progress +=
					delegate(object sender, ProgressEventArgs e)
					{
						// Progress is dropped when there is no handle or the control is being
						// disposed, since BeginInvoke would fail.
						if (!IsHandleCreated || Disposing)
							return;

						// BeginInvoke queues the message update without making the request wait
						// for the UI thread.
						BeginInvoke(new MethodInvoker(delegate
							{
								if (frmDownloadToolTip != null)
									frmDownloadToolTip.Message = string.Format(Strings.DownloadShapeDataStatus, e.Progress);
							}));
					};

				// ExecuteAsync returns at once; the loop below keeps the UI responsive through
				// Application.DoEvents until one of the two callbacks sets shapeDataReady.
				shapeDataRequest.ExecuteAsync(
					delegate(System.IO.Stream data)
					{
						shapeData = data;
						shapeDataReady.Value = true;
					},
					delegate(Exception ex)
					{
						// A user-cancelled download is neither logged nor reported.
						if (!(ex is RequestAbortedException))
						{
							Logger.Error("An exception occurred while downloading shape data.", ex);

							if (!Disposing)
							{
								Invoke(new MethodInvoker(
									delegate
									{
										if (frmDownloadToolTip != null)
											frmDownloadToolTip.Hide();

										// Runs inside the Invoke, so the message box is modal on
										// the UI thread while the worker waits.
										Dialogs.ShowErrorMessageBox(this, ex, Strings.DownloadShapeDataFailure);

										if (ex is WebApiServerException)
										{
											WebApiServerException wex = (WebApiServerException) ex;
											// For session, signature and not-found errors, the
											// library that owns the shape is forced to update so
											// its state is refreshed.
											if (wex.Error == WebApiServerError.InvalidSession
												|| wex.Error == WebApiServerError.InvalidSignature
												|| wex.Error == WebApiServerError.SessionExpired
												|| wex.Error == WebApiServerError.SessionNotFound
												|| wex.Error == WebApiServerError.ShapeLibraryNotFound)
											{
												if (shape.Category != null && shape.Category.ShapeLibrary is IOnlineShapeLibrary)
													((IOnlineShapeLibrary)shape.Category.ShapeLibrary).Update(true);
											}
										}
									}));
							}
						}

						// Outside the error branch, so an aborted request also ends the wait with
						// shapeData still null.
						shapeDataReady.Value = true;
					});

				// Wait until the background task completes.
				while (!shapeDataReady.Value)
					Application.DoEvents();
			}
			finally
			{
				// Unhooked in finally so a later download of the same shape does not reuse this
				// call's tooltip closure.
				shape.BeforeDataDownload -= beforeDataDownloadHandler;

				if (frmDownloadToolTip != null)
				{
					frmDownloadToolTip.Hide();
					frmDownloadToolTip.Dispose();
					frmDownloadToolTip = null;
				}
			}

			// Null after failure or abort; the caller uses that to skip the drop.
			return shapeData;
		}

		/// <summary>
		/// The add-user item, its separator and delete-for-all-users appear only when the current
		/// library is online with Admin rights; remove and settings always stay.
		/// </summary>
		private void KryptonContextMenu_Opening(object sender, CancelEventArgs e)
		{
			IOnlineShapeLibrary library = _currentShapeLibrary.Value as IOnlineShapeLibrary;
			_addUserMenuItem.Visible = library != null && library.AccessRights == ShapeLibraryAccessRights.Admin;
			_sharedShapesTabContextMenuSeparator2.Visible = library != null && library.AccessRights == ShapeLibraryAccessRights.Admin;
			_removeShapeLibraryCompletelyMenuItem.Visible = library != null && library.AccessRights == ShapeLibraryAccessRights.Admin;
		}

		private void LibraryTabCollectionPopup_Click(object sender, EventArgs e)
		{
			AddOnlineShapeLibrary();
		}

		private void PerformAddUserMenuClick(object sender, EventArgs e)
		{
			AddUser();
		}

		private void PerformDeleteMenuClick(object sender, EventArgs e)
		{
			RemoveSelectedShapeLibrary();
		}

		private void PerformDeleteCompletelyMenuClick(object sender, EventArgs e)
		{
			// Acts only on an online library, with an online collection set, after the user
			// confirms with Yes.
			IShapeLibrary lib = GetSelectedShapeLibrary();
			if (lib is IOnlineShapeLibrary && _onlineShapeLibraries != null
				&& Dialogs.ShowQuestionMessageBox(this, string.Format(Strings.RemoveShapeLibraryCompletelyConfirmation, lib.Name), MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				// The success result is ignored; a failure is logged and its message box is posted
				// to the UI thread because the callback can run elsewhere.
				_onlineShapeLibraries.RemoveShapeLibraryCompletely(lib).ExecuteAsync(r => { }, ex =>
				{
					Logger.Error(Strings.RemoveShapeLibraryFailure, ex);
					ControlUtils.ExecuteThreadSafeAsync(this, () => Dialogs.ShowErrorMessageBox(this, ex, Strings.RemoveShapeLibraryFailure));
				});
			}
		}

		private void PerformConfigureMenuClick(object sender, EventArgs e)
		{
			ShapeLibraryPane page = GetSelectedLibraryPanel();
			if (page != null)
				EditShapeLibrarySettings(page);
		}

		private void PreviousButtonSpec_Click(object sender, EventArgs e)
		{
			// The navigator selects the previous page, which raises SelectedPageChanged and
			// updates the buttons.
			_shapeLibrariesNavigator.PerformPreviousAction();
		}

		private void NextButtonSpec_Click(object sender, EventArgs e)
		{
			_shapeLibrariesNavigator.PerformNextAction();
		}

		private void EditAccount_Click(object sender, EventArgs e)
		{
			OnEditAccountClick();
		}

		private void DragDropHandler_ShapeDragStart(object sender, DragStartEventArgs e)
		{
			OnShapeDragStart(e);
		}

		private void DragDropHandler_ShapeDragging(object sender, DraggingEventArgs e)
		{
			OnShapeDragging(e);
		}

		/// <summary>
		/// Shows a wait cursor for the whole drop, including any blocking download, and restores
		/// the default cursor even if something throws.
		/// </summary>
		private void DragDropHandler_ShapeDrop(object sender, ShapeButtonMouseEventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				IShape shape = e.Button.GetShape();
				bool isAvailable = e.Button.IsAvailableInTrial();
				System.IO.Stream shapeData = null;

				// The container takes the data from the shape; an online shape is downloaded first, with a tool tip.
				if (isAvailable && shape is IOnlineShape)
					shapeData = DownloadShapeData((IOnlineShape)shape, e.Location);

				// Three cases: a shape not available in the trial raises the drop with isAvailable
				// false; a local shape raises it directly; an available online shape raises it
				// only if the download returned data.
				if (!isAvailable || !(shape is IOnlineShape) || shapeData != null)
					OnShapeDrop(new ShapeDropEventArgs(shape, isAvailable, e.Location));
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void DragDropHandler_ShapeDragEnd(object sender, EventArgs e)
		{
			OnShapeDragEnd();
		}

		private void Page_EnablingAddOrUpdateShape(object sender, CancelEventArgs e)
		{
			OnEnablingAddOrUpdateShape(e);
		}

		private void Page_ShapeDataRequested(object sender, ShapeDataRequestedEventArgs e)
		{
			OnShapeDataRequested(e);
		}

		private void Page_ShowingAddShapes(object sender, CancelEventArgs e)
		{
			// These plain events have no custom accessors and are raised directly with this
			// control as sender.
			if (ShowingAddShapes != null)
				ShowingAddShapes(this, e);
		}

		private void Page_EnablingAddShapeToSlide(object sender, CancelEventArgs e)
		{
			if (EnablingAddShapeToSlide != null)
				EnablingAddShapeToSlide(this, e);
		}

		private void Page_ShapesDataRequested(object sender, ShapesDataRequestedEventArgs e)
		{
			if (ShapesDataRequested != null)
				ShapesDataRequested(this, e);
		}

		private void Page_ItemNameRequested(object sender, ItemRequestedEventArgs<string> e)
		{
			// Panes receive the client ID, or an empty string when it was never set.
			e.RequestedItem = _clientId ?? string.Empty;
		}

		private void Page_ShapeDragStart(object sender, ItemEventArgs<ShapeButton> e)
		{
			// The pane's shape-selected event starts the drag; the controller then raises the
			// start, dragging, drop and finish callbacks.
			_dragDropHandler.BeginDrag(e.Item);
		}

		private void Page_ShapeDoubleClick(object sender, ItemEventArgs<ShapeButton> e)
		{
			// Passes the shape and its trial availability; nothing is downloaded here.
			OnShapeDoubleClick(new ShapeDoubleClickEventArgs(e.Item.GetShape(), e.Item.IsAvailableInTrial()));
		}

		private void Page_ShowFullVersionRequiredMessage(object sender, EventArgs e)
		{
			OnShowFullVersionRequiredMessage();
		}

		private void RemoveSelectedShapeLibrary()
		{
			// Removal is tried in the online collection first; only when that reports false is the
			// local collection asked.
			IShapeLibrary lib = GetSelectedShapeLibrary();
			if (lib != null
				&& Dialogs.ShowQuestionMessageBox(this, string.Format(Strings.RemoveShapeLibraryConfirmation, lib.Name), MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				if (_onlineShapeLibraries == null || !_onlineShapeLibraries.RemoveShapeLibrary(lib))
				{
					if (_localShapeLibraries != null)
						_localShapeLibraries.RemoveShapeLibrary(lib);
				}
			}
		}

		private void EditShapeLibrarySettings(ShapeLibraryPane page)
		{
			// A pane whose library was already cleared opens no dialog.
			IShapeLibrary library = page.GetShapeLibrary();
			if (library == null)
				return;

			using (ShapeLibrarySettingsDialog dlg = new ShapeLibrarySettingsDialog())
			{
				dlg.SetName(library.Name);
				// Local libraries show an empty ID.
				dlg.SetId(library is IOnlineShapeLibrary ? ((IOnlineShapeLibrary)library).Id : string.Empty);
				dlg.SetAccessRights(library.AccessRights);

				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					Dictionary<ShapeLibraryProperty, object> properties = new Dictionary<ShapeLibraryProperty, object>();
					// Only a changed name is collected; an unchanged name leaves the dictionary
					// empty and nothing is applied.
					if (dlg.GetName() != library.Name)
						properties.Add(ShapeLibraryProperty.Name, dlg.GetName());

					if (properties.Count > 0)
					{
						// Update library state on server...
						page.ApplyShapeProperties(properties);
					}
				}
			}
		}

		private void AddShapeLibraryForm_ShapeLibraryAdded(object sender, ItemEventArgs<IOnlineShapeLibrary> e)
		{
			KryptonPage page;
			// A library that has no page yet is not selected.
			if (_shapeLibraryPages.TryGetValue(e.Item, out page))
				_shapeLibrariesNavigator.SelectedPage = page;
		}

		private void DownloadForm_CategoryDownload(object sender, ItemEventArgs<ICategory> e)
		{
			// Called after the download form reports a downloaded category.
			SelectShapeLibraryShapeCategory(e.Item);
		}

		private void DownloadShapeLibrary_BeforeUpdate(object sender, CancelEventArgs e)
		{
			// The update is cancelled unless the download form is visible; Visible is read on the
			// UI thread through Invoke.
			MethodInvoker methodInvoker = delegate
			                              	{
												e.Cancel = !_downloadForm.Visible;
			                              	};

			// Without handles on this control and the form, the update is cancelled outright.
			if (IsHandleCreated && !Disposing && _downloadForm != null && _downloadForm.IsHandleCreated)
				Invoke(methodInvoker);
			else
				e.Cancel = true;
		}

		private void DownloadShapeLibraries_ShapeLibraryAdded(object sender, ItemEventArgs<IShapeLibrary> e)
		{
			((IOnlineShapeLibrary)e.Item).BeforeUpdate += new CancelEventHandler(DownloadShapeLibrary_BeforeUpdate);
			((IOnlineShapeLibrary)e.Item).UpdateInterval = 1800;
		}

		private void DownloadShapeLibraries_ShapeLibraryRemoved(object sender, ItemEventArgs<IShapeLibrary> e)
		{
			((IOnlineShapeLibrary)e.Item).BeforeUpdate -= new CancelEventHandler(DownloadShapeLibrary_BeforeUpdate);
		}

		private void ShapeLibrary_NameChanged(object sender, EventArgs e)
		{
			IShapeLibrary shapeLibrary = sender as IShapeLibrary;
			// Name changes are ignored before the handle exists; OnHandleCreated rebuilds the
			// pages with current names.
			if (shapeLibrary != null && IsHandleCreated && !Disposing)
			{
				MethodInvoker methodInvoker = delegate
				                              	{
				                              		KryptonPage page;
				                              		// Looked up inside the posted call, so a library
				                              		// removed in the meantime changes no tab.
				                              		if (_shapeLibraryPages.TryGetValue(shapeLibrary, out page))
				                              			page.Text = shapeLibrary.Name;
				                              	};

				BeginInvoke(methodInvoker);
			}
		}

		// These are changes directly to the shape library settings...
		private void OnlineShapeLibrary_PropertiesChanged(object sender, PropertiesChangedEventArgs<ShapeLibraryProperty> e)
		{
			// Only access-right changes of the current library matter, because only they affect
			// CanAddShape and CanAddUser.
			if (e.Properties.Contains(ShapeLibraryProperty.AccessRights))
			{
				IOnlineShapeLibrary library = sender as IOnlineShapeLibrary;
				if (library != null && _currentShapeLibrary.Value == library && IsHandleCreated && !Disposing)
				{
					MethodInvoker methodInvoker = UpdateAccessRightsCapabilitiesState;

					Invoke(methodInvoker);
				}
			}
		}

		private void OnlineShapeLibrary_BeforeUpdate(object sender, CancelEventArgs e)
		{
			// Updates of libraries other than the selected one are cancelled; |= keeps a cancel
			// set by earlier handlers.
			MethodInvoker handler =
				delegate
				{
					IOnlineShapeLibrary library = sender as IOnlineShapeLibrary;
					if (library != null)
						e.Cancel |= _currentShapeLibrary.Value != library;

					// A cancelled update clears the pane's status message.
					if (e.Cancel)
					{
						ShapeLibraryPane page = GetLibraryPanel(library);
						if (page != null)
							page.ShowStatusMessage(string.Empty, string.Empty, null, false);
					}
				};

			// Without a handle, or while disposing, the update is always cancelled.
			if (IsHandleCreated && !Disposing)
				Invoke(handler);
			else
				e.Cancel = true;
		}

		/// <summary>
		/// Added is handled with Invoke, so the page exists before the collection's raiser
		/// continues.
		/// </summary>
		private void ShapeLibraries_ShapeLibraryAdded(object sender, ItemEventArgs<IShapeLibrary> e)
		{
			MethodInvoker handler =
				delegate
				{
					AddShapeLibraryPanel(e.Item);
				};

			if (IsHandleCreated && !Disposing)
				Invoke(handler);
		}

		/// <summary>
		/// Removal is posted with BeginInvoke and runs later on the UI thread.
		/// </summary>
		private void ShapeLibraries_ShapeLibraryRemoved(object sender, ItemEventArgs<IShapeLibrary> e)
		{
			MethodInvoker handler =
				delegate
				{
					RemoveShapeLibraryPanel(e.Item);
				};

			if (IsHandleCreated && !Disposing)
				BeginInvoke(handler);
		}

		private void ShapeLibraries_OrderChanged(object sender, EventArgs e)
		{
			// Reordering is posted with BeginInvoke, like removal.
			MethodInvoker handler = ReorderShapeLibraryPages;

			if (IsHandleCreated && !Disposing)
				BeginInvoke(handler);
		}

		/// <summary>
		/// The Loaded event can make the shared-shapes page appear or disappear.
		/// </summary>
		private void ShapeLibraries_Loaded(object sender, EventArgs e)
		{
			MethodInvoker handler =
				delegate
				{
					UpdateVisibilityOfPanelsThatShouldLoadFirst();
				};

			if (IsHandleCreated && !Disposing)
				Invoke(handler);
		}

		private void ShapeLibrariesNavigator_SelectedPageChanged(object sender, EventArgs e)
		{
			// The new pane gets the current search text because typing only filters the pane
			// selected at that moment.
			ShapeLibraryPane page = GetSelectedLibraryPanel();
			if (page != null)
			{
				page.SetSearchText(_shapesSearchTextBox.Text);
				page.Select();
			}
			else if (_shapeLibrariesNavigator.SelectedPage == _sharedShapesPage)
				_sharedLibrariesPanel.Select();

			// Null for the shared-shapes page, which makes every capability flag false.
			_currentShapeLibrary.Value = GetSelectedShapeLibrary();
			var onlineLibrary = _currentShapeLibrary.Value as IOnlineShapeLibrary;
			if (onlineLibrary != null)
			{
				// An online library is refreshed when its LastUpdated is more than 5 seconds
				// before now; 10 s ago triggers Update(false), 2 s ago does not.
				if (onlineLibrary.LastUpdated < DateTime.UtcNow.AddSeconds(-5))
					onlineLibrary.Update(false);
			}

			UpdateNavigatorButtonsState();
			UpdateCapabilitiesState();
		}

		/// <summary>
		/// Adding or removing tabs changes both the arrow states and whether the shared page should
		/// show.
		/// </summary>
		private void ShapeLibrariesNavigator_TabCountChanged(object sender, EventArgs e)
		{
			UpdateNavigatorButtonsState();
			UpdateVisibilityOfPanelsThatShouldLoadFirst();
		}

		private void ShapeLibrariesNavigator_TabMoved(object sender, TabMovedEventArgs e)
		{
			UpdateNavigatorButtonsState();
		}

		/// <summary>
		/// The renderer is disposed only on explicit disposal and only when the designer container
		/// exists.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();

				if (_shapeLibraryRenderer != null)
				{
					_shapeLibraryRenderer.Dispose();
					_shapeLibraryRenderer = null;
				}
			}

			base.Dispose(disposing);
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			// Multiplies into the running factor before the base class scales the child controls.
			_scaleFactor = new SizeF(_scaleFactor.Width * factor.Width, _scaleFactor.Height * factor.Height);

			base.ScaleControl(factor, specified);
		}

		/// <summary>
		/// Set while OnEnter selects the pane, so a nested Enter does not select it again.
		/// </summary>
		private bool _selectingPage; // Mono raises Enter again from inside Select

		protected override void OnEnter(EventArgs e)
		{
			// Focus entering this control moves on to the selected library pane.
			var page = GetSelectedLibraryPanel();
			if (page != null && !_selectingPage)
			{
				_selectingPage = true;
				try { page.Select(); } finally { _selectingPage = false; }
			}

			base.OnEnter(e);
		}

		#region Renderer event handlers 

		protected void Renderer_RepaintRequested(object sender, EventArgs e)
		{
			RenderNavigator();
			RenderUi();
		}

		#endregion Renderer event handlers 

		#region Event invocators 

		protected void OnEnablingAddOrUpdateShape(CancelEventArgs e)
		{
			if (_enablingAddOrUpdateShape != null)
				_enablingAddOrUpdateShape(this, e);
		}

		/// <summary>
		/// Creates the arguments when none are given and returns them, so the caller can read what
		/// the handlers filled in.
		/// </summary>
		protected ShapeDataRequestedEventArgs OnShapeDataRequested(ShapeDataRequestedEventArgs e = null)
		{
			if (e == null)
				e = new ShapeDataRequestedEventArgs();

			if (_shapeDataRequested != null)
				_shapeDataRequested(this, e);

			return e;
		}

		protected void OnShapeDragStart(DragStartEventArgs e)
		{
			if (_shapeDragStart != null)
				_shapeDragStart(this, e);
		}

		protected void OnShapeDragging(DraggingEventArgs e)
		{
			if (_shapeDragging != null)
				_shapeDragging(this, e);
		}

		protected void OnShapeDrop(ShapeDropEventArgs e)
		{
			if (_shapeDrop != null)
				_shapeDrop(this, e);
		}

		protected void OnShapeDragEnd()
		{
			if (_shapeDragEnd != null)
				_shapeDragEnd(this, EventArgs.Empty);
		}

		protected void OnShapeDoubleClick(ShapeDoubleClickEventArgs e)
		{
			if (_shapeDoubleClick != null)
				_shapeDoubleClick(this, e);
		}

		protected void OnOrderLinkClick()
		{
			if (_orderLinkClick != null)
				_orderLinkClick(this, EventArgs.Empty);
		}

		protected void OnCanAddShapeChanged()
		{
			if (_canAddShapeChanged != null)
				_canAddShapeChanged(this, EventArgs.Empty);
		}

		protected void OnCanImportShapesChanged()
		{
			if (_canImportShapesChanged != null)
				_canImportShapesChanged(this, EventArgs.Empty);
		}

		protected void OnCanAddUserChanged()
		{
			if (_canAddUserChanged != null)
				_canAddUserChanged(this, EventArgs.Empty);
		}

		protected void OnShowFullVersionRequiredMessage()
		{
			if (_showFullVersionRequiredMessage != null)
				_showFullVersionRequiredMessage(this, EventArgs.Empty);
		}

		#endregion Event invocators 

		#region Krypton Component Events 

		private void SearchTextBox_TextChanged(object sender, EventArgs e)
		{
			// Only the selected pane is filtered; the others get the text when their tab is
			// selected.
			var page = GetSelectedLibraryPanel();
			if (page != null)
				page.SetSearchText(_shapesSearchTextBox.Text);
		}

		#endregion Krypton Component Events 

		#region Implemetation 

		/// <summary>
		/// Method to retranslate the UI
		/// </summary>
		private void RetranslateUi()
		{
			// Placeholder text for the shape search box
			_shapesSearchTextBox.DefaultText = Strings.ShapesSearchBox;

			// Title displayed in the shared shapes tab
			_sharedShapesPage.Text = Strings.SharedShapesTab;

			// All visible texts come from the localized Strings resources, replacing the designer
			// texts.
			_sharedShapesMessageLabel.Text = Strings.SharedShapesBody;

			_addUserMenuItem.Text = Strings.AddUserMenu;

			_removeShapeLibraryMenuItem.Text = Strings.RemoveShapeLibraryMenu;
			_removeShapeLibraryCompletelyMenuItem.Text = Strings.RemoveShapeLibraryCompletelyMenu;

			_shapeLibrarySettingsMenuItem.Text = Strings.ShapeLibrarySettingsMenu;

			// Tooltips of the three navigator buttons: previous tab, next tab and add library.
			_shapesNavigatorPrevButtonSpec.ToolTipTitle = Strings.SelectPreviousTabButtonTooltipTitle;
			_shapesNavigatorPrevButtonSpec.ToolTipBody = Strings.SelectPreviousTabButtonTooltipBody;
			_shapesNavigatorNextButtonSpec.ToolTipTitle = Strings.SelectNextTabButtonTooltipTitle;
			_shapesNavigatorNextButtonSpec.ToolTipBody = Strings.SelectNextTabButtonTooltipBody;
			_shapesNavigatorAddButtonSpec.ToolTipTitle = Strings.AddShapeLibraryButtonTooltipTitle;
			_shapesNavigatorAddButtonSpec.ToolTipBody = Strings.AddShapeLibraryButtonTooltipBody;
		}

		private void UpdateNavigatorButtonsState()
		{
			// The previous arrow is hidden on the first tab, while the next arrow is only disabled
			// on the last; with 3 pages and index 2 it is disabled.
			this._shapesNavigatorPrevButtonSpec.Visible = this._shapeLibrariesNavigator.SelectedIndex > 0;
			this._shapesNavigatorNextButtonSpec.Enabled = this._shapeLibrariesNavigator.SelectedIndex < this._shapeLibrariesNavigator.Pages.Count - 1
				? ButtonEnabled.True
				: ButtonEnabled.False;
		}

		private void UpdateVisibilityOfPanelsThatShouldLoadFirst()
		{
			// Fresh lock objects stand in for missing collections so the nested lock order stays
			// the same as elsewhere.
			object localLock = _localShapeLibraries != null ? _localShapeLibraries.SyncRoot : new object();
			object onlineLock = _onlineShapeLibraries != null ? _onlineShapeLibraries.SyncRoot : new object();
			lock (localLock)
			{
				lock (onlineLock)
				{
					// Visible only when the local collection is absent or loaded and the online
					// collection is present, loaded and empty; before loading finishes it stays
					// hidden.
					this._sharedShapesPage.Visible = (_localShapeLibraries == null || _localShapeLibraries.IsLoaded) &&
					                                 _onlineShapeLibraries != null && _onlineShapeLibraries.IsLoaded &&
					                                 _onlineShapeLibraries.Count() == 0;
				}
			}
		}

		private void ReorderShapeLibraryPages()
		{
			object localLock = _localShapeLibraries != null ? _localShapeLibraries.SyncRoot : new object();
			object onlineLock = _onlineShapeLibraries != null ? _onlineShapeLibraries.SyncRoot : new object();
			lock (localLock)
			{
				lock (onlineLock)
				{
					// The query is lazy and runs inside the foreach, still under both locks;
					// OrderBy is stable, so equal keys keep dictionary order.
					IEnumerable<KryptonPage> orderedLibraryPages = _shapeLibraryPages
						.OrderBy(kvp => GetShapeLibraryOrder(kvp.Key))
						.Select(kvp => kvp.Value);

					_shapeLibrariesNavigator.SuspendLayout();
					try
					{
						// Remove and Insert can change the selection, so it is restored
						// afterwards.
						KryptonPage selectedPage = _shapeLibrariesNavigator.SelectedPage;

						int index = 0;
						foreach (KryptonPage page in orderedLibraryPages)
						{
							// Only pages out of place are moved; library pages fill indexes 0 to
							// n-1 and the shared page ends up after them.
							if (_shapeLibrariesNavigator.Pages.IndexOf(page) != index)
							{
								_shapeLibrariesNavigator.Pages.Remove(page);
								_shapeLibrariesNavigator.Pages.Insert(index, page);
							}

							index++;
						}

						_shapeLibrariesNavigator.SelectedPage = selectedPage;
					}
					finally
					{
						// ResumeLayout(true) lays the navigator out once after all moves.
						_shapeLibrariesNavigator.ResumeLayout(true);
					}
				}
			}
		}

		/// <summary>
		/// Sort key for a tab: locals by index, onlines after all locals, unknown libraries last in
		/// their group.
		/// </summary>
		private int GetShapeLibraryOrder(IShapeLibrary shapeLibrary)
		{
			int localShapeLibraryIndex = _localShapeLibraries != null ? _localShapeLibraries.IndexOf(shapeLibrary) : -1;
			int onlineShapeLibraryIndex = localShapeLibraryIndex == -1 && _onlineShapeLibraries != null ? _onlineShapeLibraries.IndexOf(shapeLibrary) : -1;

			// Example with 3 local and 2 online libraries: local index 2 gives 2, online index 1
			// gives 3 + 1 = 4.
			if (localShapeLibraryIndex != -1)
				return localShapeLibraryIndex;

			int localCount = _localShapeLibraries != null ? _localShapeLibraries.Count() : 0;

			if (onlineShapeLibraryIndex != -1)
				return localCount + onlineShapeLibraryIndex;

			// An online library missing from the collection gets 3 + 2 = 5 in that example, and a
			// non-online one missing from both gets 3.
			if (shapeLibrary is IOnlineShapeLibrary)
				return localCount + (_onlineShapeLibraries != null ? _onlineShapeLibraries.Count() : 0);

			return localCount;
		}

		private IShapeLibrary GetSelectedShapeLibrary()
		{
			// Linear search through the map; null for the shared page or when no page is selected.
			KryptonPage kryptonPage = _shapeLibrariesNavigator.SelectedPage;

			if (kryptonPage != null)
			{
				foreach (KeyValuePair<IShapeLibrary, KryptonPage> curShapeLibraryPage in _shapeLibraryPages)
				{
					if (curShapeLibraryPage.Value == kryptonPage)
						return curShapeLibraryPage.Key;
				}
			}

			return null;
		}

		private ShapeLibraryPane GetLibraryPanel(KryptonPage page)
		{
			// The pane is always added as the page's first control, ahead of any download panel;
			// the shared page's first child is not a pane, so the result is null.
			return page.Controls.Count > 0
				? page.Controls[0] as ShapeLibraryPane
				: null;
		}

		private ShapeLibraryPane GetLibraryPanel(IShapeLibrary library)
		{
			KryptonPage page;
			// Null when the library has no page.
			if (_shapeLibraryPages.TryGetValue(library, out page))
				return GetLibraryPanel(page);

			return null;
		}

		private System.Collections.Generic.IEnumerable<ShapeLibraryPane> GetLibraryPanels()
		{
			// A new list is returned, so callers can loop over it while pages are added or
			// removed.
			List<ShapeLibraryPane> libraryPanels = new List<ShapeLibraryPane>();

			foreach (KeyValuePair<IShapeLibrary, KryptonPage> curShapeLibraryPage in _shapeLibraryPages)
			{
				ShapeLibraryPane curLibraryPanel = GetLibraryPanel(curShapeLibraryPage.Value);
				if (curLibraryPanel != null)
					libraryPanels.Add(curLibraryPanel);
			}

			return libraryPanels;
		}

		private ShapeLibraryPane GetSelectedLibraryPanel()
		{
			KryptonPage page = _shapeLibrariesNavigator.SelectedPage;
			if (page != null)
				return GetLibraryPanel(page);

			return null;
		}

		/// <summary>
		/// Undoes AddShapeLibraryPanel: unsubscribes library events, removes the page, detaches the
		/// pane's handlers and disposes the page; a library without a page is ignored.
		/// </summary>
		private void RemoveShapeLibraryPanel(IShapeLibrary shapeLibrary)
		{
			KryptonPage page;
			if (_shapeLibraryPages.TryGetValue(shapeLibrary, out page))
			{
				((IShapeLibrary)shapeLibrary).NameChanged -= new EventHandler(ShapeLibrary_NameChanged);

				IOnlineShapeLibrary onlineShapeLibrary = shapeLibrary as IOnlineShapeLibrary;
				if (onlineShapeLibrary != null)
				{
					onlineShapeLibrary.BeforeUpdate -= new CancelEventHandler(OnlineShapeLibrary_BeforeUpdate);
					((IShapeLibrary)onlineShapeLibrary).PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs<ShapeLibraryProperty>>(OnlineShapeLibrary_PropertiesChanged);
				}

				// The page leaves the navigator before it is disposed, which raises
				// TabCountChanged.
				_shapeLibrariesNavigator.Pages.Remove(page);

				ShapeLibraryPane panel = GetLibraryPanel(page);
				if (panel != null)
				{
					// The pane releases its library and its handlers are removed with the same
					// methods AddShapeLibraryPanel attached.
					panel.SetShapeLibrary(null);
					panel.RemoveCancelRequestedHandler(new CancelEventHandler(Page_EnablingAddOrUpdateShape));
					panel.RemoveCategoryCancelRequestedHandler(new CancelEventHandler(Page_ShowingAddShapes));
					panel.RemoveShapeCancelRequestedHandler(new CancelEventHandler(Page_EnablingAddShapeToSlide));
					panel.RemoveShapeDataRequestedHandler(new EventHandler<ShapeDataRequestedEventArgs>(Page_ShapeDataRequested));
					panel.RemoveShapesDataRequestedHandler(new EventHandler<ShapesDataRequestedEventArgs>(Page_ShapesDataRequested));
					panel.RemoveShapeSelectedHandler(new EventHandler<ItemEventArgs<ShapeButton>>(Page_ShapeDragStart));
					panel.RemoveShapeDoubleClickedHandler(new EventHandler<ItemEventArgs<ShapeButton>>(Page_ShapeDoubleClick));
					panel.RemoveRefreshedHandler(new EventHandler(Page_ShowFullVersionRequiredMessage));
					panel.RemoveItemNameRequestedHandler(new EventHandler<ItemRequestedEventArgs<string>>(Page_ItemNameRequested));
				}
				// The page's download panel leaves the tracked list so DownloadPanelsExpanded
				// stops toggling it.
				_downloadPanels.RemoveAll(downloadPanel => downloadPanel.Parent == page);

				page.Dispose();

				// The map entry goes last; handlers reached during removal can still find the
				// library.
				_shapeLibraryPages.Remove(shapeLibrary);
			}
		}

		private void UpdateCapabilitiesState()
		{
			// Recomputes all four flags, each raising its Changed event only on a real change.
			UpdateCapabilitiesStateForDownloadShapes();
			UpdateCapabilitiesStateForAddShape();
			UpdateCapabilitiesStateForImportShapes();
			UpdateCapabilitiesStateForAddUser();
		}

		/// <summary>
		/// Only the flags that depend on access rights are recomputed after a rights change.
		/// </summary>
		private void UpdateAccessRightsCapabilitiesState()
		{
			UpdateCapabilitiesStateForAddShape();
			UpdateCapabilitiesStateForAddUser();
		}

		private void UpdateCapabilitiesStateForAddShape()
		{
			bool oldCanAddShape = CanAddShape;

			// A local library always allows adding; an online one needs ReadWrite or higher; no
			// current library gives false.
			SetIsCanAddShape(
				_currentShapeLibrary.Value != null
				&& (!(_currentShapeLibrary.Value is IOnlineShapeLibrary)
					|| _currentShapeLibrary.Value.AccessRights >= ShapeLibraryAccessRights.ReadWrite));

			if (CanAddShape != oldCanAddShape)
				OnCanAddShapeChanged();
		}

		private void UpdateCapabilitiesStateForDownloadShapes()
		{
			bool oldCanDownloadShapes = CanDownloadShapes;

			// Needs a download collection and at least one local library; the selected tab plays
			// no part.
			_isCanDownloadShapes = _downloadShapeLibraries != null && _localShapeLibraries != null && _localShapeLibraries.Any();

			if (CanDownloadShapes != oldCanDownloadShapes && CanDownloadShapesChanged != null)
				CanDownloadShapesChanged(this, EventArgs.Empty);
		}

		private void UpdateCapabilitiesStateForImportShapes()
		{
			bool oldCanImportShapes = CanImportShapes;

			// Only local libraries accept imports; online libraries and the shared page give
			// false.
			SetIsCanImportShapes(
				_currentShapeLibrary.Value != null
				&& !(_currentShapeLibrary.Value is IOnlineShapeLibrary));

			if (CanImportShapes != oldCanImportShapes)
				OnCanImportShapesChanged();
		}

		private void UpdateCapabilitiesStateForAddUser()
		{
			bool oldCanAddUser = CanAddUser;

			IOnlineShapeLibrary library = _currentShapeLibrary.Value as IOnlineShapeLibrary;

			// Only an online library with Admin rights allows adding users.
			SetIsCanAddUser(
				library != null &&
				library.AccessRights == ShapeLibraryAccessRights.Admin);

			if (CanAddUser != oldCanAddUser)
				OnCanAddUserChanged();
		}

		#endregion Implemetation 

		#endregion Methods

		#region Component Designer generated code

		/// <summary>
		/// Designer layout: a search box row above the navigator, which starts with only the
		/// shared-shapes page; the context menu, navigator and button handlers are wired here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._kryptonContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._addUserMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._sharedShapesTabContextMenuSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this._removeShapeLibraryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._removeShapeLibraryCompletelyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._sharedShapesTabContextMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
			this._shapeLibrarySettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._layoutPanel = new CustomBackgroundControl();
			this._shapesSearchPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
			this._shapesSearchTextBox = new SearchTextBox2();
			this._shapeLibrariesPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
			this._shapeLibrariesNavigator = new ComponentFactory.Krypton.Navigator.KryptonNavigator();
			this._shapesNavigatorPrevButtonSpec = new ComponentFactory.Krypton.Navigator.ButtonSpecNavigator();
			this._shapesNavigatorNextButtonSpec = new ComponentFactory.Krypton.Navigator.ButtonSpecNavigator();
			this._shapesNavigatorAddButtonSpec = new ComponentFactory.Krypton.Navigator.ButtonSpecNavigator();
			this._sharedShapesPage = new ComponentFactory.Krypton.Navigator.KryptonPage();
			this._sharedShapesPanel = new ScalingTableLayout();
			this._sharedShapesMessageLabel = new ComponentFactory.Krypton.Toolkit.KryptonWrapLabel();
			this._sharedLibrariesPanel = new ShapeLibraryPanel();
			this._kryptonContextMenu.SuspendLayout();
			this._layoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._shapesSearchPanel)).BeginInit();
			this._shapesSearchPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._shapeLibrariesPanel)).BeginInit();
			this._shapeLibrariesPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._shapeLibrariesNavigator)).BeginInit();
			this._shapeLibrariesNavigator.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._sharedShapesPage)).BeginInit();
			this._sharedShapesPage.SuspendLayout();
			this._sharedShapesPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _kryptonContextMenu
			// 
			this._kryptonContextMenu.Font = new System.Drawing.Font("Segoe UI", 9F);
			this._kryptonContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this._addUserMenuItem,
				this._sharedShapesTabContextMenuSeparator2,
				this._removeShapeLibraryMenuItem,
				this._removeShapeLibraryCompletelyMenuItem,
				this._sharedShapesTabContextMenuSeparator,
				this._shapeLibrarySettingsMenuItem});
			this._kryptonContextMenu.Name = "_kryptonContextMenu";
			this._kryptonContextMenu.Size = new System.Drawing.Size(156, 82);
			this._kryptonContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.KryptonContextMenu_Opening);
			// 
			// _addUserMenuItem
			// 
			this._addUserMenuItem.Name = "_addUserMenuItem";
			this._addUserMenuItem.Size = new System.Drawing.Size(155, 22);
			this._addUserMenuItem.Text = "Add User...";
			this._addUserMenuItem.Click += new System.EventHandler(this.PerformAddUserMenuClick);
			// 
			// _sharedShapesTabContextMenuSeparator2
			// 
			this._sharedShapesTabContextMenuSeparator2.Name = "_sharedShapesTabContextMenuSeparator2";
			this._sharedShapesTabContextMenuSeparator2.Size = new System.Drawing.Size(152, 6);
			// 
			// _removeShapeLibraryMenuItem
			// 
			this._removeShapeLibraryMenuItem.Name = "_removeShapeLibraryMenuItem";
			this._removeShapeLibraryMenuItem.Size = new System.Drawing.Size(155, 22);
			this._removeShapeLibraryMenuItem.Text = "Remove";
			this._removeShapeLibraryMenuItem.Click += new System.EventHandler(this.PerformDeleteMenuClick);
			// 
			// _removeShapeLibraryCompletelyMenuItem
			// 
			this._removeShapeLibraryCompletelyMenuItem.Name = "_removeShapeLibraryCompletelyMenuItem";
			this._removeShapeLibraryCompletelyMenuItem.Size = new System.Drawing.Size(155, 22);
			this._removeShapeLibraryCompletelyMenuItem.Text = "Delete for All Users";
			this._removeShapeLibraryCompletelyMenuItem.Click += new System.EventHandler(this.PerformDeleteCompletelyMenuClick);
			// 
			// _sharedShapesTabContextMenuSeparator
			// 
			this._sharedShapesTabContextMenuSeparator.Name = "_sharedShapesTabContextMenuSeparator";
			this._sharedShapesTabContextMenuSeparator.Size = new System.Drawing.Size(152, 6);
			// 
			// _shapeLibrarySettingsMenuItem
			// 
			this._shapeLibrarySettingsMenuItem.Name = "_shapeLibrarySettingsMenuItem";
			this._shapeLibrarySettingsMenuItem.Size = new System.Drawing.Size(155, 22);
			this._shapeLibrarySettingsMenuItem.Text = "Settings...";
			this._shapeLibrarySettingsMenuItem.Click += new System.EventHandler(this.PerformConfigureMenuClick);
			// 
			// _layoutPanel
			// 
			this._layoutPanel.BackColor = System.Drawing.Color.Transparent;
			this._layoutPanel.ColumnCount = 1;
			this._layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._layoutPanel.Controls.Add(this._shapesSearchPanel, 0, 0);
			this._layoutPanel.Controls.Add(this._shapeLibrariesPanel, 0, 1);
			this._layoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._layoutPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
			this._layoutPanel.Location = new System.Drawing.Point(0, 0);
			this._layoutPanel.Name = "_layoutPanel";
			this._layoutPanel.RowCount = 3;
			this._layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._layoutPanel.Size = new System.Drawing.Size(320, 400);
			this._layoutPanel.TabIndex = 0;
			// 
			// _shapesSearchPanel
			// 
			this._shapesSearchPanel.AutoSize = true;
			this._shapesSearchPanel.Controls.Add(this._shapesSearchTextBox);
			this._shapesSearchPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._shapesSearchPanel.Location = new System.Drawing.Point(0, 0);
			this._shapesSearchPanel.Margin = new System.Windows.Forms.Padding(0);
			this._shapesSearchPanel.Name = "_shapesSearchPanel";
			this._shapesSearchPanel.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this._shapesSearchPanel.Size = new System.Drawing.Size(320, 24);
			this._shapesSearchPanel.StateCommon.Draw = ComponentFactory.Krypton.Toolkit.InheritBool.False;
			this._shapesSearchPanel.TabIndex = 8;
			// 
			// _shapesSearchTextBox
			// 
			this._shapesSearchTextBox.DefaultText = "Search shapes";
			this._shapesSearchTextBox.Dock = System.Windows.Forms.DockStyle.Top;
			this._shapesSearchTextBox.Location = new System.Drawing.Point(3, 3);
			this._shapesSearchTextBox.Name = "_shapesSearchTextBox";
			this._shapesSearchTextBox.Size = new System.Drawing.Size(314, 21);
			this._shapesSearchTextBox.StateCommon.Content.Color1 = System.Drawing.Color.FromArgb(168, 168, 168);
			this._shapesSearchTextBox.StateCommon.Content.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Italic);
			this._shapesSearchTextBox.TabIndex = 7;
			this._shapesSearchTextBox.TextChanged += new System.EventHandler(this.SearchTextBox_TextChanged);
			// 
			// _shapeLibrariesPanel
			// 
			this._shapeLibrariesPanel.Controls.Add(this._shapeLibrariesNavigator);
			this._shapeLibrariesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._shapeLibrariesPanel.Location = new System.Drawing.Point(0, 24);
			this._shapeLibrariesPanel.Margin = new System.Windows.Forms.Padding(0);
			this._shapeLibrariesPanel.Name = "_shapeLibrariesPanel";
			this._shapeLibrariesPanel.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this._shapeLibrariesPanel.Size = new System.Drawing.Size(320, 349);
			this._shapeLibrariesPanel.StateCommon.Draw = ComponentFactory.Krypton.Toolkit.InheritBool.False;
			this._shapeLibrariesPanel.TabIndex = 1;
			// 
			// _shapeLibrariesNavigator
			// 
			this._shapeLibrariesNavigator.AllowPageReorder = false;
			this._shapeLibrariesNavigator.Bar.TabBorderStyle = ComponentFactory.Krypton.Toolkit.TabBorderStyle.SquareOutsizeLarge;
			this._shapeLibrariesNavigator.Bar.TabStyle = ComponentFactory.Krypton.Toolkit.TabStyle.Dock;
			this._shapeLibrariesNavigator.Button.ButtonDisplayLogic = ComponentFactory.Krypton.Navigator.ButtonDisplayLogic.None;
			this._shapeLibrariesNavigator.Button.ButtonSpecs.AddRange(new ComponentFactory.Krypton.Navigator.ButtonSpecNavigator[] {
				this._shapesNavigatorPrevButtonSpec,
				this._shapesNavigatorNextButtonSpec,
				this._shapesNavigatorAddButtonSpec});
			this._shapeLibrariesNavigator.Button.CloseButtonDisplay = ComponentFactory.Krypton.Navigator.ButtonDisplay.Hide;
			this._shapeLibrariesNavigator.Button.NextButton.Image = ((System.Drawing.Image)(Resources.Resources.NavigatorNext));
			this._shapeLibrariesNavigator.Button.NextButton.ImageStates.ImageDisabled = ((System.Drawing.Image)(Resources.Resources.NavigatorNext));
			this._shapeLibrariesNavigator.Button.NextButton.UniqueName = "NavigatorNextButton";
			this._shapeLibrariesNavigator.Button.NextButtonAction = ComponentFactory.Krypton.Navigator.DirectionButtonAction.SelectPage;
			this._shapeLibrariesNavigator.Button.PreviousButton.Image = ((System.Drawing.Image)(Resources.Resources.NavigatorPrevious));
			this._shapeLibrariesNavigator.Button.PreviousButton.ImageStates.ImageDisabled = ((System.Drawing.Image)(Resources.Resources.NavigatorPrevious));
			this._shapeLibrariesNavigator.Button.PreviousButton.UniqueName = "NavigatorPreviousButton";
			this._shapeLibrariesNavigator.Button.PreviousButtonAction = ComponentFactory.Krypton.Navigator.DirectionButtonAction.SelectPage;
			this._shapeLibrariesNavigator.Dock = System.Windows.Forms.DockStyle.Fill;
			this._shapeLibrariesNavigator.Group.GroupBorderStyle = ComponentFactory.Krypton.Toolkit.PaletteBorderStyle.ButtonCustom1;
			this._shapeLibrariesNavigator.Location = new System.Drawing.Point(3, 0);
			this._shapeLibrariesNavigator.Margin = new System.Windows.Forms.Padding(0);
			this._shapeLibrariesNavigator.Name = "_shapeLibrariesNavigator";
			this._shapeLibrariesNavigator.OverrideFocus.Tab.Content.DrawFocus = ComponentFactory.Krypton.Toolkit.InheritBool.False;
			this._shapeLibrariesNavigator.Pages.AddRange(new ComponentFactory.Krypton.Navigator.KryptonPage[] {
				this._sharedShapesPage});
			this._shapeLibrariesNavigator.SelectedIndex = 0;
			this._shapeLibrariesNavigator.Size = new System.Drawing.Size(314, 346);
			this._shapeLibrariesNavigator.StateCommon.Bar.ButtonEdgeInside = 0;
			this._shapeLibrariesNavigator.StateCommon.Bar.ButtonEdgeOutside = 0;
			this._shapeLibrariesNavigator.StateCommon.Panel.Draw = ComponentFactory.Krypton.Toolkit.InheritBool.False;
			this._shapeLibrariesNavigator.StateCommon.Tab.Back.Draw = ComponentFactory.Krypton.Toolkit.InheritBool.False;
			this._shapeLibrariesNavigator.StateCommon.Tab.Border.Draw = ComponentFactory.Krypton.Toolkit.InheritBool.False;
			this._shapeLibrariesNavigator.StateCommon.Tab.Border.DrawBorders = ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.All;
			this._shapeLibrariesNavigator.StateCommon.Tab.Content.Padding = new System.Windows.Forms.Padding(-1, 1, -1, 0);
			this._shapeLibrariesNavigator.StateSelected.Tab.Back.Draw = ComponentFactory.Krypton.Toolkit.InheritBool.True;
			this._shapeLibrariesNavigator.StateSelected.Tab.Border.ColorStyle = ComponentFactory.Krypton.Toolkit.PaletteColorStyle.Sigma;
			this._shapeLibrariesNavigator.StateSelected.Tab.Border.Draw = ComponentFactory.Krypton.Toolkit.InheritBool.True;
			this._shapeLibrariesNavigator.StateSelected.Tab.Border.DrawBorders = ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.All;
			this._shapeLibrariesNavigator.StateSelected.Tab.Content.DrawFocus = ComponentFactory.Krypton.Toolkit.InheritBool.False;
			this._shapeLibrariesNavigator.TabIndex = 8;
			this._shapeLibrariesNavigator.ToolTips.AllowButtonSpecToolTips = true;
			this._shapeLibrariesNavigator.SelectedPageChanged += new System.EventHandler(this.ShapeLibrariesNavigator_SelectedPageChanged);
			this._shapeLibrariesNavigator.TabCountChanged += new System.EventHandler(this.ShapeLibrariesNavigator_TabCountChanged);
			this._shapeLibrariesNavigator.TabMoved += new System.EventHandler<ComponentFactory.Krypton.Navigator.TabMovedEventArgs>(this.ShapeLibrariesNavigator_TabMoved);
			// 
			// _shapesNavigatorPrevButtonSpec
			// 
			this._shapesNavigatorPrevButtonSpec.Image = ((System.Drawing.Image)(Resources.Resources.NavigatorPrevious));
			this._shapesNavigatorPrevButtonSpec.ImageStates.ImageDisabled = ((System.Drawing.Image)(Resources.Resources.NavigatorPrevious));
			this._shapesNavigatorPrevButtonSpec.ToolTipStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.ToolTip;
			this._shapesNavigatorPrevButtonSpec.UniqueName = "ShapesNavigatorPrevButtonSpec";
			this._shapesNavigatorPrevButtonSpec.Visible = false;
			this._shapesNavigatorPrevButtonSpec.Click += new System.EventHandler(this.PreviousButtonSpec_Click);
			// 
			// _shapesNavigatorNextButtonSpec
			// 
			this._shapesNavigatorNextButtonSpec.Enabled = ComponentFactory.Krypton.Toolkit.ButtonEnabled.False;
			this._shapesNavigatorNextButtonSpec.Image = ((System.Drawing.Image)(Resources.Resources.NavigatorNext));
			this._shapesNavigatorNextButtonSpec.ImageStates.ImageDisabled = ((System.Drawing.Image)(Resources.Resources.NavigatorNext));
			this._shapesNavigatorNextButtonSpec.ToolTipStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.ToolTip;
			this._shapesNavigatorNextButtonSpec.UniqueName = "ShapesNavigatorNextButtonSpec";
			this._shapesNavigatorNextButtonSpec.Click += new System.EventHandler(this.NextButtonSpec_Click);
			// 
			// _shapesNavigatorAddButtonSpec
			// 
			this._shapesNavigatorAddButtonSpec.Image = ((System.Drawing.Image)(Resources.Resources.GetIconAddSmall(1f)));
			this._shapesNavigatorAddButtonSpec.ToolTipStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.ToolTip;
			this._shapesNavigatorAddButtonSpec.UniqueName = "ShapesNavigatorAddButtonSpec";
			this._shapesNavigatorAddButtonSpec.Click += new System.EventHandler(this.LibraryTabCollectionPopup_Click);
			// 
			// _sharedShapesPage
			// 
			this._sharedShapesPage.AutoHiddenSlideSize = new System.Drawing.Size(200, 200);
			this._sharedShapesPage.Controls.Add(this._sharedShapesPanel);
			this._sharedShapesPage.Flags = 65534;
			this._sharedShapesPage.LastVisibleSet = true;
			this._sharedShapesPage.MinimumSize = new System.Drawing.Size(50, 50);
			this._sharedShapesPage.Name = "_sharedShapesPage";
			this._sharedShapesPage.Size = new System.Drawing.Size(312, 323);
			this._sharedShapesPage.Text = "Shared Shapes";
			this._sharedShapesPage.ToolTipTitle = "Shared Shapes";
			this._sharedShapesPage.UniqueName = "SharedShapesPage";
			// 
			// _sharedShapesPanel
			// 
			this._sharedShapesPanel.AutoSize = true;
			this._sharedShapesPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._sharedShapesPanel.BackColor = System.Drawing.Color.Transparent;
			this._sharedShapesPanel.ColumnCount = 1;
			this._sharedShapesPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._sharedShapesPanel.Controls.Add(this._sharedShapesMessageLabel, 0, 0);
			this._sharedShapesPanel.Controls.Add(this._sharedLibrariesPanel, 0, 1);
			this._sharedShapesPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._sharedShapesPanel.Location = new System.Drawing.Point(0, 0);
			this._sharedShapesPanel.Name = "_sharedShapesPanel";
			this._sharedShapesPanel.RowCount = 3;
			this._sharedShapesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._sharedShapesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._sharedShapesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._sharedShapesPanel.Size = new System.Drawing.Size(312, 244);
			this._sharedShapesPanel.TabIndex = 1;
			// 
			// _sharedShapesMessageLabel
			// 
			this._sharedShapesMessageLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this._sharedShapesMessageLabel.Font = new System.Drawing.Font("Segoe UI", 9F);
			this._sharedShapesMessageLabel.ForeColor = System.Drawing.Color.FromArgb(30, 57, 91);
			this._sharedShapesMessageLabel.Location = new System.Drawing.Point(3, 0);
			this._sharedShapesMessageLabel.Name = "_sharedShapesMessageLabel";
			this._sharedShapesMessageLabel.Padding = new System.Windows.Forms.Padding(3, 9, 3, 3);
			this._sharedShapesMessageLabel.Size = new System.Drawing.Size(306, 42);
			this._sharedShapesMessageLabel.Text = "Shared shape libraries";
			// 
			// _sharedLibrariesPanel
			// 
			this._sharedLibrariesPanel.AutoSize = true;
			this._sharedLibrariesPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._sharedLibrariesPanel.BackColor = System.Drawing.Color.Transparent;
			this._sharedLibrariesPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._sharedLibrariesPanel.Location = new System.Drawing.Point(3, 45);
			this._sharedLibrariesPanel.Name = "_sharedLibrariesPanel";
			this._sharedLibrariesPanel.Size = new System.Drawing.Size(306, 120);
			this._sharedLibrariesPanel.TabIndex = 0;
			// 
			// ShapeLibraryTaskPane
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this._layoutPanel);
			this.Name = "ShapeLibraryTaskPane";
			this.Size = new System.Drawing.Size(320, 400);
			this._kryptonContextMenu.ResumeLayout(false);
			this._layoutPanel.ResumeLayout(false);
			this._layoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._shapesSearchPanel)).EndInit();
			this._shapesSearchPanel.ResumeLayout(false);
			this._shapesSearchPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._shapeLibrariesPanel)).EndInit();
			this._shapeLibrariesPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._shapeLibrariesNavigator)).EndInit();
			this._shapeLibrariesNavigator.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._sharedShapesPage)).EndInit();
			this._sharedShapesPage.ResumeLayout(false);
			this._sharedShapesPage.PerformLayout();
			this._sharedShapesPanel.ResumeLayout(false);
			this._sharedShapesPanel.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion Component Designer generated code
	}
}
