using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Linq;
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.ShapeChef.Common.Localization;
using Lantevex.ShapeChef.Common.Model.Licensing;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary.Local;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary.Online;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary.Properties;
using Lantevex.ShapeChef.Common.Utilities;
using Lantevex.ShapeChef.Common.Utilities.Logging;
using Lantevex.ShapeChef.Common.Utilities.PropertyEvents;
using Lantevex.ShapeChef.Common.Utilities.Requests;
using Lantevex.ShapeChef.Core.Account;
using Lantevex.ShapeChef.Data.ShapeLibrary.Online.WebApi.Exceptions;
using Lantevex.ShapeChef.UI.Common.Utilities;
using Lantevex.ShapeChef.UI.Common.Utilities.NativeMethods;
using Lantevex.ShapeChef.UI.Common.Utilities.Rendering;
using Lantevex.ShapeChef.UI.Licensing;
using Lantevex.ShapeChef.UI.ShapeLibraryTaskPane.Controls;
using Lantevex.ShapeChef.UI.ShapeLibraryTaskPane.Controls.DragDrop;
using Lantevex.ShapeChef.UI.ShapeLibraryTaskPane.Controls.Forms;

namespace Lantevex.ShapeChef.UI.ShapeLibraryTaskPane
{
	/// <summary>
	/// Provides access to local and online shape libraries.
	/// </summary>
	public class ShapeLibraryTaskPane : UserControl
	{
		#region Fields

		private const int WS_EX_COMPOSITED = 0x02000000;

		private ILocalShapeLibraryCollection _localShapeLibraries;
		private IOnlineShapeLibraryCollection _onlineShapeLibraries;
		private IOnlineShapeLibraryCollection _downloadShapeLibraries;

		private ShapeLibraryDownloadForm.ShapeLibraryDownloadForm _downloadForm;

		private AppLicenseState _licenseState;

		private CancelEventHandler _enablingAddOrUpdateShape;
		private EventHandler<ShapeDataRequestedEventArgs> _shapeDataRequested;
		private EventHandler<DragStartEventArgs> _shapeDragStart;
		private EventHandler<DraggingEventArgs> _shapeDragging;
		private EventHandler<ShapeDropEventArgs> _shapeDrop;
		private EventHandler _shapeDragEnd;
		private EventHandler<ItemEventArgs<IShape>> _shapeDoubleClick;
		private EventHandler _orderLinkClick;
		private EventHandler _canAddShapeChanged;
		private EventHandler _canImportShapesChanged;
		private EventHandler _canAddUserChanged;
		private EventHandler _showExpiredTrialMessage;
		private EventHandler _editAccountClick;

		private System.ComponentModel.IContainer components;
		private ComponentFactory.Krypton.Toolkit.KryptonPanel _shapeLibrariesPanel;
		private KryptonNavigator _shapeLibrariesNavigator;
		private ComponentFactory.Krypton.Toolkit.KryptonPanel _shapesSearchPanel;
		private SearchTextBox _shapesSearchTextBox;
		private ButtonSpecNavigator _shapesNavigatorPrevButtonSpec;
		private ButtonSpecNavigator _shapesNavigatorNextButtonSpec;
		private ButtonSpecNavigator _shapesNavigatorAddButtonSpec;
		private ContextMenuStrip _kryptonContextMenu;
		private ToolStripMenuItem _removeShapeLibraryMenuItem;
		private ToolStripSeparator _sharedShapesTabContextMenuSeparator;
		private ToolStripMenuItem _shapeLibrarySettingsMenuItem;
		private BufferedTableLayoutPanel _layoutPanel;
		private TrialNotePanel _trialExpiredMessagePanel;
		private KryptonPage _sharedShapesPage;
		private BufferedTableLayoutPanel _sharedShapesPanel;
		private SharedLibrariesPanel _sharedLibrariesPanel;
		private ToolStripMenuItem _addUserMenuItem;
		private ToolStripSeparator _sharedShapesTabContextMenuSeparator2;
		private KryptonWrapLabel _sharedShapesMessageLabel;
		private Panel _sharedShapesControlPanel;
		private LabelControl _sharedShapesTrialExpiredHeaderLabel;
		private LabelControl _sharedShapesTrialExpiredBodyLabel;
		private bool _isCanAddShape;
		private bool _isCanImportShapes;
		private bool _isCanAddUser;

		#endregion Fields

		#region Instance Data

		private IShapeLibraryCollectionRenderer _shapeLibraryRenderer = new ShapeLibraryCollectionRenderer();
		private SynchronizedValue<IShapeLibrary> _currentShapeLibrary = new SynchronizedValue<IShapeLibrary>(null);
		private Dictionary<IShapeLibrary, KryptonPage> _shapeLibraryPages =
			new Dictionary<IShapeLibrary, KryptonPage>();

		private ShapeDragDropHandler _dragDropHandler = new ShapeDragDropHandler();

		#endregion Instance Data

		/// <summary>
		/// Initializes the component.
		/// </summary>
		public ShapeLibraryTaskPane()
		{
			InitializeComponent();

			_sharedShapesPage.Visible = false;

			RenderNavigator();
			RenderUi();
			RetranslateUi();

			_shapeLibraryRenderer.RepaintRequested += Renderer_RepaintRequested;

			_removeShapeLibraryMenuItem.Image = Resources.Resources.Delete;

			_dragDropHandler.ShapeDragStart += new EventHandler<DragStartEventArgs>(DragDropHandler_ShapeDragStart);
			_dragDropHandler.ShapeDragging += new EventHandler<DraggingEventArgs>(DragDropHandler_ShapeDragging);
			_dragDropHandler.ShapeDrop += new EventHandler<ShapeDroppedEventArgs>(DragDropHandler_ShapeDrop);
			_dragDropHandler.ShapeDragEnd += new EventHandler(DragDropHandler_ShapeDragEnd);

			_sharedLibrariesPanel.ShapeLibraryAdded += new EventHandler<ItemEventArgs<IOnlineShapeLibrary>>(AddShapeLibraryForm_ShapeLibraryAdded);
			_sharedLibrariesPanel.EditAccountClick += new EventHandler(EditAccount_Click);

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
			add
			{
				CancelEventHandler prevHandler;
				CancelEventHandler currHandler = _enablingAddOrUpdateShape;

				do
				{
					prevHandler = currHandler;
					CancelEventHandler newHandler = (CancelEventHandler)Delegate.Combine(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _enablingAddOrUpdateShape, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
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
		public event EventHandler<ItemEventArgs<IShape>> ShapeDoubleClick
		{
			add
			{
				EventHandler<ItemEventArgs<IShape>> prevHandler;
				EventHandler<ItemEventArgs<IShape>> currHandler = _shapeDoubleClick;

				do
				{
					prevHandler = currHandler;
					var newHandler = (EventHandler<ItemEventArgs<IShape>>)Delegate.Combine(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _shapeDoubleClick, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
			remove
			{
				EventHandler<ItemEventArgs<IShape>> prevHandler;
				EventHandler<ItemEventArgs<IShape>> currHandler = _shapeDoubleClick;

				do
				{
					prevHandler = currHandler;
					var newHandler = (EventHandler<ItemEventArgs<IShape>>)Delegate.Remove(prevHandler, value);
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
		/// Occurs when an action is attempted while the trial has expired.
		/// </summary>
		public event EventHandler ShowExpiredTrialMessage
		{
			add
			{
				EventHandler prevHandler;
				EventHandler currHandler = _showExpiredTrialMessage;

				do
				{
					prevHandler = currHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _showExpiredTrialMessage, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
			remove
			{
				EventHandler prevHandler;
				EventHandler currHandler = _showExpiredTrialMessage;

				do
				{
					prevHandler = currHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
					currHandler = Interlocked.CompareExchange(ref _showExpiredTrialMessage, newHandler, prevHandler);
				}
				while (currHandler != prevHandler);
			}
		}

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
				if (_localShapeLibraries == value)
					return;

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
						foreach (IOnlineShapeLibrary downloadShapeLibrary in _downloadShapeLibraries.Cast<IOnlineShapeLibrary>())
							downloadShapeLibrary.BeforeUpdate -= new CancelEventHandler(DownloadShapeLibrary_BeforeUpdate);

						_downloadShapeLibraries.Added -= new EventHandler<ItemEventArgs<IShapeLibrary>>(DownloadShapeLibraries_ShapeLibraryAdded);
						_downloadShapeLibraries.Removed -= new EventHandler<ItemEventArgs<IShapeLibrary>>(DownloadShapeLibraries_ShapeLibraryRemoved);
					}
				}

				_downloadShapeLibraries = value;

				if (_downloadShapeLibraries != null)
				{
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

				if (_downloadForm != null)
				{
					_downloadForm.SourceModel = _downloadShapeLibraries;
				}
			}
		}

		/// <summary>
		/// Gets or sets the IAccountManager used to handle the local user's account synchronization.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IAccountManager AccountManager
		{
			get { return _sharedLibrariesPanel.AccountManager; }
			set { _sharedLibrariesPanel.AccountManager = value; }
		}

		/// <summary>
		/// Gets or sets the application license state.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public AppLicenseState LicenseState
		{
			get { return _licenseState; }
			set
			{
				if (value == LicenseState)
					return;

				_licenseState = value;

				_sharedShapesMessageLabel.Visible = _licenseState != AppLicenseState.Expired;
				_sharedLibrariesPanel.Visible = _licenseState != AppLicenseState.Expired;
				_sharedShapesControlPanel.Visible = _licenseState == AppLicenseState.Expired;
				_trialExpiredMessagePanel.Visible = _licenseState != AppLicenseState.Valid;
				_trialExpiredMessagePanel.LicenseState = _licenseState;

				foreach (LibraryPanel curLibraryPanel in GetLibraryPanels())
					curLibraryPanel.LicenseState = _licenseState;

				UpdateCapabilitiesState();
			}
		}

		/// <summary>
		/// Gets or sets the number of trial days remaining.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public byte TrialDaysLeft
		{
			get { return _trialExpiredMessagePanel.TrialDaysLeft; }
			set { _trialExpiredMessagePanel.TrialDaysLeft = value; }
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
			if (_licenseState == AppLicenseState.Expired)
			{
				OnShowExpiredTrialMessage();
				return;
			}

			if (_onlineShapeLibraries.Count() >= 20)
			{
				Dialogs.ShowInfoMessageBox(this, Strings.YouAreAlreadyAMemberOfMaxNumberOfShapeLibraries);
				return;
			}

			using (AddShapeLibraryForm dlg = new AddShapeLibraryForm(_onlineShapeLibraries))
			{
				dlg.ShapeLibraryAdded += AddShapeLibraryForm_ShapeLibraryAdded;
				dlg.EditAccountClick += EditAccount_Click;
				dlg.AccountManager = AccountManager;
				dlg.ShowDialog(this);
			}
		}

		/// <summary>
		/// Adds a shape to the selected shape library.
		/// </summary>
		public void AddShape()
		{
			if (_licenseState == AppLicenseState.Expired)
			{
				OnShowExpiredTrialMessage();
				return;
			}

			LibraryPanel page = GetSelectedLibraryPanel();
			if (page != null)
				page.PerformAddShape();
			else
				Dialogs.ShowInfoMessageBox(this, Strings.NoShapeLibraryAvailableToAddShapeTo);
		}

		/// <summary>
		/// Imports shapes into the selected shape library.
		/// </summary>
		public void ImportShapes()
		{
			if (_licenseState == AppLicenseState.Expired)
			{
				OnShowExpiredTrialMessage();
				return;
			}

			LibraryPanel page = GetSelectedLibraryPanel();
			if (page != null)
				page.PerformImportShapes();
			else
				Dialogs.ShowInfoMessageBox(this, Strings.NoShapeLibraryAvailableToImportInto);
		}

		/// <summary>
		/// Opens the dialog for adding a user to the current online shape library.
		/// </summary>
		public void AddUser()
		{
			if (_licenseState == AppLicenseState.Expired)
			{
				OnShowExpiredTrialMessage();
				return;
			}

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
			if (!_shapeLibraryRenderer.DrawTaskPaneBackground(e.Graphics, ClientRectangle))
				base.OnPaintBackground(e);
		}

		/// <summary>
		/// Called when the control's handle has been created.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> which contains the event data.</param>
		protected override void OnHandleCreated(EventArgs e)
		{
			UpdateLocalShapeLibraries();
			UpdateOnlineShapeLibraries();
			base.OnHandleCreated(e);
		}

		/// <summary>
		/// Raises the <see cref="EditAccountClick"/> event.
		/// </summary>
		protected void OnEditAccountClick()
		{
			if (_editAccountClick != null)
				_editAccountClick(this, EventArgs.Empty);
		}

		private void RenderUi()
		{
			this.BackColor = _shapeLibraryRenderer.TaskPaneBackColor();
			_layoutPanel.BackColor = this.BackColor;
		}

		private void RenderNavigator()
		{
			_shapeLibrariesNavigator.StateSelected.Tab.Border.Color1 = _shapeLibraryRenderer.SelectedTabBorderColor();
			_shapeLibrariesNavigator.StateSelected.Tab.Back.Color1 = _shapeLibraryRenderer.SelectedTabBackColor();
			_shapeLibrariesNavigator.StateSelected.Tab.Back.Color2 = _shapeLibrariesNavigator.StateSelected.Tab.Back.Color1;
		}
		
		private void UpdateLocalShapeLibraries()
		{
			if (_localShapeLibraries != null)
			{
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

			UpdateVisibilityOfPanelsThatShouldLoadFirst();
		}

		private void UpdateOnlineShapeLibraries()
		{
			_sharedLibrariesPanel.OnlineShapeLibraries = _onlineShapeLibraries;

			if (_onlineShapeLibraries != null)
			{
				lock (_onlineShapeLibraries.SyncRoot)
				{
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

		private void AddShapeLibraryPanel(IShapeLibrary shapeLibrary)
		{
			KryptonPage shapeLibraryPage = new KryptonPage();
			_shapeLibraryPages.Add(shapeLibrary, shapeLibraryPage);
			shapeLibraryPage.Text = shapeLibrary.Name;
			shapeLibraryPage.Size = new Size(312, 350);

			LibraryPanel page = new LibraryPanel();
			page.Dock = DockStyle.Fill;
			page.ShapeLibrary = shapeLibrary;
			page.LicenseState = _licenseState;
			page.EnablingAddOrUpdateShape += new CancelEventHandler(Page_EnablingAddOrUpdateShape);
			page.ShapeDataRequested += new EventHandler<ShapeDataRequestedEventArgs>(Page_ShapeDataRequested);
			page.ShapeDragStart += new EventHandler<ItemEventArgs<DragStartInfo>>(Page_ShapeDragStart);
			page.ShapeDoubleClick += new EventHandler<ItemEventArgs<DragStartInfo>>(Page_ShapeDoubleClick);
			page.ShowExpiredTrialMessage += new EventHandler(Page_ShowExpiredTrialMessage);

			shapeLibraryPage.Controls.Add(page);

			page.CreateControl();

			if (!(shapeLibrary is IOnlineShapeLibrary))
			{
				// Local libraries get a link for downloading more shapes at the bottom of the page.
				KryptonPanel downloadMoreShapesPanel = new KryptonPanel();
				downloadMoreShapesPanel.PanelBackStyle = PaletteBackStyle.ButtonAlternate;
				downloadMoreShapesPanel.AutoSize = true;
				downloadMoreShapesPanel.Dock = DockStyle.Bottom;
				downloadMoreShapesPanel.Padding = new Padding(0, 1, 0, 0);

				KryptonLinkLabel downloadMoreShapesLink = new KryptonLinkLabel();
				downloadMoreShapesLink.OverrideFocus.DrawFocus = InheritBool.False;
				downloadMoreShapesLink.Dock = DockStyle.Top;
				downloadMoreShapesLink.Values.Text = Strings.DownloadMoreShapes;
				downloadMoreShapesLink.Values.Image = Resources.Resources.Download;
				downloadMoreShapesLink.Click += delegate
					{
						OpenShapeLibraryDownloadForm(shapeLibrary, page);
					};

				downloadMoreShapesPanel.Controls.Add(downloadMoreShapesLink);
				shapeLibraryPage.Controls.Add(downloadMoreShapesPanel);
			}
			else
				shapeLibraryPage.ContextMenuStrip = _kryptonContextMenu;

			int index = 0;
			object localLock = _localShapeLibraries != null ? _localShapeLibraries.SyncRoot : new object();
			object onlineLock = _onlineShapeLibraries != null ? _onlineShapeLibraries.SyncRoot : new object();
			lock (localLock)
			{
				lock (onlineLock)
				{
					int localShapeLibraryIndex = _localShapeLibraries != null ? _localShapeLibraries.IndexOf(shapeLibrary) : -1;
					int onlineShapeLibraryIndex = localShapeLibraryIndex == -1 && _onlineShapeLibraries != null ? _onlineShapeLibraries.IndexOf(shapeLibrary) : -1;

					foreach (KryptonPage curPage in _shapeLibrariesNavigator.Pages.Except(new[] { _sharedShapesPage }))
					{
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

						index++;
					}
				}
			}

			_shapeLibrariesNavigator.Pages.Insert(index, shapeLibraryPage);

			// Auto select this new shape library tab when the shared shapes page is the current one.
			if (_shapeLibrariesNavigator.SelectedPage == _sharedShapesPage)
				_shapeLibrariesNavigator.SelectedPage = shapeLibraryPage;

			shapeLibrary.NameChanged += new EventHandler(ShapeLibrary_NameChanged);
			if (shapeLibrary is IOnlineShapeLibrary)
			{
				((IOnlineShapeLibrary)shapeLibrary).BeforeUpdate += new CancelEventHandler(OnlineShapeLibrary_BeforeUpdate);
				shapeLibrary.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs<ShapeLibraryProperty>>(OnlineShapeLibrary_PropertiesChanged);
			}
		}

		private void SelectShapeLibraryShapeCategory(ICategory shapeCategory)
		{
			IShapeLibrary shapeLibrary = shapeCategory.ShapeLibrary;
			
			KryptonPage page;
			if (shapeLibrary != null && _shapeLibraryPages.TryGetValue(shapeLibrary, out page))
			{
				LibraryPanel panel = GetLibraryPanel(page);
				if (panel != null)
					panel.SelectShapeCategory(shapeCategory);

				_shapeLibrariesNavigator.SelectedPage = page;
			}
		}

		private void OpenShapeLibraryDownloadForm(IShapeLibrary targetLibrary, LibraryPanel page)
		{
			if (_licenseState == AppLicenseState.Expired)
			{
				OnShowExpiredTrialMessage();
				return;
			}

			if (_downloadForm == null)
			{
				_downloadForm = new ShapeLibraryDownloadForm.ShapeLibraryDownloadForm();
				_downloadForm.SourceModel = _downloadShapeLibraries;
				_downloadForm.CategoryDownload += new EventHandler<ItemEventArgs<ICategory>>(DownloadForm_CategoryDownload);
			}
			_downloadForm.TargetModel = targetLibrary;
			_downloadForm.ShowDialog(this);

			page.Select();
		}

		private System.IO.Stream DownloadShapeData(IOnlineShape shape, Point toolTipPosition, IntPtr hwndTopLevel)
		{
			IRequest<System.IO.Stream> shapeDataRequest = shape.GetProperty<System.IO.Stream>(ShapeProperty.Data);
			
			System.IO.Stream shapeData = null;
			ToolTipControlForm frmDownloadToolTip = null;

			// Show the download tool tip once the shape data download actually starts.
			EventHandler beforeDataDownloadHandler =
				delegate
				{
					if (Disposing)
						return;

					Invoke(new MethodInvoker(delegate
						{
							if (frmDownloadToolTip == null)
							{
								frmDownloadToolTip = new ToolTipControlForm();
								frmDownloadToolTip.Location = new Point(toolTipPosition.X - frmDownloadToolTip.Width / 2, toolTipPosition.Y - frmDownloadToolTip.Height + 5);
								frmDownloadToolTip.Cancel += delegate
									{
										frmDownloadToolTip.Message = Strings.DownloadCanceledMessage;
										shapeDataRequest.Abort();
									};
								frmDownloadToolTip.Show(new WindowWrapper(hwndTopLevel));

								if (hwndTopLevel != IntPtr.Zero)
									Native.TurnWindowMouseTransparencyOnOrOff(hwndTopLevel, false);
							}
						}));
				};
			shape.BeforeDataDownload += beforeDataDownloadHandler;

			SynchronizedValue<bool> shapeDataReady = new SynchronizedValue<bool>(false);

			try
			{
				shapeDataRequest.Progress +=
					delegate(object sender, ProgressEventArgs e)
					{
						if (!IsHandleCreated || Disposing)
							return;

						BeginInvoke(new MethodInvoker(delegate
							{
								if (frmDownloadToolTip != null)
									frmDownloadToolTip.Message = string.Format(Strings.DownloadShapeDataStatus, e.Progress);
							}));
					};

				shapeDataRequest.ExecuteAsync(
					delegate(System.IO.Stream data)
					{
						shapeData = data;
						shapeDataReady.Value = true;
					},
					delegate(Exception ex)
					{
						if (!(ex is RequestAbortedException))
						{
							Logger.Error("An exception occurred while downloading shape data.", ex);

							if (!Disposing)
							{
								Invoke(new MethodInvoker(
									delegate
									{
										if (frmDownloadToolTip != null)
										{
											if (hwndTopLevel != IntPtr.Zero)
												Native.TurnWindowMouseTransparencyOnOrOff(hwndTopLevel, true);

											if (frmDownloadToolTip != null)
												frmDownloadToolTip.Hide();
										}

										Dialogs.ShowErrorMessageBox(this, ex, Strings.DownloadShapeDataFailure);

										if (ex is WebApiServerException)
										{
											WebApiServerException wex = (WebApiServerException) ex;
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

						shapeDataReady.Value = true;
					});

				// Wait until the background task completes.
				while (!shapeDataReady.Value)
					Application.DoEvents();
			}
			finally
			{
				shape.BeforeDataDownload -= beforeDataDownloadHandler;

				if (frmDownloadToolTip != null)
				{
					if (hwndTopLevel != IntPtr.Zero)
						Native.TurnWindowMouseTransparencyOnOrOff(hwndTopLevel, true);

					frmDownloadToolTip.Hide();
					frmDownloadToolTip.Dispose();
					frmDownloadToolTip = null;
				}
			}

			return shapeData;
		}

		private void KryptonContextMenu_Opening(object sender, CancelEventArgs e)
		{
			IOnlineShapeLibrary library = _currentShapeLibrary.Value as IOnlineShapeLibrary;
			_addUserMenuItem.Visible = library != null && library.AccessRights == ShapeLibraryAccessRights.Admin;
			_sharedShapesTabContextMenuSeparator2.Visible = library != null && library.AccessRights == ShapeLibraryAccessRights.Admin;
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

		private void PerformConfigureMenuClick(object sender, EventArgs e)
		{
			LibraryPanel page = GetSelectedLibraryPanel();
			if (page != null)
				EditShapeLibrarySettings(page);
		}

		private void PreviousButtonSpec_Click(object sender, EventArgs e)
		{
			_shapeLibrariesNavigator.PerformPreviousAction();
		}

		private void NextButtonSpec_Click(object sender, EventArgs e)
		{
			_shapeLibrariesNavigator.PerformNextAction();
		}

		private void TrialExpiredMessagePanel_OrderLinkClick(object sender, EventArgs e)
		{
			OnOrderLinkClick();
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

		private void DragDropHandler_ShapeDrop(object sender, ShapeDroppedEventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				IShape shape = e.DragStartInfo.Shape;
				System.IO.Stream shapeData = null;

				if (shape.Category.ShapeLibrary is IOnlineShapeLibrary)
				{
					ShapePreviewControl previewControl = e.DragStartInfo.Source as ShapePreviewControl;
					if (previewControl != null)
						previewControl.IsDownloading = true;

					try
					{
						shapeData = DownloadShapeData((IOnlineShape)shape, e.DropPosition, Native.GetTopLevelWindowHandle());
					}
					finally
					{
						if (previewControl != null)
							previewControl.IsDownloading = false;
					}
				}
				else
					shapeData = shape.Data;

				if (shapeData != null)
					OnShapeDrop(shapeData, shape.DataFormat, e.DropPosition);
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

		private void Page_ShapeDragStart(object sender, ItemEventArgs<DragStartInfo> e)
		{
			_dragDropHandler.StartDrag(e.Item);
		}

		private void Page_ShapeDoubleClick(object sender, ItemEventArgs<DragStartInfo> e)
		{
			OnShapeDoubleClick(e.Item.Shape);
		}

		private void Page_ShowExpiredTrialMessage(object sender, EventArgs e)
		{
			OnShowExpiredTrialMessage();
		}

		private void RemoveSelectedShapeLibrary()
		{
			if (_licenseState == AppLicenseState.Expired)
			{
				OnShowExpiredTrialMessage();
				return;
			}
		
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

		private void EditShapeLibrarySettings(LibraryPanel page)
		{
			IOnlineShapeLibrary library = page.ShapeLibrary as IOnlineShapeLibrary;
			if (library == null)
				return;

			using (OnlineShapeLibraryPropertiesForm dlg = new OnlineShapeLibraryPropertiesForm())
			{
				dlg.ShapeLibraryName = library.Name;
				dlg.ShapeLibraryId = library.Id;
				dlg.ShapeLibraryAccessRights = library.AccessRights;
				dlg.TrialExpired = _licenseState == AppLicenseState.Expired;

				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					Dictionary<ShapeLibraryProperty, object> properties = new Dictionary<ShapeLibraryProperty, object>();
					if (dlg.ShapeLibraryName != library.Name)
						properties.Add(ShapeLibraryProperty.Name, dlg.ShapeLibraryName);

					if (properties.Count > 0)
					{
						// Update library state on server...
						page.UpdateProperties(properties);
					}
				}
			}
		}

		private void AddShapeLibraryForm_ShapeLibraryAdded(object sender, ItemEventArgs<IOnlineShapeLibrary> e)
		{
			KryptonPage page;
			if (_shapeLibraryPages.TryGetValue(e.Item, out page))
				_shapeLibrariesNavigator.SelectedPage = page;
		}

		private void DownloadForm_CategoryDownload(object sender, ItemEventArgs<ICategory> e)
		{
			SelectShapeLibraryShapeCategory(e.Item);
		}

		private void DownloadShapeLibrary_BeforeUpdate(object sender, CancelEventArgs e)
		{
			MethodInvoker methodInvoker = delegate
			                              	{
												e.Cancel = !_downloadForm.Visible;
			                              	};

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
			if (shapeLibrary != null && IsHandleCreated && !Disposing)
			{
				MethodInvoker methodInvoker = delegate
				                              	{
				                              		KryptonPage page;
				                              		if (_shapeLibraryPages.TryGetValue(shapeLibrary, out page))
				                              			page.Text = shapeLibrary.Name;
				                              	};

				BeginInvoke(methodInvoker);
			}
		}

		// These are changes directly to the shape library settings...
		private void OnlineShapeLibrary_PropertiesChanged(object sender, PropertiesChangedEventArgs<ShapeLibraryProperty> e)
		{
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
			MethodInvoker handler =
				delegate
				{
					e.Cancel |= _licenseState == AppLicenseState.Expired;

					IOnlineShapeLibrary library = sender as IOnlineShapeLibrary;
					if (library != null)
						e.Cancel |= _currentShapeLibrary.Value != library;

					if (e.Cancel)
					{
						LibraryPanel page = GetLibraryPanel(library);
						if (page != null)
							page.ShowStatus(string.Empty, string.Empty, null, false);
					}
				};

			if (IsHandleCreated && !Disposing)
				Invoke(handler);
			else
				e.Cancel = true;
		}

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
			MethodInvoker handler = ReorderShapeLibraryPages;

			if (IsHandleCreated && !Disposing)
				BeginInvoke(handler);
		}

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
			LibraryPanel page = GetSelectedLibraryPanel();
			if (page != null)
			{
				page.SearchText = _shapesSearchTextBox.Text;
				page.Select();
			}
			else if (_shapeLibrariesNavigator.SelectedPage == _sharedShapesPage)
				_sharedLibrariesPanel.Select();

			_currentShapeLibrary.Value = GetSelectedShapeLibrary();
			var onlineLibrary = _currentShapeLibrary.Value as IOnlineShapeLibrary;
			if (onlineLibrary != null)
			{
				if (onlineLibrary.LastUpdated < DateTime.UtcNow.AddSeconds(-5))
					onlineLibrary.Update(false);
			}

			UpdateNavigatorButtonsState();
			UpdateCapabilitiesStateForAddShape();
			UpdateCapabilitiesStateForImportShapes();
			UpdateCapabilitiesStateForAddUser();
		}

		private void ShapeLibrariesNavigator_TabCountChanged(object sender, EventArgs e)
		{
			UpdateNavigatorButtonsState();
			UpdateVisibilityOfPanelsThatShouldLoadFirst();
		}

		private void ShapeLibrariesNavigator_TabMoved(object sender, TabMovedEventArgs e)
		{
			UpdateNavigatorButtonsState();
		}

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

		protected override void OnEnter(EventArgs e)
		{
			var page = GetSelectedLibraryPanel();
			if (page != null)
				page.Select();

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

		protected void OnShapeDrop(System.IO.Stream shapeData, string shapeDataFormat, Point dropPosition)
		{
			if (_shapeDrop != null)
				_shapeDrop(this, new ShapeDropEventArgs(shapeData, shapeDataFormat, dropPosition));
		}

		protected void OnShapeDragEnd()
		{
			if (_shapeDragEnd != null)
				_shapeDragEnd(this, EventArgs.Empty);
		}

		protected void OnShapeDoubleClick(IShape shape)
		{
			if (_shapeDoubleClick != null)
				_shapeDoubleClick(this, new ItemEventArgs<IShape>(shape));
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

		protected void OnShowExpiredTrialMessage()
		{
			if (_showExpiredTrialMessage != null)
				_showExpiredTrialMessage(this, EventArgs.Empty);
		}

		#endregion Event invocators 

		#region Krypton Component Events 

		private void SearchTextBox_TextChanged(object sender, EventArgs e)
		{
			var page = GetSelectedLibraryPanel();
			if (page != null)
				page.SearchText = _shapesSearchTextBox.Text;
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

			_sharedShapesMessageLabel.Text = Strings.SharedShapesBody;

			_addUserMenuItem.Text = Strings.AddUserMenu;

			_removeShapeLibraryMenuItem.Text = Strings.RemoveShapeLibraryMenu;

			_shapeLibrarySettingsMenuItem.Text = Strings.ShapeLibrarySettingsMenu;

			_sharedShapesTrialExpiredHeaderLabel.Text = Strings.TrialExpiredHeader;
			_sharedShapesTrialExpiredBodyLabel.Text = Strings.TrialExpiredBody;
			_shapesNavigatorPrevButtonSpec.ToolTipTitle = Strings.SelectPreviousTabButtonTooltipTitle;
			_shapesNavigatorPrevButtonSpec.ToolTipBody = Strings.SelectPreviousTabButtonTooltipBody;
			_shapesNavigatorNextButtonSpec.ToolTipTitle = Strings.SelectNextTabButtonTooltipTitle;
			_shapesNavigatorNextButtonSpec.ToolTipBody = Strings.SelectNextTabButtonTooltipBody;
			_shapesNavigatorAddButtonSpec.ToolTipTitle = Strings.AddShapeLibraryButtonTooltipTitle;
			_shapesNavigatorAddButtonSpec.ToolTipBody = Strings.AddShapeLibraryButtonTooltipBody;
		}

		private void UpdateNavigatorButtonsState()
		{
			this._shapesNavigatorPrevButtonSpec.Visible = this._shapeLibrariesNavigator.SelectedIndex > 0;
			this._shapesNavigatorNextButtonSpec.Enabled = this._shapeLibrariesNavigator.SelectedIndex < this._shapeLibrariesNavigator.Pages.Count - 1
				? ButtonEnabled.True
				: ButtonEnabled.False;
		}

		private void UpdateVisibilityOfPanelsThatShouldLoadFirst()
		{
			object localLock = _localShapeLibraries != null ? _localShapeLibraries.SyncRoot : new object();
			object onlineLock = _onlineShapeLibraries != null ? _onlineShapeLibraries.SyncRoot : new object();
			lock (localLock)
			{
				lock (onlineLock)
				{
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
					IEnumerable<KryptonPage> orderedLibraryPages = _shapeLibraryPages
						.OrderBy(kvp => GetShapeLibraryOrder(kvp.Key))
						.Select(kvp => kvp.Value);

					_shapeLibrariesNavigator.SuspendLayout();
					try
					{
						KryptonPage selectedPage = _shapeLibrariesNavigator.SelectedPage;

						int index = 0;
						foreach (KryptonPage page in orderedLibraryPages)
						{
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
						_shapeLibrariesNavigator.ResumeLayout(true);
					}
				}
			}
		}

		private int GetShapeLibraryOrder(IShapeLibrary shapeLibrary)
		{
			int localShapeLibraryIndex = _localShapeLibraries != null ? _localShapeLibraries.IndexOf(shapeLibrary) : -1;
			int onlineShapeLibraryIndex = localShapeLibraryIndex == -1 && _onlineShapeLibraries != null ? _onlineShapeLibraries.IndexOf(shapeLibrary) : -1;

			if (localShapeLibraryIndex != -1)
				return localShapeLibraryIndex;

			int localCount = _localShapeLibraries != null ? _localShapeLibraries.Count() : 0;

			if (onlineShapeLibraryIndex != -1)
				return localCount + onlineShapeLibraryIndex;

			if (shapeLibrary is IOnlineShapeLibrary)
				return localCount + (_onlineShapeLibraries != null ? _onlineShapeLibraries.Count() : 0);

			return localCount;
		}

		private IShapeLibrary GetSelectedShapeLibrary()
		{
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

		private LibraryPanel GetLibraryPanel(KryptonPage page)
		{
			return page.Controls.Count > 0
				? page.Controls[0] as LibraryPanel
				: null;
		}

		private LibraryPanel GetLibraryPanel(IShapeLibrary library)
		{
			KryptonPage page;
			if (_shapeLibraryPages.TryGetValue(library, out page))
				return GetLibraryPanel(page);

			return null;
		}

		private System.Collections.Generic.IEnumerable<LibraryPanel> GetLibraryPanels()
		{
			List<LibraryPanel> libraryPanels = new List<LibraryPanel>();

			foreach (KeyValuePair<IShapeLibrary, KryptonPage> curShapeLibraryPage in _shapeLibraryPages)
			{
				LibraryPanel curLibraryPanel = GetLibraryPanel(curShapeLibraryPage.Value);
				if (curLibraryPanel != null)
					libraryPanels.Add(curLibraryPanel);
			}

			return libraryPanels;
		}

		private LibraryPanel GetSelectedLibraryPanel()
		{
			KryptonPage page = _shapeLibrariesNavigator.SelectedPage;
			if (page != null)
				return GetLibraryPanel(page);

			return null;
		}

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

				_shapeLibrariesNavigator.Pages.Remove(page);

				LibraryPanel panel = GetLibraryPanel(page);
				if (panel != null)
				{
					panel.ShapeLibrary = null;
					panel.EnablingAddOrUpdateShape -= new CancelEventHandler(Page_EnablingAddOrUpdateShape);
					panel.ShapeDataRequested -= new EventHandler<ShapeDataRequestedEventArgs>(Page_ShapeDataRequested);
					panel.ShapeDragStart -= new EventHandler<ItemEventArgs<DragStartInfo>>(Page_ShapeDragStart);
					panel.ShapeDoubleClick -= new EventHandler<ItemEventArgs<DragStartInfo>>(Page_ShapeDoubleClick);
					panel.ShowExpiredTrialMessage -= new EventHandler(Page_ShowExpiredTrialMessage);
				}

				page.Dispose();

				_shapeLibraryPages.Remove(shapeLibrary);
			}
		}

		private void UpdateCapabilitiesState()
		{
			UpdateCapabilitiesStateForAddShape();
			UpdateCapabilitiesStateForImportShapes();
			UpdateCapabilitiesStateForAddUser();
		}

		private void UpdateAccessRightsCapabilitiesState()
		{
			UpdateCapabilitiesStateForAddShape();
			UpdateCapabilitiesStateForAddUser();
		}

		private void UpdateCapabilitiesStateForAddShape()
		{
			bool oldCanAddShape = CanAddShape;

			SetIsCanAddShape(
				_currentShapeLibrary.Value != null
				&& (!(_currentShapeLibrary.Value is IOnlineShapeLibrary)
					|| _currentShapeLibrary.Value.AccessRights >= ShapeLibraryAccessRights.ReadWrite));

			if (CanAddShape != oldCanAddShape)
				OnCanAddShapeChanged();
		}

		private void UpdateCapabilitiesStateForImportShapes()
		{
			bool oldCanImportShapes = CanImportShapes;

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

			SetIsCanAddUser(
				library != null &&
				library.AccessRights == ShapeLibraryAccessRights.Admin);

			if (CanAddUser != oldCanAddUser)
				OnCanAddUserChanged();
		}

		#endregion Implemetation 

		#endregion Methods

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShapeLibraryTaskPane));
			this._kryptonContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._addUserMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._sharedShapesTabContextMenuSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this._removeShapeLibraryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._sharedShapesTabContextMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
			this._shapeLibrarySettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._layoutPanel = new BufferedTableLayoutPanel();
			this._shapesSearchPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
			this._shapesSearchTextBox = new SearchTextBox();
			this._shapeLibrariesPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
			this._shapeLibrariesNavigator = new ComponentFactory.Krypton.Navigator.KryptonNavigator();
			this._shapesNavigatorPrevButtonSpec = new ComponentFactory.Krypton.Navigator.ButtonSpecNavigator();
			this._shapesNavigatorNextButtonSpec = new ComponentFactory.Krypton.Navigator.ButtonSpecNavigator();
			this._shapesNavigatorAddButtonSpec = new ComponentFactory.Krypton.Navigator.ButtonSpecNavigator();
			this._sharedShapesPage = new ComponentFactory.Krypton.Navigator.KryptonPage();
			this._sharedShapesPanel = new BufferedTableLayoutPanel();
			this._sharedShapesMessageLabel = new ComponentFactory.Krypton.Toolkit.KryptonWrapLabel();
			this._sharedLibrariesPanel = new SharedLibrariesPanel();
			this._sharedShapesControlPanel = new System.Windows.Forms.Panel();
			this._sharedShapesTrialExpiredBodyLabel = new LabelControl();
			this._sharedShapesTrialExpiredHeaderLabel = new LabelControl();
			this._trialExpiredMessagePanel = new TrialNotePanel();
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
			this._sharedShapesControlPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _kryptonContextMenu
			// 
			this._kryptonContextMenu.Font = new System.Drawing.Font("Segoe UI", 9F);
			this._kryptonContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this._addUserMenuItem,
				this._sharedShapesTabContextMenuSeparator2,
				this._removeShapeLibraryMenuItem,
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
			this._layoutPanel.Controls.Add(this._trialExpiredMessagePanel, 0, 2);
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
			this._shapeLibrariesNavigator.Button.NextButton.Image = ((System.Drawing.Image)(resources.GetObject("_shapeLibrariesNavigator.Button.NextButton.Image")));
			this._shapeLibrariesNavigator.Button.NextButton.ImageStates.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("_shapeLibrariesNavigator.Button.NextButton.ImageStates.ImageDisabled")));
			this._shapeLibrariesNavigator.Button.NextButton.UniqueName = "NavigatorNextButton";
			this._shapeLibrariesNavigator.Button.NextButtonAction = ComponentFactory.Krypton.Navigator.DirectionButtonAction.SelectPage;
			this._shapeLibrariesNavigator.Button.PreviousButton.Image = ((System.Drawing.Image)(resources.GetObject("_shapeLibrariesNavigator.Button.PreviousButton.Image")));
			this._shapeLibrariesNavigator.Button.PreviousButton.ImageStates.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("_shapeLibrariesNavigator.Button.PreviousButton.ImageStates.ImageDisabled")));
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
			this._shapesNavigatorPrevButtonSpec.Image = ((System.Drawing.Image)(resources.GetObject("_shapesNavigatorPrevButtonSpec.Image")));
			this._shapesNavigatorPrevButtonSpec.ImageStates.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("_shapesNavigatorPrevButtonSpec.ImageStates.ImageDisabled")));
			this._shapesNavigatorPrevButtonSpec.ToolTipStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.ToolTip;
			this._shapesNavigatorPrevButtonSpec.UniqueName = "ShapesNavigatorPrevButtonSpec";
			this._shapesNavigatorPrevButtonSpec.Visible = false;
			this._shapesNavigatorPrevButtonSpec.Click += new System.EventHandler(this.PreviousButtonSpec_Click);
			// 
			// _shapesNavigatorNextButtonSpec
			// 
			this._shapesNavigatorNextButtonSpec.Enabled = ComponentFactory.Krypton.Toolkit.ButtonEnabled.False;
			this._shapesNavigatorNextButtonSpec.Image = ((System.Drawing.Image)(resources.GetObject("_shapesNavigatorNextButtonSpec.Image")));
			this._shapesNavigatorNextButtonSpec.ImageStates.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("_shapesNavigatorNextButtonSpec.ImageStates.ImageDisabled")));
			this._shapesNavigatorNextButtonSpec.ToolTipStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.ToolTip;
			this._shapesNavigatorNextButtonSpec.UniqueName = "ShapesNavigatorNextButtonSpec";
			this._shapesNavigatorNextButtonSpec.Click += new System.EventHandler(this.NextButtonSpec_Click);
			// 
			// _shapesNavigatorAddButtonSpec
			// 
			this._shapesNavigatorAddButtonSpec.Image = ((System.Drawing.Image)(resources.GetObject("_shapesNavigatorAddButtonSpec.Image")));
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
			this._sharedShapesPanel.Controls.Add(this._sharedShapesControlPanel, 0, 2);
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
			this._sharedLibrariesPanel.AccountManager = null;
			this._sharedLibrariesPanel.AutoSize = true;
			this._sharedLibrariesPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._sharedLibrariesPanel.BackColor = System.Drawing.Color.Transparent;
			this._sharedLibrariesPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._sharedLibrariesPanel.Location = new System.Drawing.Point(3, 45);
			this._sharedLibrariesPanel.Name = "_sharedLibrariesPanel";
			this._sharedLibrariesPanel.Mode = SharedLibrariesPanel.PanelMode.Default;
			this._sharedLibrariesPanel.OnlineShapeLibraries = null;
			this._sharedLibrariesPanel.Size = new System.Drawing.Size(306, 120);
			this._sharedLibrariesPanel.TabIndex = 0;
			// 
			// _sharedShapesControlPanel
			// 
			this._sharedShapesControlPanel.AutoSize = true;
			this._sharedShapesControlPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._sharedShapesControlPanel.Controls.Add(this._sharedShapesTrialExpiredBodyLabel);
			this._sharedShapesControlPanel.Controls.Add(this._sharedShapesTrialExpiredHeaderLabel);
			this._sharedShapesControlPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._sharedShapesControlPanel.Location = new System.Drawing.Point(3, 171);
			this._sharedShapesControlPanel.Name = "_sharedShapesControlPanel";
			this._sharedShapesControlPanel.Padding = new System.Windows.Forms.Padding(3);
			this._sharedShapesControlPanel.Size = new System.Drawing.Size(306, 70);
			this._sharedShapesControlPanel.TabIndex = 1;
			this._sharedShapesControlPanel.Visible = false;
			// 
			// _sharedShapesTrialExpiredBodyLabel
			// 
			this._sharedShapesTrialExpiredBodyLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this._sharedShapesTrialExpiredBodyLabel.Font = new System.Drawing.Font("Segoe UI", 9F);
			this._sharedShapesTrialExpiredBodyLabel.ForeColor = System.Drawing.Color.FromArgb(30, 57, 91);
			this._sharedShapesTrialExpiredBodyLabel.Location = new System.Drawing.Point(3, 31);
			this._sharedShapesTrialExpiredBodyLabel.Name = "_sharedShapesTrialExpiredBodyLabel";
			this._sharedShapesTrialExpiredBodyLabel.Padding = new System.Windows.Forms.Padding(3);
			this._sharedShapesTrialExpiredBodyLabel.Size = new System.Drawing.Size(300, 36);
			this._sharedShapesTrialExpiredBodyLabel.Text = "Please order to continue.";
			// 
			// _sharedShapesTrialExpiredHeaderLabel
			// 
			this._sharedShapesTrialExpiredHeaderLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this._sharedShapesTrialExpiredHeaderLabel.Font = new System.Drawing.Font("Segoe UI", 13.5F, System.Drawing.FontStyle.Bold);
			this._sharedShapesTrialExpiredHeaderLabel.ForeColor = System.Drawing.Color.FromArgb(30, 57, 91);
			this._sharedShapesTrialExpiredHeaderLabel.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
			this._sharedShapesTrialExpiredHeaderLabel.Location = new System.Drawing.Point(3, 3);
			this._sharedShapesTrialExpiredHeaderLabel.Name = "_sharedShapesTrialExpiredHeaderLabel";
			this._sharedShapesTrialExpiredHeaderLabel.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this._sharedShapesTrialExpiredHeaderLabel.Size = new System.Drawing.Size(300, 28);
			this._sharedShapesTrialExpiredHeaderLabel.Text = "Trial expired";
			// 
			// _trialExpiredMessagePanel
			// 
			this._trialExpiredMessagePanel.AutoSize = true;
			this._trialExpiredMessagePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._trialExpiredMessagePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._trialExpiredMessagePanel.LicenseState = AppLicenseState.Trial;
			this._trialExpiredMessagePanel.Location = new System.Drawing.Point(3, 373);
			this._trialExpiredMessagePanel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this._trialExpiredMessagePanel.Name = "_trialExpiredMessagePanel";
			this._trialExpiredMessagePanel.Size = new System.Drawing.Size(314, 24);
			this._trialExpiredMessagePanel.TabIndex = 9;
			this._trialExpiredMessagePanel.TrialDaysLeft = 14;
			this._trialExpiredMessagePanel.OrderLinkClick += new System.EventHandler(this.TrialExpiredMessagePanel_OrderLinkClick);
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
			this._sharedShapesControlPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion Component Designer generated code
	}
}
