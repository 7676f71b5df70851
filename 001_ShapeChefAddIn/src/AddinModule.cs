/*
 * Implements the PowerPoint add-in module on Add-in Express. It builds a ribbon tab, a
 * context-menu item and one custom task pane per document window, and ties them to the shape
 * library collections, settings, account and license managers. Registration runs
 * AddinModule_OnRegister and the COM register functions. Loading runs AddinModule_AddinInitialize,
 * which sets up logging, settings, data migration, TLS, the managers and a pruned ribbon before
 * any pane is wired. Each task pane container is wired once through HandleMessageFilter and gets
 * the same shared library collections. Visibility, dock position and size changes are written to
 * the task pane settings and kept in step across windows, while UpdateRibbonControlsState
 * refreshes the ribbon after container, license or credential changes.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using AddinExpress.MSO;
using Lantevex.QuataTor.Core.Account;
using Lantevex.QuataTor.Core.Licensing;
using Lantevex.QuataTor.Core.Settings;
using Lantevex.QuataTor.Core.ShapeLibrary;
using Lantevex.QuataTor.Core.Migration;
using Lantevex.QuataTor.UI.Account;
using Lantevex.QuataTor.UI.Licensing;
using Lantevex.QuataTor.UI.Themes;
using Lantevex.QuataTor.UI.About;
using Lantevex.QuataTor.AddIn.Tests;
using Lantevex.QuataTor.AddIn.Utilities;
using Lantevex.QuataTor.AddIn.Ppt;
using Lantevex.QuataTor.AddIn.TaskPanes;
using Lantevex.QuataTor.Common;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Native;
using Lantevex.QuataTor.Common.Utilities.Registry;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.Settings;
using Lantevex.QuataTor.Common.Model.Licensing;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Online;
using Application = System.Windows.Forms.Application;
using IRibbonControl = AddinExpress.MSO.IRibbonControl;
using UiResources = Lantevex.QuataTor.UI.Resources.Resources;

namespace Lantevex.QuataTor.AddIn
{
    /// <summary>
    /// The ProgId and Guid identify this class as the COM add-in object; AddinRegister receives
    /// this type and writes runtime values under the CLSID key for this Guid.
    /// </summary>
    [ProgId("_AddIn.ShapeChef")]
    [Guid("12BC5BC9-1E10-48A4-B72A-B29FE626B35E")]
    public class AddinModule : ADXAddinModule
    {
        #region Fields

        /// <summary>
        /// Process-wide cache for GetIsOffice2021VisualRefresh: null until the first measurement,
        /// then holds that first result for every later call.
        /// </summary>
        private static bool? _isOffice2021VisualRefresh;

        /// <summary>
        /// Handles of document windows that are currently activated: WindowActivate adds a handle
        /// once and WindowDeactivate removes it. OnTaskPaneVisibleChanged reads it to decide
        /// whether a hidden pane should hide every pane and be saved.
        /// </summary>
        private List<int> _seenPowerPointInstances = new List<int>();
        /// <summary>
        /// Set after the first OnTaskPaneBeforeCreate that sees a ControlProgID, so the pane
        /// control's CLSID is registered at most once per load.
        /// </summary>
        private bool _taskPanesWereRegistered;
        /// <summary>
        /// Created lazily by DetectTheme; HandleMessageFilter and OnTaskPaneAfterShow read its
        /// Theme, so DetectTheme has to run before a pane is wired or shown.
        /// </summary>
        private ThemeManager _themeManager;
        /// <summary>
        /// Created in both AddinModule_OnRegister and AddinModule_AddinInitialize; it holds task
        /// pane visibility, dock position, size and the feature flags that decide which ribbon
        /// controls survive.
        /// </summary>
        private SettingsManager _settingsManager;
        private IAccountManager _accountManager;
        private IAppLicenseManager _licenseManager;
        /// <summary>
        /// Shared by every task pane container; created once by EnsureShapeLibrariesAreCreated, and
        /// its being non-null is how the pane events tell that the collections exist.
        /// </summary>
        private ILocalShapeLibraryCollection _shapeLibraries;
        /// <summary>
        /// Stays null unless IsOnlineShapeLibraryFeatureEnabled was set when the collections were
        /// created, so every use goes through a null check.
        /// </summary>
        private IOnlineShapeLibraryCollection _onlineShapeLibraries;
        /// <summary>
        /// Stays null unless IsDownloadShapesVisible was set when the collections were created.
        /// </summary>
        private IOnlineShapeLibraryCollection _downloadShapeLibraries;
        /// <summary>
        /// Created on the first ShowTrialVersionNote call and reused by each later one until
        /// Dispose.
        /// </summary>
        private TrialNoteForm _trialForm;
        /// <summary>
        /// Raises DPI and theme change notifications; created at the end of AddinInitialize and
        /// detached and disposed in AddinFinalize.
        /// </summary>
        private WindowUpdateNotifier? _dpiAndThemeWatcher;

        /// <summary>
        /// Designer-created ribbon and pane components; RemoveDisabledRibbonControls sets some
        /// buttons (12, 13, 14, 17 and 1) to null, so later code null-checks them.
        /// </summary>
        private ADXTaskPane adxTaskPane1;
        private ADXRibbonTab adxRibbonTab1;
        private ADXRibbonGroup adxRibbonGroup3;
        private ADXRibbonButton adxRibbonButton3;
        private System.Windows.Forms.ImageList imageList1;
        private ADXPowerPointAppEvents adxPowerPointAppEvents1;
        private ADXRibbonGroup ribbonGroupLicense;
        private ADXRibbonButton adxRibbonButton15;
        private ADXRibbonGroup adxRibbonGroup4;
        private ADXRibbonButton adxRibbonButton18;
        private ADXRibbonButton adxRibbonButton4;
        private ADXRibbonButton adxRibbonButton5;
        private ADXRibbonButton adxRibbonButton17;
        private ADXRibbonButton adxRibbonButton6;
        private ADXRibbonContextMenu adxRibbonContextMenu1;
        private ADXRibbonMenuSeparator adxRibbonMenuSeparator1;
        private ADXRibbonButton adxRibbonButton21;
        private ADXRibbonMenuSeparator adxRibbonMenuSeparator2;
        private ADXRibbonButton adxRibbonButton12;
        private ADXRibbonGroup ribbonGroupLibrary;
        private ADXRibbonButton adxRibbonButton13;
        private ADXRibbonButton adxRibbonButton1;
        private ADXRibbonSeparator adxRibbonSeparator1;
        private ADXRibbonButton adxRibbonButton14;
        private ADXRibbonButton adxRibbonButton16;
        private ADXRibbonGroup ribbonGroupManage;
        private ADXRibbonButton adxRibbonButton7;
        private ADXRibbonButton adxRibbonButton8;
        private ADXRibbonButton adxRibbonButton9;
        private ADXRibbonGroup ribbonGroupTest;
        private ADXRibbonButton adxRibbonButtonStressTest;
        private System.ComponentModel.IContainer components;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Builds the module: designer setup first, then runtime overrides of names, the pane
        /// ProgID and the ribbon control Ids.
        /// </summary>
        public AddinModule()
        {
            // Turns on visual styles before any WinForms control of the add-in is created, so
            // later dialogs and pane controls pick them up.
            Application.EnableVisualStyles();

            InitializeComponent();

            AddinName = Consts.AppName;

            // Overrides the designer captions of the tab and of the last group with the
            // application name.
            adxRibbonTab1.Caption = Consts.AppName;
            adxRibbonGroup4.Caption = Consts.AppName;

            // Runs after InitializeComponent, so this ProgID replaces the one the designer
            // assigned to the pane.
            adxTaskPane1.ControlProgID = StringResolver.ResolveString(681392287);

            Description = StringResolver.ResolveString(681392224);

            // Has to follow InitializeComponent because it rewrites the Ids that
            // InitializeComponent assigned to every ribbon control.
            ReplaceIdSegments(StringResolver.ResolveString(681392172), StringResolver.ResolveString(681392130));
        }

        #endregion // Constructors

        #region Component Designer generated code

        /// <summary>
        /// Designer-generated setup: creates the components, nests the groups and buttons under the
        /// tab, sets Ids, captions and images, and attaches every click, property-changing,
        /// PowerPoint and module lifecycle handler. Several buttons start disabled here, and
        /// UpdateRibbonControlsState later sets their real state.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
            adxTaskPane1 = new ADXTaskPane(components);
            adxRibbonTab1 = new ADXRibbonTab(components);
            adxRibbonGroup3 = new ADXRibbonGroup(components);
            adxRibbonButton3 = new ADXRibbonButton(components);
            imageList1 = new System.Windows.Forms.ImageList(components);
            adxRibbonButton12 = new ADXRibbonButton(components);
            ribbonGroupLibrary = new ADXRibbonGroup(components);
            adxRibbonButton6 = new ADXRibbonButton(components);
            adxRibbonButton14 = new ADXRibbonButton(components);
            adxRibbonButton4 = new ADXRibbonButton(components);
            adxRibbonButton13 = new ADXRibbonButton(components);
            ribbonGroupManage = new ADXRibbonGroup(components);
            adxRibbonButton7 = new ADXRibbonButton(components);
            adxRibbonButton8 = new ADXRibbonButton(components);
            adxRibbonButton9 = new ADXRibbonButton(components);
            ribbonGroupLicense = new ADXRibbonGroup(components);
            adxRibbonButton5 = new ADXRibbonButton(components);
            adxRibbonButton16 = new ADXRibbonButton(components);
            adxRibbonButton15 = new ADXRibbonButton(components);
            adxRibbonGroup4 = new ADXRibbonGroup(components);
            adxRibbonButton1 = new ADXRibbonButton(components);
            adxRibbonSeparator1 = new ADXRibbonSeparator(components);
            adxRibbonButton17 = new ADXRibbonButton(components);
            adxRibbonButton18 = new ADXRibbonButton(components);
            ribbonGroupTest = new ADXRibbonGroup(components);
            adxRibbonButtonStressTest = new ADXRibbonButton(components);
            adxPowerPointAppEvents1 = new ADXPowerPointAppEvents(components);
            adxRibbonContextMenu1 = new ADXRibbonContextMenu(components);
            adxRibbonMenuSeparator1 = new ADXRibbonMenuSeparator(components);
            adxRibbonButton21 = new ADXRibbonButton(components);
            adxRibbonMenuSeparator2 = new ADXRibbonMenuSeparator(components);
            // 
            // adxTaskPane1
            // 
            adxTaskPane1.ControlProgID = StringResolver.ResolveString(681392626);
            adxTaskPane1.Height = 600;
            adxTaskPane1.OutlookWindows = default(ADXCTPOutlookWindow);
            adxTaskPane1.SupportedApps = ADXOfficeHostApp.ohaPowerPoint;
            adxTaskPane1.Title = StringResolver.ResolveString(681392597);
            adxTaskPane1.Width = 320;
            adxTaskPane1.DockPositionStateChange += new ADXCustomTaskPane_EventHandler(TaskPaneControl_FloatingChanged);
            adxTaskPane1.VisibleStateChange += new ADXCustomTaskPane_EventHandler(OnTaskPaneVisibleChanged);
            // 
            // adxRibbonTab1
            // 
            adxRibbonTab1.Caption = StringResolver.ResolveString(681392172);
            adxRibbonTab1.Controls.Add(adxRibbonGroup3);
            adxRibbonTab1.Controls.Add(ribbonGroupLibrary);
            adxRibbonTab1.Controls.Add(ribbonGroupManage);
            adxRibbonTab1.Controls.Add(ribbonGroupLicense);
            adxRibbonTab1.Controls.Add(adxRibbonGroup4);
            adxRibbonTab1.Controls.Add(ribbonGroupTest);
            adxRibbonTab1.Id = StringResolver.ResolveString(681392562);
            adxRibbonTab1.Ribbons = ADXRibbons.msrPowerPointPresentation;
            // 
            // adxRibbonGroup3
            // 
            adxRibbonGroup3.Caption = StringResolver.ResolveString(681392558);
            adxRibbonGroup3.Controls.Add(adxRibbonButton3);
            adxRibbonGroup3.Controls.Add(adxRibbonButton12);
            adxRibbonGroup3.Id = StringResolver.ResolveString(681392541);
            adxRibbonGroup3.Image = 0;
            adxRibbonGroup3.ImageList = imageList1;
            adxRibbonGroup3.ImageTransparentColor = Color.Transparent;
            adxRibbonGroup3.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonGroup3.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonGroup3_PropertyChanging);
            // 
            // adxRibbonButton3
            // 
            adxRibbonButton3.Caption = StringResolver.ResolveString(681392482);
            adxRibbonButton3.Id = StringResolver.ResolveString(681392474);
            adxRibbonButton3.Image = 0;
            adxRibbonButton3.ImageList = imageList1;
            adxRibbonButton3.ImageTransparentColor = Color.Transparent;
            adxRibbonButton3.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonButton3.Size = ADXRibbonXControlSize.Large;
            adxRibbonButton3.ToggleButton = true;
            adxRibbonButton3.OnClick += new ADXRibbonOnAction_EventHandler(adxRibbonButton3_OnClick);
            adxRibbonButton3.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonButton3_PropertyChanging);
            // 
            // imageList1
            // 
            imageList1.ImageStream = (ImageListStreamer)resources.GetObject(StringResolver.ResolveString(681392442));
            imageList1.TransparentColor = Color.Transparent;
            imageList1.Images.SetKeyName(0, StringResolver.ResolveString(681392400));
            // 
            // adxRibbonButton12
            // 
            adxRibbonButton12.Caption = StringResolver.ResolveString(681392392);
            adxRibbonButton12.Id = StringResolver.ResolveString(681392875);
            adxRibbonButton12.Image = 0;
            adxRibbonButton12.ImageList = imageList1;
            adxRibbonButton12.ImageTransparentColor = Color.Transparent;
            adxRibbonButton12.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonButton12.Size = ADXRibbonXControlSize.Large;
            adxRibbonButton12.OnClick += new ADXRibbonOnAction_EventHandler(adxRibbonButton12_OnClick);
            adxRibbonButton12.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonButton12_PropertyChanging);
            // 
            // ribbonGroupLibrary
            // 
            ribbonGroupLibrary.Caption = StringResolver.ResolveString(681392844);
            ribbonGroupLibrary.Controls.Add(adxRibbonButton6);
            ribbonGroupLibrary.Controls.Add(adxRibbonButton14);
            ribbonGroupLibrary.Controls.Add(adxRibbonButton4);
            ribbonGroupLibrary.Controls.Add(adxRibbonButton13);
            ribbonGroupLibrary.Id = StringResolver.ResolveString(681392800);
            ribbonGroupLibrary.Image = 0;
            ribbonGroupLibrary.ImageList = imageList1;
            ribbonGroupLibrary.ImageTransparentColor = Color.Transparent;
            ribbonGroupLibrary.Ribbons = ADXRibbons.msrPowerPointPresentation;
            ribbonGroupLibrary.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(ribbonGroupLibrary_PropertyChanging);
            // 
            // adxRibbonButton6
            // 
            adxRibbonButton6.Caption = StringResolver.ResolveString(681392774);
            adxRibbonButton6.Id = StringResolver.ResolveString(681392758);
            adxRibbonButton6.Image = 0;
            adxRibbonButton6.ImageList = imageList1;
            adxRibbonButton6.ImageTransparentColor = Color.Transparent;
            adxRibbonButton6.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonButton6.Size = ADXRibbonXControlSize.Large;
            adxRibbonButton6.OnClick += new ADXRibbonOnAction_EventHandler(adxRibbonButtonAddShape_OnClick);
            adxRibbonButton6.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonButton6_PropertyChanging);
            // 
            // adxRibbonButton14
            // 
            adxRibbonButton14.Caption = StringResolver.ResolveString(681392720);
            adxRibbonButton14.Enabled = false;
            adxRibbonButton14.Id = StringResolver.ResolveString(681392714);
            adxRibbonButton14.Image = 0;
            adxRibbonButton14.ImageList = imageList1;
            adxRibbonButton14.ImageTransparentColor = Color.Transparent;
            adxRibbonButton14.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonButton14.Size = ADXRibbonXControlSize.Large;
            adxRibbonButton14.OnClick += new ADXRibbonOnAction_EventHandler(adxRibbonButton14_OnClick);
            adxRibbonButton14.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonButton14_PropertyChanging);
            // 
            // adxRibbonButton4
            // 
            adxRibbonButton4.Caption = StringResolver.ResolveString(681392686);
            adxRibbonButton4.Enabled = false;
            adxRibbonButton4.Id = StringResolver.ResolveString(681392642);
            adxRibbonButton4.Image = 0;
            adxRibbonButton4.ImageList = imageList1;
            adxRibbonButton4.ImageTransparentColor = Color.Transparent;
            adxRibbonButton4.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonButton4.Size = ADXRibbonXControlSize.Large;
            adxRibbonButton4.OnClick += new ADXRibbonOnAction_EventHandler(adxRibbonButton4_OnClick);
            adxRibbonButton4.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonButton4_PropertyChanging);
            // 
            // adxRibbonButton13
            // 
            adxRibbonButton13.Caption = StringResolver.ResolveString(681393120);
            adxRibbonButton13.Enabled = false;
            adxRibbonButton13.Id = StringResolver.ResolveString(681393107);
            adxRibbonButton13.Image = 0;
            adxRibbonButton13.ImageList = imageList1;
            adxRibbonButton13.ImageTransparentColor = Color.Transparent;
            adxRibbonButton13.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonButton13.Size = ADXRibbonXControlSize.Large;
            adxRibbonButton13.OnClick += new ADXRibbonOnAction_EventHandler(adxRibbonButton13_OnClick);
            adxRibbonButton13.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonButton13_PropertyChanging);
            // 
            // ribbonGroupManage
            // 
            ribbonGroupManage.Caption = StringResolver.ResolveString(681393100);
            ribbonGroupManage.Controls.Add(adxRibbonButton7);
            ribbonGroupManage.Controls.Add(adxRibbonButton8);
            ribbonGroupManage.Controls.Add(adxRibbonButton9);
            ribbonGroupManage.Id = StringResolver.ResolveString(681393080);
            ribbonGroupManage.Image = 0;
            ribbonGroupManage.ImageList = imageList1;
            ribbonGroupManage.ImageTransparentColor = Color.Transparent;
            ribbonGroupManage.Ribbons = ADXRibbons.msrPowerPointPresentation;
            ribbonGroupManage.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(ribbonGroupManage_PropertyChanging);
            // 
            // adxRibbonButton7
            // 
            adxRibbonButton7.Caption = StringResolver.ResolveString(681393047);
            adxRibbonButton7.Enabled = false;
            adxRibbonButton7.Id = StringResolver.ResolveString(681393039);
            adxRibbonButton7.Image = 0;
            adxRibbonButton7.ImageList = imageList1;
            adxRibbonButton7.ImageTransparentColor = Color.Transparent;
            adxRibbonButton7.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonButton7.Size = ADXRibbonXControlSize.Large;
            adxRibbonButton7.OnClick += new ADXRibbonOnAction_EventHandler(adxRibbonButton7_OnClick);
            adxRibbonButton7.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonButton7_PropertyChanging);
            // 
            // adxRibbonButton8
            // 
            adxRibbonButton8.Caption = StringResolver.ResolveString(681392977);
            adxRibbonButton8.Enabled = false;
            adxRibbonButton8.Id = StringResolver.ResolveString(681392973);
            adxRibbonButton8.Image = 0;
            adxRibbonButton8.ImageList = imageList1;
            adxRibbonButton8.ImageTransparentColor = Color.Transparent;
            adxRibbonButton8.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonButton8.Size = ADXRibbonXControlSize.Large;
            adxRibbonButton8.OnClick += new ADXRibbonOnAction_EventHandler(adxRibbonButton8_OnClick);
            adxRibbonButton8.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonButton8_PropertyChanging);
            // 
            // adxRibbonButton9
            // 
            adxRibbonButton9.Caption = StringResolver.ResolveString(681392916);
            adxRibbonButton9.Enabled = false;
            adxRibbonButton9.Id = StringResolver.ResolveString(681392910);
            adxRibbonButton9.Image = 0;
            adxRibbonButton9.ImageList = imageList1;
            adxRibbonButton9.ImageTransparentColor = Color.Transparent;
            adxRibbonButton9.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonButton9.Size = ADXRibbonXControlSize.Large;
            adxRibbonButton9.OnClick += new ADXRibbonOnAction_EventHandler(adxRibbonButton9_OnClick);
            adxRibbonButton9.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonButton9_PropertyChanging);
            // 
            // ribbonGroupLicense
            // 
            ribbonGroupLicense.Caption = StringResolver.ResolveString(681393389);
            ribbonGroupLicense.Controls.Add(adxRibbonButton5);
            ribbonGroupLicense.Controls.Add(adxRibbonButton16);
            ribbonGroupLicense.Controls.Add(adxRibbonButton15);
            ribbonGroupLicense.Id = StringResolver.ResolveString(681393373);
            ribbonGroupLicense.Image = 0;
            ribbonGroupLicense.ImageList = imageList1;
            ribbonGroupLicense.ImageTransparentColor = Color.Transparent;
            ribbonGroupLicense.Ribbons = ADXRibbons.msrPowerPointPresentation;
            ribbonGroupLicense.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(ribbonGroupLicense_PropertyChanging);
            // 
            // adxRibbonButton5
            // 
            adxRibbonButton5.Caption = StringResolver.ResolveString(681393340);
            adxRibbonButton5.Id = StringResolver.ResolveString(681393303);
            adxRibbonButton5.Image = 0;
            adxRibbonButton5.ImageList = imageList1;
            adxRibbonButton5.ImageTransparentColor = Color.Transparent;
            adxRibbonButton5.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonButton5.Size = ADXRibbonXControlSize.Large;
            adxRibbonButton5.OnClick += new ADXRibbonOnAction_EventHandler(buttonBuy_OnClick);
            adxRibbonButton5.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonButton5_PropertyChanging);
            // 
            // adxRibbonButton16
            // 
            adxRibbonButton16.Caption = StringResolver.ResolveString(681393292);
            adxRibbonButton16.Id = StringResolver.ResolveString(681393250);
            adxRibbonButton16.Image = 0;
            adxRibbonButton16.ImageList = imageList1;
            adxRibbonButton16.ImageTransparentColor = Color.Transparent;
            adxRibbonButton16.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonButton16.Size = ADXRibbonXControlSize.Large;
            adxRibbonButton16.OnClick += new ADXRibbonOnAction_EventHandler(buttonUpgrade_OnClick);
            adxRibbonButton16.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonButton5_PropertyChanging);
            // 
            // adxRibbonButton15
            // 
            adxRibbonButton15.Caption = StringResolver.ResolveString(681393218);
            adxRibbonButton15.Id = StringResolver.ResolveString(681393211);
            adxRibbonButton15.Image = 0;
            adxRibbonButton15.ImageList = imageList1;
            adxRibbonButton15.ImageTransparentColor = Color.Transparent;
            adxRibbonButton15.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonButton15.Size = ADXRibbonXControlSize.Large;
            adxRibbonButton15.OnClick += new ADXRibbonOnAction_EventHandler(adxRibbonButton15_OnClick);
            adxRibbonButton15.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonButton15_PropertyChanging);
            // 
            // adxRibbonGroup4
            // 
            adxRibbonGroup4.Caption = StringResolver.ResolveString(681392172);
            adxRibbonGroup4.Controls.Add(adxRibbonButton1);
            adxRibbonGroup4.Controls.Add(adxRibbonSeparator1);
            adxRibbonGroup4.Controls.Add(adxRibbonButton17);
            adxRibbonGroup4.Controls.Add(adxRibbonButton18);
            adxRibbonGroup4.Id = StringResolver.ResolveString(681393177);
            adxRibbonGroup4.Image = 0;
            adxRibbonGroup4.ImageList = imageList1;
            adxRibbonGroup4.ImageTransparentColor = Color.Transparent;
            adxRibbonGroup4.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonGroup4.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonGroup4_PropertyChanging);
            // 
            // adxRibbonButton1
            // 
            adxRibbonButton1.Caption = StringResolver.ResolveString(681393654);
            adxRibbonButton1.Id = StringResolver.ResolveString(681393639);
            adxRibbonButton1.Image = 0;
            adxRibbonButton1.ImageList = imageList1;
            adxRibbonButton1.ImageTransparentColor = Color.Transparent;
            adxRibbonButton1.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonButton1.Size = ADXRibbonXControlSize.Large;
            adxRibbonButton1.OnClick += new ADXRibbonOnAction_EventHandler(adxRibbonButton1_OnClick);
            adxRibbonButton1.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonButton1_PropertyChanging);
            // 
            // adxRibbonSeparator1
            // 
            adxRibbonSeparator1.Id = StringResolver.ResolveString(681393600);
            adxRibbonSeparator1.Ribbons = ADXRibbons.msrPowerPointPresentation;
            // 
            // adxRibbonButton17
            // 
            adxRibbonButton17.Caption = StringResolver.ResolveString(681393593);
            adxRibbonButton17.Id = StringResolver.ResolveString(681393553);
            adxRibbonButton17.Image = 0;
            adxRibbonButton17.ImageList = imageList1;
            adxRibbonButton17.ImageTransparentColor = Color.Transparent;
            adxRibbonButton17.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonButton17.Size = ADXRibbonXControlSize.Large;
            adxRibbonButton17.OnClick += new ADXRibbonOnAction_EventHandler(buttonCheckForUpdates_OnClick);
            adxRibbonButton17.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonButton17_PropertyChanging);
            // 
            // adxRibbonButton18
            // 
            adxRibbonButton18.Caption = StringResolver.ResolveString(681393530);
            adxRibbonButton18.Id = StringResolver.ResolveString(681393510);
            adxRibbonButton18.Image = 0;
            adxRibbonButton18.ImageList = imageList1;
            adxRibbonButton18.ImageTransparentColor = Color.Transparent;
            adxRibbonButton18.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonButton18.Size = ADXRibbonXControlSize.Large;
            adxRibbonButton18.OnClick += new ADXRibbonOnAction_EventHandler(adxRibbonButton18_OnClick);
            adxRibbonButton18.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonButton18_PropertyChanging);
            // 
            // ribbonGroupTest
            // 
            ribbonGroupTest.Caption = StringResolver.ResolveString(681393501);
            ribbonGroupTest.Controls.Add(adxRibbonButtonStressTest);
            ribbonGroupTest.Id = StringResolver.ResolveString(681393481);
            ribbonGroupTest.Image = 0;
            ribbonGroupTest.ImageList = imageList1;
            ribbonGroupTest.ImageTransparentColor = Color.Transparent;
            ribbonGroupTest.Ribbons = ADXRibbons.msrPowerPointPresentation;
            ribbonGroupTest.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(ribbonGroupTest_PropertyChanging);
            // 
            // adxRibbonButtonStressTest
            // 
            adxRibbonButtonStressTest.Caption = StringResolver.ResolveString(681393444);
            adxRibbonButtonStressTest.Id = StringResolver.ResolveString(681393434);
            adxRibbonButtonStressTest.Image = 0;
            adxRibbonButtonStressTest.ImageList = imageList1;
            adxRibbonButtonStressTest.ImageTransparentColor = Color.Transparent;
            adxRibbonButtonStressTest.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonButtonStressTest.Size = ADXRibbonXControlSize.Large;
            adxRibbonButtonStressTest.OnClick += new ADXRibbonOnAction_EventHandler(adxRibbonButtonStressTest_OnClick);
            adxRibbonButtonStressTest.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonButtonStressTest_PropertyChanging);
            // 
            // adxPowerPointAppEvents1
            // 
            adxPowerPointAppEvents1.WindowSelectionChange += new ADXHostActiveObject_EventHandler(adxPowerPointAppEvents1_WindowSelectionChange);
            adxPowerPointAppEvents1.WindowActivate += new ADXHostWindow_EventHandler(adxPowerPointAppEvents1_WindowActivate);
            adxPowerPointAppEvents1.WindowDeactivate += new ADXHostWindow_EventHandler(adxPowerPointAppEvents1_WindowDeactivate);
            adxPowerPointAppEvents1.SlideShowBegin += new ADXHostActiveObject_EventHandler(adxPowerPointAppEvents1_SlideShowBegin);
            adxPowerPointAppEvents1.SlideShowEnd += new ADXHostActiveObject_EventHandler(adxPowerPointAppEvents1_SlideShowEnd);
            // 
            // adxRibbonContextMenu1
            // 
            adxRibbonContextMenu1.ContextMenuNames.AddRange(new string[]
            {
                StringResolver.ResolveString(681393914),
                StringResolver.ResolveString(681393880),
                StringResolver.ResolveString(681393825),
                StringResolver.ResolveString(681393800),
                StringResolver.ResolveString(681393750),
                StringResolver.ResolveString(681393725),
                StringResolver.ResolveString(681393665),
                StringResolver.ResolveString(681394128)
            });
            adxRibbonContextMenu1.Controls.Add(adxRibbonMenuSeparator1);
            adxRibbonContextMenu1.Controls.Add(adxRibbonButton21);
            adxRibbonContextMenu1.Controls.Add(adxRibbonMenuSeparator2);
            adxRibbonContextMenu1.Ribbons = ADXRibbons.msrPowerPointPresentation;
            // 
            // adxRibbonMenuSeparator1
            // 
            adxRibbonMenuSeparator1.Caption = StringResolver.ResolveString(681394106);
            adxRibbonMenuSeparator1.Id = StringResolver.ResolveString(681394082);
            adxRibbonMenuSeparator1.Ribbons = ADXRibbons.msrPowerPointPresentation;
            // 
            // adxRibbonButton21
            // 
            adxRibbonButton21.Caption = StringResolver.ResolveString(681394050);
            adxRibbonButton21.Id = StringResolver.ResolveString(681394045);
            adxRibbonButton21.Image = 0;
            adxRibbonButton21.ImageList = imageList1;
            adxRibbonButton21.ImageTransparentColor = Color.Transparent;
            adxRibbonButton21.Ribbons = ADXRibbons.msrPowerPointPresentation;
            adxRibbonButton21.OnClick += new ADXRibbonOnAction_EventHandler(adxRibbonButtonAddShape_OnClick);
            adxRibbonButton21.PropertyChanging += new ADXRibbonPropertyChanging_EventHandler(adxRibbonButton21_PropertyChanging);
            // 
            // adxRibbonMenuSeparator2
            // 
            adxRibbonMenuSeparator2.Caption = StringResolver.ResolveString(681394106);
            adxRibbonMenuSeparator2.Id = StringResolver.ResolveString(681394015);
            adxRibbonMenuSeparator2.Ribbons = ADXRibbons.msrPowerPointPresentation;
            // 
            // AddinModule
            // 
            AddinName = StringResolver.ResolveString(681392172);
            Description = StringResolver.ResolveString(681393983);
            SupportedApps = ADXOfficeHostApp.ohaPowerPoint;
            TaskPanes.Add(adxTaskPane1);
            AddinInitialize += new ADXEvents_EventHandler(AddinModule_AddinInitialize);
            AddinStartupComplete += new ADXEvents_EventHandler(AddinModule_AddinStartupComplete);
            AddinFinalize += new ADXEvents_EventHandler(AddinModule_AddinFinalize);
            AddinBeginShutdown += new ADXEvents_EventHandler(AddinModule_AddinBeginShutdown);
            OnError += new ADXError_EventHandler(AddinModule_OnError);
            OnSendMessage += new ADXSendMessage_EventHandler(AddinModule_OnSendMessage);
            OnRegister += new EventHandler(AddinModule_OnRegister);
            OnTaskPaneBeforeCreate += new ADXTaskPaneBeforeCreate_EventHandler(AddinModule_OnTaskPaneBeforeCreate);
            OnTaskPaneAfterCreate += new ADXTaskPaneAfterCreate_EventHandler(AddinModule_OnTaskPaneAfterCreate);
            OnTaskPaneBeforeShow += new ADXTaskPaneBeforeShow_EventHandler(AddinModule_OnTaskPaneBeforeShow);
            OnTaskPaneAfterShow += new ADXTaskPaneAfterShow_EventHandler(AddinModule_OnTaskPaneAfterShow);
            OnTaskPaneBeforeDestroy += new ADXTaskPaneBeforeDestroy_EventHandler(AddinModule_OnTaskPaneBeforeDestroy);
            OfficeColorSchemeChanged += new OfficeColorSchemeChanged_EventHandler(AddinModule_OfficeColorSchemeChanged);
        }

        #endregion // Component Designer generated code

        #region ADXAddinModule Members

        /// <summary>
        /// Creates the container on demand, so a caller gets a valid container even if
        /// InitializeComponent has not run.
        /// </summary>
        public override System.ComponentModel.IContainer GetContainer()
        {
            if (this.components == null)
            {
                this.components = new System.ComponentModel.Container();
            }
            return this.components;
        }

        /// <summary>
        /// COM registration entry point: Add-in Express registers the add-in first, then the
        /// runtime version values are written under this type's CLSID in both the 32-bit and 64-bit
        /// registry views.
        /// </summary>
        [ComRegisterFunction()]
        public static void AddinRegister(Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXRegister(t);

            // Both views are written so that 32-bit and 64-bit hosts find the same runtime version
            // for this CLSID.
            RegisterControlTreatAsForClsid(t.Assembly, t.GUID, RegistryViewEx.Registry32);
            RegisterControlTreatAsForClsid(t.Assembly, t.GUID, RegistryViewEx.Registry64);
        }

        /// <summary>
        /// Unregistration only calls ADXUnregister.
        /// </summary>
        [ComUnregisterFunction()]
        public static void AddinUnregister(Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXUnregister(t);
        }

        public override void UninstallControls()
        {
            base.UninstallControls();
        }

        #endregion // ADXAddinModule Members

        #region My Members

        /// <summary>
        /// The running module cast to this type, or null when the base class instance is of another
        /// type.
        /// </summary>
        public static AddinModule CurrentInstance => AddinExpress.MSO.ADXAddinModule.CurrentInstance as AddinModule;

        /// <summary>
        /// The host as a PowerPoint application, or null when it is not one;
        /// OnTaskPaneVisibleChanged treats null as the shutdown case.
        /// </summary>
        public Microsoft.Office.Interop.PowerPoint._Application? PowerPointApp
        {
            get
            {
                return HostApplication as Microsoft.Office.Interop.PowerPoint._Application;
            }
        }

        /// <summary>
        /// Get the task pane instance for the current active presentation window.
        /// </summary>
        private AddinExpress.MSO.ADXTaskPane.ADXCustomTaskPaneInstance? GetTaskPaneInstance()
        {
            // Any failure while getting the window or indexing the pane is logged, and null is
            // returned.
            try
            {
                DocumentWindow? presentationWindow = PptUtils.GetActiveWindow();

                try
                {
                    if (presentationWindow != null)
                    {
                        // The pane collection is indexed by document window, giving the pane
                        // instance that belongs to that window.
                        return this.adxTaskPane1[presentationWindow];
                    }
                }
                finally
                {
                    // The finally block releases the COM window even after the return above, so no
                    // reference is left behind.
                    if (presentationWindow != null)
                    {
                        ComObjects.Release(presentationWindow);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.ResolveString(681390312), ex);
            }

            return null;
        }

        /// <summary>
        /// Get the task pane container for the current active presentation window.
        /// </summary>
        private ShapeLibraryTaskPaneContainer? GetShapeLibraryTaskPaneContainer()
        {
            // Null when there is no active window, no pane for it, or a pane control of another
            // type.
            AddinExpress.MSO.ADXTaskPane.ADXCustomTaskPaneInstance? taskPaneInstance = GetTaskPaneInstance();
            return taskPaneInstance?.Control as ShapeLibraryTaskPaneContainer;
        }

        private bool GetShapeLibraryTaskPaneContainerExists()
        {
            return (GetShapeLibraryTaskPaneContainer() != null);
        }

        private bool GetShapeLibraryTaskPaneContainerCanAddShape()
        {
            ShapeLibraryTaskPaneContainer? stpContainer = GetShapeLibraryTaskPaneContainer();
            // A missing container gives false, so the related ribbon buttons end up disabled when
            // the active window has no pane.
            return stpContainer?.CanAddShape ?? false;
        }

        private bool GetShapeLibraryTaskPaneContainerCanDownloadShapes()
        {
            ShapeLibraryTaskPaneContainer? stpContainer = GetShapeLibraryTaskPaneContainer();
            return stpContainer?.CanDownloadShapes ?? false;
        }

        private bool GetShapeLibraryTaskPaneContainerCanImportShapes()
        {
            ShapeLibraryTaskPaneContainer? stpContainer = GetShapeLibraryTaskPaneContainer();
            return stpContainer?.CanImportShapes ?? false;
        }

        private bool GetShapeLibraryTaskPaneContainerCanAddUser()
        {
            ShapeLibraryTaskPaneContainer? stpContainer = GetShapeLibraryTaskPaneContainer();
            return stpContainer?.CanAddUser ?? false;
        }

        #endregion // My Members

        #region IDisposable Members

        /// <summary>
        /// Disposes the theme manager, settings manager and trial form and sets each to null, so a
        /// repeated Dispose call skips them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Logger.Verbose(StringResolver.ResolveString(681390267));

                if (_themeManager != null)
                {
                    _themeManager.Dispose();
                    _themeManager = null!;
                }
                if (_settingsManager != null)
                {
                    _settingsManager.Dispose();
                    _settingsManager = null!;
                }
                if (_trialForm != null)
                {
                    _trialForm.Dispose();
                    _trialForm = null!;
                }
            }

            base.Dispose(disposing);
        }

        #endregion // IDisposable Members

        #region Utilities

        /// <summary>
        /// Writes the running CLR version into the InprocServer32 subkey of the given CLSID and
        /// into its subkey named after the assembly version. It writes the machine-wide classes
        /// hive when the user is an administrator and the user hive otherwise, in the chosen
        /// registry view.
        /// </summary>
        private static void RegisterControlTreatAsForClsid(System.Reflection.Assembly assembly, Guid guid, RegistryViewEx registryViewEx)
        {
            string assemblyVersion = assembly.GetName().Version.ToString(4);
            string netVersion = RuntimeEnvironment.GetSystemVersion().ToString();
            Logger.Verbose(StringResolver.ResolveString(681390234), guid.ToString(StringResolver.ResolveString(681390135)), netVersion, registryViewEx);

            // Becomes true only after the per-version subkey was found and written, so an
            // administrator whose version subkey is missing also gets the user-hive write.
            bool registerForAllUsers = false;

            // Only administrators try the machine-wide hive; other users go straight to the
            // user-hive fallback.
            if (Utils.IsAdminUser())
            {
                Logger.Verbose(StringResolver.ResolveString(681390143));

                try
                {
                    using (RegistryKey? baseKey = RegistryKeyExtensions.OpenBaseKey(RegistryHive.ClassesRoot, registryViewEx))
                    {
                        string clsidKeyName = StringResolver.ResolveString(681390108) + guid.ToString(StringResolver.ResolveString(681390135));
                        using (RegistryKey? clsidKey = baseKey.OpenSubKey(clsidKeyName, true))
                        {
                            if (clsidKey != null) // Should always exist
                            {
                                using (RegistryKey? inprocServerKey = clsidKey.OpenSubKey(StringResolver.ResolveString(681390089), true))
                                {
                                    if (inprocServerKey != null) // Should always exist
                                    {
                                        // Writes the current runtime version into the
                                        // InprocServer32 key under a resolved value name.
                                        inprocServerKey.SetValue(StringResolver.ResolveString(681390562), netVersion);

                                        using (RegistryKey? versionKey = inprocServerKey.OpenSubKey(assemblyVersion, true))
                                        {
                                            // The same value goes into the version subkey;
                                            // reaching this point is what marks the all-users
                                            // registration as done.
                                            if (versionKey != null) // May not exist
                                            {
                                                versionKey.SetValue(StringResolver.ResolveString(681390562), netVersion);
                                                registerForAllUsers = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure in the machine-wide attempt is only logged, and the user-hive
                    // fallback below still runs.
                    Logger.Error(StringResolver.ResolveString(681390551), ex);
                }

            }
            else
            {
                Logger.Verbose(StringResolver.ResolveString(681390484));
            }

            // Reached when the user is not an administrator, when a key was missing, or when the
            // machine-wide write threw.
            if (!registerForAllUsers)
            {
                // Fall back to user registration
                try
                {
                    using (RegistryKey baseKey = RegistryKeyExtensions.OpenBaseKey(RegistryHive.CurrentUser, registryViewEx))
                    {
                        string clsidKeyName = StringResolver.ResolveString(681390435) + guid.ToString(StringResolver.ResolveString(681390135));
                        using (RegistryKey? clsidKey = baseKey.OpenSubKey(clsidKeyName, true))
                        {
                            if (clsidKey != null) // Should always exist
                            {
                                using (RegistryKey? inprocServerKey = clsidKey.OpenSubKey(StringResolver.ResolveString(681390089), true))
                                {
                                    if (inprocServerKey != null) // Should always exist
                                    {
                                        inprocServerKey.SetValue(StringResolver.ResolveString(681390562), netVersion);

                                        using (RegistryKey? versionKey = inprocServerKey.OpenSubKey(assemblyVersion, true))
                                        {
                                            if (versionKey != null) // May not exist
                                            {
                                                versionKey.SetValue(StringResolver.ResolveString(681390562), netVersion);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // User-hive failures are logged and not rethrown, so registration continues.
                    Logger.Error(StringResolver.ResolveString(681390429), ex);
                }
            }
        }

        /// <summary>
        /// A missing container gives a 1 by 1 factor, so saved sizes are then used unscaled.
        /// </summary>
        private static SizeF GetCurrentScaleFactor(ShapeLibraryTaskPaneContainer? stpContainer)
        {
            return stpContainer?.ScaleFactor ?? new SizeF(1, 1);
        }

        /// <summary>
        /// Returns the top-left screen corner of the outermost window that holds the document
        /// window, or null when the handle cannot be read or no rectangle is available.
        /// </summary>
        private static Point? GetWindowPosition(DocumentWindow presentationWindow)
        {
            // Stays -1 when reading HWND throws, which skips the lookup below.
            int hWnd = -1;
            try
            {
                hWnd = presentationWindow.HWND;
            }
            catch
            {
            }

            if (hWnd >= 0)
            {
                // The HWND is the screen window, which is inside a parent window.
                IntPtr hWnd2 = new IntPtr(hWnd);
                // Climbs the parent chain until GetParent returns zero, leaving hWnd2 at the
                // top-level frame window.
                while (true)
                {
                    IntPtr parent = NativeMethods.GetParent(hWnd2);
                    if (parent == IntPtr.Zero)
                    {
                        break;
                    }
                    hWnd2 = parent;
                }

                NativeMethods.RECT rect = default;
                NativeMethods.RECT windowRect = default;
                // On OS major versions above 6 the DWM extended frame bounds are used, which give
                // the visible frame corner; if that call does not return zero, no GetWindowRect
                // fallback is tried and the method returns null.
                if (Environment.OSVersion.Version.Major > 6)
                {
                    // DwmGetWindowAttribute returns zero on success; the size argument tells it
                    // how many bytes RECT holds.
                    if (NativeMethods.DwmGetWindowAttribute(hWnd2, NativeMethods.DwmWindowAttribute.ExtendedFrameBounds, ref rect, Marshal.SizeOf(typeof(NativeMethods.RECT))) == 0)
                    {
                        return new Point(rect.Left, rect.Top);
                    }
                }
                else if (NativeMethods.GetWindowRect(hWnd2, ref windowRect))
                {
                    return new Point(windowRect.Left, windowRect.Top);
                }
            }

            // Null tells GetIsOffice2021VisualRefresh that no pixel could be sampled, leaving the
            // result false.
            return null;
        }

        /// <summary>
        /// Tells whether the host draws the newer visual refresh. It samples one screen pixel near
        /// the window's top-left corner and checks it against a colour range for the given theme.
        /// Only the first call measures; later calls return the cached value whatever theme or
        /// window they pass.
        /// </summary>
        private static bool GetIsOffice2021VisualRefresh(DocumentWindow presentationWindow, UiTheme theme)
        {
            if (_isOffice2021VisualRefresh == null)
            {
                bool isOffice2021VisualRefresh = false;
                // The comparison relies on the enum order: only themes declared at or after
                // Office2021DarkVisualRefresh are sampled, and older themes give false.
                if (theme >= UiTheme.Office2021DarkVisualRefresh)
                {
                    try
                    {
                        Point? presentationWindowTopLeft = GetWindowPosition(presentationWindow);
                        if (presentationWindowTopLeft != null)
                        {
                            // Samples 15 pixels right of and below the frame corner, inside the
                            // title area, so the colour comes from the window chrome rather than
                            // its edge.
                            Point pictureLocation = new Point(presentationWindowTopLeft.Value.X + 15, presentationWindowTopLeft.Value.Y + 15);
                            Color pixelColor;
                            // A 1 by 1 bitmap receives the single screen pixel through
                            // CopyFromScreen.
                            using (Bitmap bmp = new Bitmap(1, 1))
                            {
                                using (Graphics g = Graphics.FromImage(bmp))
                                {
                                    g.CopyFromScreen(pictureLocation, Point.Empty, bmp.Size);
                                }
                                pixelColor = bmp.GetPixel(0, 0);
                            }

                            // Each theme accepts a box of RGB values; for example a pixel of (196,
                            // 60, 28) matches the dark range because R is within 192 to 200, G
                            // within 58 to 66 and B within 24 to 32.
                            switch (theme)
                            {
                                case UiTheme.Office2021DarkVisualRefresh:
                                    isOffice2021VisualRefresh = pixelColor.R >= 192 && pixelColor.R <= 200 && pixelColor.G >= 58 && pixelColor.G <= 66 && pixelColor.B >= 24 && pixelColor.B <= 32;
                                    break;
                                case UiTheme.Office2021BlackVisualRefresh:
                                    isOffice2021VisualRefresh = pixelColor.R >= 41 && pixelColor.R <= 60 && pixelColor.G >= 41 && pixelColor.G <= 60 && pixelColor.B >= 41 && pixelColor.B <= 60;
                                    break;
                                case UiTheme.Office2021ColorfulVisualRefresh:
                                    isOffice2021VisualRefresh = pixelColor.R >= 15 && pixelColor.R <= 40 && pixelColor.G >= 15 && pixelColor.G <= 40 && pixelColor.B >= 15 && pixelColor.B <= 40;
                                    break;
                                case UiTheme.Office2021WhiteVisualRefresh:
                                    isOffice2021VisualRefresh = pixelColor.R >= 220 && pixelColor.R <= 250 && pixelColor.G >= 220 && pixelColor.G <= 250 && pixelColor.B >= 220 && pixelColor.B <= 250;
                                    break;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // Failures in the screen capture are swallowed above, so false is cached and
                // returned on every later call.
                _isOffice2021VisualRefresh = isOffice2021VisualRefresh;
            }

            return _isOffice2021VisualRefresh.Value;
        }

        /// <summary>
        /// Replaces the prefixed segment idSegment with customGuid in the Id of every tab, group,
        /// button and separator. Ids that do not contain the prefix and segment are left as they
        /// are.
        /// </summary>
        private void ReplaceIdSegments(string idSegment, string customGuid)
        {
            // The resolved prefix is added to both the search and the replacement, so only that
            // exact prefixed segment is changed and other matches of the bare segment stay.
            adxRibbonTab1.Id = adxRibbonTab1.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonGroup3.Id = adxRibbonGroup3.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonButton3.Id = adxRibbonButton3.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonButton12.Id = adxRibbonButton12.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            ribbonGroupLibrary.Id = ribbonGroupLibrary.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonButton6.Id = adxRibbonButton6.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonButton14.Id = adxRibbonButton14.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonButton4.Id = adxRibbonButton4.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonButton13.Id = adxRibbonButton13.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            ribbonGroupManage.Id = ribbonGroupManage.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonButton7.Id = adxRibbonButton7.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonButton8.Id = adxRibbonButton8.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonButton9.Id = adxRibbonButton9.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            ribbonGroupLicense.Id = ribbonGroupLicense.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonButton5.Id = adxRibbonButton5.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonButton16.Id = adxRibbonButton16.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonButton15.Id = adxRibbonButton15.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonGroup4.Id = adxRibbonGroup4.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonButton1.Id = adxRibbonButton1.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonSeparator1.Id = adxRibbonSeparator1.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonButton17.Id = adxRibbonButton17.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonButton18.Id = adxRibbonButton18.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            ribbonGroupTest.Id = ribbonGroupTest.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonButtonStressTest.Id = adxRibbonButtonStressTest.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonMenuSeparator1.Id = adxRibbonMenuSeparator1.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonButton21.Id = adxRibbonButton21.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
            adxRibbonMenuSeparator2.Id = adxRibbonMenuSeparator2.Id.Replace(StringResolver.ResolveString(681390365) + idSegment, StringResolver.ResolveString(681390365) + customGuid);
        }

        /// <summary>
        /// Loads the localized captions and tooltips from Strings into the pane title and ribbon
        /// controls; it runs after RemoveDisabledRibbonControls, which is why removed buttons are
        /// null-checked.
        /// </summary>
        private void UpdateResourcesLanguage()
        {
            adxTaskPane1.Title = string.Format(Strings.TaskPaneTitle, Consts.AppName);

            adxRibbonButton3.Caption = Strings.ShowShapesButton;
            adxRibbonButton3.SuperTip = string.Format(Strings.ShowShapesButtonTooltip, Consts.AppName);

            // Null when the online library feature was off, because RemoveDisabledRibbonControls
            // disposed and cleared this button.
            if (adxRibbonButton12 != null)
            {
                adxRibbonButton12.Caption = Strings.AddShapeLibraryButton;
                adxRibbonButton12.SuperTip = string.Format(Strings.AddShapeLibraryButtonTooltip, Consts.AppName);
            }

            adxRibbonButton6.Caption = Strings.AddShapeButton;
            adxRibbonButton6.SuperTip = string.Format(Strings.AddShapeButtonTooltip, Consts.AppName);

            if (adxRibbonButton14 != null)
            {
                adxRibbonButton14.Caption = Strings.DownloadShapesButton;
                adxRibbonButton14.SuperTip = string.Format(Strings.DownloadShapesButtonTooltip, Consts.AppName);
            }

            adxRibbonButton4.Caption = Strings.ImportShapesButton;
            // Unlike the other tooltips, this one is formatted with a resolved string instead of
            // the application name.
            adxRibbonButton4.SuperTip = string.Format(Strings.ImportShapesButtonTooltip, StringResolver.ResolveString(681390341));

            if (adxRibbonButton13 != null)
            {
                adxRibbonButton13.Caption = Strings.AddUserButton;
                adxRibbonButton13.SuperTip = Strings.AddUserButtonTooltip;
            }

            adxRibbonButton5.Caption = Strings.BuyButton;
            adxRibbonButton5.SuperTip = Strings.BuyButtonTooltip;

            adxRibbonButton16.Caption = Strings.BuyUpgradeButton;
            adxRibbonButton16.SuperTip = Strings.BuyUpgradeButtonTooltip;

            adxRibbonButton15.Caption = Strings.EnterLicenseButton;
            adxRibbonButton15.SuperTip = Strings.EnterLicenseButtonTooltip;

            if (adxRibbonButton17 != null)
            {
                adxRibbonButton17.Caption = Strings.CheckForUpdatesButton;
                adxRibbonButton17.SuperTip = string.Format(Strings.CheckForUpdatesButtonTooltip, Consts.AppName);
            }

            adxRibbonButton18.Caption = Strings.AboutButton;
            adxRibbonButton18.SuperTip = Strings.AboutButtonTooltip;

            // The context menu caption includes the application name, while its tooltip reuses the
            // add-shape button text.
            adxRibbonButton21.Caption = string.Format(Strings.AddShapePowerPointMenu, Consts.AppName);
            adxRibbonButton21.SuperTip = string.Format(Strings.AddShapeButtonTooltip, Consts.AppName);
        }

        /// <summary>
        /// Wires a task pane container once: it hooks container events, pushes theme, dock,
        /// account, settings, activation and download-panel state, then hands over the shared
        /// library collections. A null LocalShapeLibraries marks a container that has not been
        /// wired yet, so a second call does nothing.
        /// </summary>
        private void HandleMessageFilter(ShapeLibraryTaskPaneContainer stpContainer, DocumentWindow presentationWindow)
        {
            // The collections are assigned last in this block, so the null test stays true until
            // the whole wiring is finished.
            if (stpContainer.LocalShapeLibraries == null)
            {
                stpContainer.SizeChanged += TaskPaneControl_SizeChanged;
                stpContainer.CanAddShapeChanged += TaskPaneControl_PropertiesChanged;
                stpContainer.CanDownloadShapesChanged += TaskPaneControl_PropertiesChanged;
                stpContainer.CanImportShapesChanged += TaskPaneControl_PropertiesChanged;
                stpContainer.CanAddUserChanged += TaskPaneControl_PropertiesChanged;
                stpContainer.ShowFullVersionRequiredMessage += TaskPaneControl_ShowFullVersionRequiredMessage;
                stpContainer.EditAccountClick += TaskPaneControl_EditAccountClick;
                stpContainer.DownloadPanelsExpandedChanged += TaskPaneControl_DownloadPanelsExpandedChanged;
                // Needs _themeManager to exist, which DetectTheme provides.
                stpContainer.IsOffice2021VisualRefresh = GetIsOffice2021VisualRefresh(presentationWindow, _themeManager.Theme);
                stpContainer.IsFloating = _settingsManager.TaskPaneSettings.DockPosition == TaskPaneDockPosition.Floating;
                stpContainer.AccountManager = _accountManager;
                stpContainer.SettingsManager = _settingsManager;
                stpContainer.IsActivated = _licenseManager.IsActivated;
                stpContainer.DownloadPanelsExpanded = _settingsManager.TaskPaneSettings.DownloadPanelExpanded;
                stpContainer.ClientId = _settingsManager.ClientId;

                // Creates the shared collections on the first wiring; later containers get the
                // same instances.
                EnsureShapeLibrariesAreCreated();
                stpContainer.LocalShapeLibraries = _shapeLibraries;
                stpContainer.OnlineShapeLibraries = _onlineShapeLibraries;
                stpContainer.DownloadShapeLibraries = _downloadShapeLibraries;

                // Clean up the event handler references, so that objects can be collected by the garbage collector (avoid memory leaks)
                stpContainer.Disposed += (s2, e2) =>
                {
                    stpContainer.SizeChanged -= TaskPaneControl_SizeChanged;
                    stpContainer.CanAddShapeChanged -= TaskPaneControl_PropertiesChanged;
                    stpContainer.CanDownloadShapesChanged -= TaskPaneControl_PropertiesChanged;
                    stpContainer.CanImportShapesChanged -= TaskPaneControl_PropertiesChanged;
                    stpContainer.CanAddUserChanged -= TaskPaneControl_PropertiesChanged;
                    stpContainer.ShowFullVersionRequiredMessage -= TaskPaneControl_ShowFullVersionRequiredMessage;
                    stpContainer.EditAccountClick -= TaskPaneControl_EditAccountClick;
                    stpContainer.DownloadPanelsExpandedChanged -= TaskPaneControl_DownloadPanelsExpandedChanged;

                    // Layout is suspended while the references are cleared, so the container does
                    // not lay itself out after each assignment.
                    stpContainer.SuspendLayout();
                    try
                    {
                        stpContainer.AccountManager = null;
                        stpContainer.LocalShapeLibraries = null;
                        stpContainer.OnlineShapeLibraries = null;
                        stpContainer.DownloadShapeLibraries = null;
                    }
                    finally
                    {
                        stpContainer.ResumeLayout(false);
                    }
                };
            }
        }

        /// <summary>
        /// Applies the saved visibility, dock position and size to a pane instance just before it
        /// is shown.
        /// </summary>
        private void RestoreTaskPaneState(AddinExpress.MSO.ADXTaskPane.ADXCustomTaskPaneInstance taskPaneInstance)
        {
            Logger.Verbose(StringResolver.ResolveString(681390836));

            taskPaneInstance.Visible = _settingsManager.TaskPaneSettings.Visible;
            // A direct cast between the settings enum and MsoCTPDockPosition, so both enums need
            // matching numeric values; TaskPaneControl_FloatingChanged casts the other way.
            taskPaneInstance.DockPosition = (MsoCTPDockPosition)_settingsManager.TaskPaneSettings.DockPosition;

            // Sizes are saved unscaled and multiplied by the container's scale factor here; for
            // example a saved width of 320 with a factor of 1.5 becomes 480.
            // TaskPaneControl_SizeChanged divides by the same factor when saving.
            SizeF scaleFactor = GetCurrentScaleFactor(taskPaneInstance.Control as ShapeLibraryTaskPaneContainer);
            taskPaneInstance.Width = Convert.ToInt32(_settingsManager.TaskPaneSettings.Width * scaleFactor.Width);
            taskPaneInstance.Height = Convert.ToInt32(_settingsManager.TaskPaneSettings.Height * scaleFactor.Height);
        }

        /// <summary>
        /// Sets the default log level and adds a file listener in the log directory. With
        /// replaceExisting true it uses one file name and FileMode.Create, so the file is
        /// truncated; with false it uses another name and FileMode.Append.
        /// </summary>
        private void CreateFileLogger(bool replaceExisting)
        {
            Logger.LogLevel = Consts.DefaultLogLevel;
            string fileLogsPath = Consts.LogFileDirectory;
            try
            {
                if (!Directory.Exists(fileLogsPath))
                {
                    Directory.CreateDirectory(fileLogsPath);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.ResolveString(681390793), ex);
            }
            // Checked again because creating the directory may have failed; without the directory
            // no file listener is added and logging goes only to the listeners already present.
            if (Directory.Exists(fileLogsPath))
            {
                Logger.AddListener(new FileLogListener(Path.Combine(fileLogsPath, replaceExisting ? StringResolver.ResolveString(681390726) : StringResolver.ResolveString(681390740)), replaceExisting ? FileMode.Create : FileMode.Append));
            }
        }

        /// <summary>
        /// Collects the pane instance of every open document window; on error the pane instances
        /// collected so far are returned and the error is logged.
        /// </summary>
        private IEnumerable<ADXTaskPane.ADXCustomTaskPaneInstance> FindTaskPaneInstances()
        {
            List<ADXTaskPane.ADXCustomTaskPaneInstance> taskPaneInstances = new();
            try
            {
                DocumentWindows? presentationWindows = PptUtils.GetWindows();
                if (presentationWindows != null)
                {
                    try
                    {
                        // COM collections are 1-based, so the loop runs from 1 to Count inclusive.
                        for (int i = 1; i <= presentationWindows.Count; i++)
                        {
                            DocumentWindow presentationWindow = presentationWindows[i];
                            if (presentationWindow != null)
                            {
                                try
                                {
                                    ADXTaskPane.ADXCustomTaskPaneInstance? taskPaneInstance = adxTaskPane1[presentationWindow];
                                    if (taskPaneInstance != null)
                                    {
                                        taskPaneInstances.Add(taskPaneInstance);
                                    }
                                }
                                finally
                                {
                                    // Each window is released as soon as its pane instance is
                                    // looked up; the instance is kept, not the window.
                                    ComObjects.Release(presentationWindow);
                                }
                            }
                        }
                    }
                    finally
                    {
                        ComObjects.Release(presentationWindows);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.ResolveString(681390717), ex);
            }
            return taskPaneInstances;
        }

        /// <summary>
        /// Keeps only the pane instances whose control is a ShapeLibraryTaskPaneContainer.
        /// </summary>
        private IEnumerable<ShapeLibraryTaskPaneContainer> FindShapeLibraryTaskPaneContainers()
        {
            List<ShapeLibraryTaskPaneContainer> containers = new();
            try
            {
                foreach (ADXTaskPane.ADXCustomTaskPaneInstance taskPaneInstance in FindTaskPaneInstances())
                {
                    if (taskPaneInstance.Control is ShapeLibraryTaskPaneContainer stpContainer)
                    {
                        containers.Add(stpContainer);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.ResolveString(681390666), ex);
            }
            return containers;
        }

        /// <summary>
        /// Finds the container of the document window that has the given handle, comparing it with
        /// both the window's own HWND and its root ancestor, since notifications may carry the
        /// top-level frame handle.
        /// </summary>
        private ShapeLibraryTaskPaneContainer? FindShapeLibraryTaskPaneContainer(nint presentationWindowHandle)
        {
            try
            {
                DocumentWindows? presentationWindows = PptUtils.GetWindows();
                if (presentationWindows != null)
                {
                    try
                    {
                        for (int i = 1; i <= presentationWindows.Count; i++)
                        {
                            DocumentWindow presentationWindow = presentationWindows[i];
                            if (presentationWindow != null)
                            {
                                try
                                {
                                    // 2u = GA_ROOT
                                    if ((presentationWindow.HWND == presentationWindowHandle) || (NativeMethods.GetAncestor(new IntPtr(presentationWindow.HWND), 2u) == presentationWindowHandle))
                                    {
                                        // Returns the first match; the finally blocks still
                                        // release this window and the collection.
                                        return this.adxTaskPane1[presentationWindow]?.Control as ShapeLibraryTaskPaneContainer;
                                    }
                                }
                                finally
                                {
                                    ComObjects.Release(presentationWindow);
                                }
                            }
                        }
                    }
                    finally
                    {
                        ComObjects.Release(presentationWindows);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.ResolveString(681390617), ex);
            }

            return null;
        }

        /// <summary>
        /// Reads the current theme and passes it to the theme manager, creating that manager on the
        /// first call. SetTheme is called only when there is no manager yet or the theme differs,
        /// so repeated notifications with the same theme do nothing.
        /// </summary>
        private void DetectTheme()
        {
            UiTheme theme = GetTheme();
            if (_themeManager == null || _themeManager.Theme != theme)
            {
                Logger.Verbose(StringResolver.ResolveString(681391087), theme);
                if (_themeManager == null)
                {
                    _themeManager = new ThemeManager();
                }
                try
                {
                    _themeManager.SetTheme(theme);
                }
                catch (Exception ex)
                {
                    // A failing SetTheme is logged, but Theme may still hold the previous value,
                    // so the next notification tries again.
                    Logger.Error(StringResolver.ResolveString(681391054), ex);
                }
            }
        }

        /// <summary>
        /// Maps the host's stored Office UI setting to a UiTheme: version 16 and later, version 15
        /// and older versions each read their own registry value. Values that are missing, not int,
        /// or not listed fall through to the Add-in Express OfficeColorScheme mapping below.
        /// </summary>
        private UiTheme GetTheme()
        {
            try
            {
                int hostMajorVersion = HostMajorVersion;
                // The user key is built from a resolved format string and the host's major
                // version.
                using (RegistryKey? officeKey = Registry.CurrentUser.OpenSubKey(string.Format(StringResolver.ResolveString(681391016), hostMajorVersion)))
                {
                    // For version 16 and later, for example, a stored 4 gives
                    // Office2021ColorfulVisualRefresh.
                    if (hostMajorVersion >= 16)
                    {
                        object? value = officeKey?.GetValue(StringResolver.ResolveString(681390965));
                        // The cases match boxed int values only, so a DWORD value matches and a
                        // string value goes to the fallback mapping.
                        switch (value)
                        {
                            case 3:
                                return UiTheme.Office2021BlackVisualRefresh;
                            case 4:
                                return UiTheme.Office2021ColorfulVisualRefresh;
                            case 5:
                                return UiTheme.Office2021WhiteVisualRefresh;
                            case 6:
                                // For 6, a second user setting decides: an int value of 0 gives
                                // Colorful, any other value or a missing value gives White, and a
                                // failure reading it gives Dark.
                                try
                                {
                                    using (RegistryKey? personalizationKey = Registry.CurrentUser.OpenSubKey(StringResolver.ResolveString(681390948)))
                                    {
                                        object? companyThemeValue = personalizationKey?.GetValue(StringResolver.ResolveString(681390891));
                                        if (companyThemeValue is int intCompanyThemeValue)
                                        {
                                            if (intCompanyThemeValue == 0) // default
                                            {
                                                return UiTheme.Office2021ColorfulVisualRefresh;
                                            }
                                        }

                                        return UiTheme.Office2021WhiteVisualRefresh;
                                    }
                                }
                                catch (Exception)
                                {
                                    return UiTheme.Office2021DarkVisualRefresh;
                                }
                            // Both 0 and 7 map to the dark refresh theme.
                            case 0:
                            case 7:
                                return UiTheme.Office2021DarkVisualRefresh;
                        }
                    }
                    else if (hostMajorVersion == 15)
                    {
                        object? headerValue = officeKey?.GetValue(StringResolver.ResolveString(681390965));
                        // Version 15 reads the same value name as version 16 but maps it to the
                        // 2013 themes.
                        switch (headerValue)
                        {
                            case 1:
                                return UiTheme.Office2013Gray;
                            case 2:
                                return UiTheme.Office2013White;
                            case 0:
                                return UiTheme.Office2013; // Use System setting
                        }
                    }
                    else
                    {
                        // Versions below 15 read another value; for example 2 on a version 14 host
                        // gives Office2010Blue, and on version 12 it gives Office2007Silver.
                        object? personalizationValue = officeKey?.GetValue(StringResolver.ResolveString(681390851));
                        switch (personalizationValue)
                        {
                            case 1: // Colorful
                                return hostMajorVersion >= 14 ? UiTheme.Office2010Silver : UiTheme.Office2007Blue;
                            case 2: // DarkGray
                                return hostMajorVersion >= 14 ? UiTheme.Office2010Blue : UiTheme.Office2007Silver;
                            case 3: // Black
                                return hostMajorVersion >= 14 ? UiTheme.Office2010Black : UiTheme.Office2007Black;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.ResolveString(681390863), ex);
            }

            // Fallback when the registry gave no match or threw: map the Add-in Express color
            // scheme and host version to the nearest theme.
            switch (OfficeColorScheme)
            {
                case OfficeColorScheme.Office2007Blue:
                    return HostMajorVersion >= 14 ? UiTheme.Office2010Silver : UiTheme.Office2007Blue;
                case OfficeColorScheme.Office2007Silver:
                    return HostMajorVersion >= 14 ? UiTheme.Office2010Blue : UiTheme.Office2007Silver;
                case OfficeColorScheme.Office2007Black:
                    // On version 16 and later this scheme maps to Colorful; otherwise it maps to
                    // the 2010 or 2007 black theme.
                    return HostMajorVersion >= 16 ? UiTheme.Office2021ColorfulVisualRefresh : HostMajorVersion >= 14 ? UiTheme.Office2010Black : UiTheme.Office2007Black;
                case OfficeColorScheme.Office2013Gray:
                    return UiTheme.Office2013Gray;
                case OfficeColorScheme.Office2016Black:
                    return UiTheme.Office2021DarkVisualRefresh;
                case OfficeColorScheme.Office2016DarkGray:
                    return HostMajorVersion >= 16 ? UiTheme.Office2021BlackVisualRefresh : UiTheme.Office2013White;
                case OfficeColorScheme.Office2016White:
                    return HostMajorVersion >= 16 ? UiTheme.Office2021WhiteVisualRefresh : UiTheme.Office2013;
                default:
                    // Unknown schemes pick the newest theme family the host version supports.
                    return HostMajorVersion >= 16 ? UiTheme.Office2021DarkVisualRefresh : HostMajorVersion >= 15 ? UiTheme.Office2013 : HostMajorVersion >= 14 ? UiTheme.Office2010Blue : UiTheme.Office2007Blue;
            }
        }

        /// <summary>
        /// Creates the local collection, and the online and download collections when their
        /// settings flags are on, then starts loading the local libraries. It does nothing once
        /// _shapeLibraries exists.
        /// </summary>
        private void EnsureShapeLibrariesAreCreated()
        {
            if (_shapeLibraries == null)
            {
                // Creating and disposing a WinForms control installs the WinForms synchronization
                // context on this thread, so SynchronizationContext.Current below is not null.
                new System.Windows.Forms.Control().Dispose();
                // The factory gets the thread's synchronization context, the trial limits, the
                // account credentials, the client id and the two cache switches, inverted from
                // their Disable settings.
                ShapeLibraryCollectionFactory factory = new(SynchronizationContext.Current!, _settingsManager.TrialShapesTotal, _settingsManager.TrialShapesPerCategory, _accountManager.Credentials, _settingsManager.ClientId, !_settingsManager.DisablePreviewCache, !_settingsManager.DisableDataCache);
                _shapeLibraries = factory.CreateLocalShapeLibraryCollection(Consts.LocalShapeLibrariesDirectory, _settingsManager.ClientId, Consts.ImportDirectory, Consts.ImportBackupDirectory);
                // The flags are read only here, so changing them later does not create or drop
                // these collections while the add-in runs.
                if (_settingsManager.IsOnlineShapeLibraryFeatureEnabled)
                {
                    _onlineShapeLibraries = factory.CreateOnlineShapeLibraryCollection(Consts.OnlineShapeLibrariesDirectory);
                }
                if (_settingsManager.IsDownloadShapesVisible)
                {
                    _downloadShapeLibraries = factory.CreateDownloadShapeLibraryCollection(Consts.DownloadShapeLibrariesDirectory);
                }

                // Local libraries load first; their completion callback adds a default library
                // when none was found and only then starts loading the online collection, so the
                // online load waits for the local one.
                _shapeLibraries.LoadAsync(null, () =>
                {
                    // First create the Default library if none has been found
                    if (_shapeLibraries.Count() == 0)
                    {
                        // Only an empty local collection gets this default library, so existing
                        // libraries are never duplicated.
                        _shapeLibraries.AddShapeLibrary(Strings.MyShapeLibraryName);
                    }

                    // Then load online shape libraries
                    _onlineShapeLibraries?.LoadAsync(null, null, (ex) => { Logger.Error(StringResolver.ResolveString(681392374), ex); });
                },
                (ex) => { Logger.Error(StringResolver.ResolveString(681392331), ex); });
            }
        }

        /// <summary>
        /// Shows the license dialog modally; each validation request goes to the license manager,
        /// and the upgrade button opens the shop with the entered name and code.
        /// </summary>
        private void ShowLicenseForm()
        {
            using EnterLicenseForm form = new();
            form.LicenseDataValidating += (s, e) =>
            {
                // Activation runs while the form validates, and the returned details are passed
                // back so the form can show them.
                e.IsValid = _licenseManager.ActivateFullVersion(e.LicenseName, e.LicenseCode, out IAppLicenseDetails licenseDetails);
                e.LicenseDetails = licenseDetails;
            };
            form.UpgradeButtonClicked += (s, e) => 
            {
                OpenLicenseShop(e.LicenseName, e.LicenseCode);
            };
            form.ShowDialog();
        }

        /// <summary>
        /// Shows the trial note modally. The texts are set only when the form is first created, so
        /// every later call shows the first texts again.
        /// </summary>
        private void ShowTrialVersionNote(string dialogTitle, string title, string body)
        {
            if (_trialForm == null)
            {
                _trialForm = new TrialNoteForm();
                _trialForm.Text = dialogTitle;
                _trialForm.TitleText = title;
                _trialForm.BodyText = body;
                _trialForm.EnterLicenseCodeClick += (s, e) =>
                {
                    ShowLicenseForm();
                    // After the license dialog closes, the note closes too if activation
                    // succeeded; otherwise it stays open.
                    if (s is Form form && _licenseManager.IsActivated)
                    {
                        form.Close();
                    }
                };
            }
            _trialForm.ShowDialog();
        }

        /// <summary>
        /// The texts passed here are the same on every call, so reusing the cached trial form shows
        /// the right message.
        /// </summary>
        private void ShowFullVersionRequiredMessageBox()
        {
            ShowTrialVersionNote(Strings.FullVersionRequiredDialogTitle, Strings.FullVersionRequiredHeader, string.Format(Strings.FullVersionRequiredBody, Consts.AppName)); // Full version required
        }

        /// <summary>
        /// Shows the account dialog modally with the shared account manager; the using declaration
        /// disposes it when the method returns.
        /// </summary>
        private void ShowMyAccountForm()
        {
            using AccountForm form = new();
            form.AccountManager = _accountManager;
            form.ShowDialog();
        }

        /// <summary>
        /// Builds the upgrade address from the format in Consts with the license name and code, and
        /// passes it to Utils.Execute.
        /// </summary>
        private void OpenLicenseShop(string licenseName, string licenseCode)
        {
#pragma warning disable S1075 // URIs should not be hardcoded
            Utils.Execute(string.Format(Consts.UpgradeLicenseUrl, licenseName, licenseCode));
#pragma warning restore S1075 // URIs should not be hardcoded
        }

        /// <summary>
        /// Removes ribbon controls that are not offered in this build or are switched off by
        /// settings, disposing each one. Buttons that other methods test for null are also set to
        /// null here.
        /// </summary>
        private void RemoveDisabledRibbonControls()
        {
            // Hide or remove all the disabled ribbon controls
            ribbonGroupManage.Controls.Remove(adxRibbonButton7);
            // Buttons 7, 8 and 9 are removed on every load, which leaves the manage group empty,
            // so the check below then removes the group as well.
            adxRibbonButton7.Dispose();
            ribbonGroupManage.Controls.Remove(adxRibbonButton8);
            adxRibbonButton8.Dispose();
            ribbonGroupManage.Controls.Remove(adxRibbonButton9);
            adxRibbonButton9.Dispose();
            if (ribbonGroupManage.Controls.Count == 0)
            {
                adxRibbonTab1.Controls.Remove(ribbonGroupManage);
                ribbonGroupManage.Dispose();
            }
            if (!_settingsManager.IsCheckForUpdatesVisible)
            {
                adxRibbonGroup4.Controls.Remove(adxRibbonButton17);
                adxRibbonButton17.Dispose();
                // Setting the field to null is what tells UpdateResourcesLanguage and
                // UpdateRibbonControlsState that this button is gone.
                adxRibbonButton17 = null!;
            }
            if (!_settingsManager.IsDownloadShapesVisible)
            {
                ribbonGroupLibrary.Controls.Remove(adxRibbonButton14);
                adxRibbonButton14.Dispose();
                adxRibbonButton14 = null!;
            }
            if (!_settingsManager.IsOnlineShapeLibraryFeatureEnabled)
            {
                adxRibbonGroup3.Controls.Remove(adxRibbonButton12);
                adxRibbonButton12.Dispose();
                adxRibbonButton12 = null!;

                adxRibbonGroup4.Controls.Remove(adxRibbonButton1);
                adxRibbonButton1.Dispose();
                adxRibbonButton1 = null!;

                ribbonGroupLibrary.Controls.Remove(adxRibbonButton13);
                adxRibbonButton13.Dispose();
                adxRibbonButton13 = null!;
            }
            // The stress test button and its group are removed on every load.
            ribbonGroupTest.Controls.Remove(adxRibbonButtonStressTest);
            adxRibbonButtonStressTest.Dispose();
            adxRibbonTab1.Controls.Remove(ribbonGroupTest);
            ribbonGroupManage.Dispose();
        }

        /// <summary>
        /// Recomputes enabled and visible state for all ribbon controls from the active window's
        /// container, the license manager and the account credentials. It runs whenever any of
        /// these report a change, so it has to stay cheap and tolerate removed buttons.
        /// </summary>
        private void UpdateRibbonControlsState()
        {
            if (adxRibbonButton12 != null)
            {
                // The online library button is enabled exactly when visible.
                adxRibbonButton12.Enabled = adxRibbonButton12.Visible;
            }
            // These three read the container of the active window; without one they are disabled.
            adxRibbonButton6.Enabled = GetShapeLibraryTaskPaneContainerCanAddShape();
            if (adxRibbonButton14 != null)
            {
                adxRibbonButton14.Enabled = GetShapeLibraryTaskPaneContainerCanDownloadShapes();
            }
            adxRibbonButton4.Enabled = GetShapeLibraryTaskPaneContainerCanImportShapes();
            if (adxRibbonButton13 != null)
            {
                // The add-user button is shown only when the active container allows adding a
                // user, and it is enabled only while shown.
                adxRibbonButton13.Visible = GetShapeLibraryTaskPaneContainerCanAddUser();
                adxRibbonButton13.Enabled = adxRibbonButton13.Visible;
            }
            // The library group hides when none of its remaining buttons is visible.
            ribbonGroupLibrary.Visible = ((adxRibbonButton6.Visible || ((adxRibbonButton14 != null) && adxRibbonButton14.Visible) || adxRibbonButton4.Visible || ((adxRibbonButton13 != null) && adxRibbonButton13.Visible)));
            // Upgrade is offered only to a non-activated user whose license details allow an
            // upgrade; for example, not activated with CanUpgrade true shows Upgrade and hides
            // Buy.
            adxRibbonButton16.Enabled = !_licenseManager.IsActivated && (_licenseManager.LicenseDetails != null) && (_licenseManager.LicenseDetails.CanUpgrade);
            adxRibbonButton16.Visible = adxRibbonButton16.Enabled;
            // Buy is the alternative: for example, not activated with no license details shows
            // Buy, and Upgrade stays hidden.
            adxRibbonButton5.Enabled = !_licenseManager.IsActivated && !adxRibbonButton16.Enabled;
            adxRibbonButton5.Visible = adxRibbonButton5.Enabled;
            adxRibbonButton15.Enabled = !_licenseManager.IsActivated;
            // Once activated, the whole license group is hidden.
            ribbonGroupLicense.Visible = !_licenseManager.IsActivated;
            if (adxRibbonButton1 != null)
            {
                // The account button shows when credentials are present or at least one online
                // library exists.
                adxRibbonButton1.Visible = !_accountManager.Credentials.IsEmpty || (_onlineShapeLibraries != null && (_onlineShapeLibraries.Count() > 0));
            }
            adxRibbonSeparator1.Visible = adxRibbonButton1 != null && adxRibbonButton1.Visible;
            // The context menu add item follows the ribbon add-shape button's visibility.
            adxRibbonButton21.Visible = adxRibbonButton6.Visible;
        }

        /// <summary>
        /// Shared image handler for ribbon controls: when Office asks for an image, it supplies an
        /// icon from getIcon sized for the DPI of the window in the event context. Other property
        /// requests keep their default values.
        /// </summary>
        private void RibbonControl_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e, System.Func<float, global::System.Drawing.Image> getIcon)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.Image)
            {
                float dpiScaleFactor = 1f;
                if (e.Context is DocumentWindow presentationWindow)
                {
                    try
                    {
                        SizeF dpi = Utils.GetWindowDpi(new IntPtr(presentationWindow.HWND));
                        if (!dpi.IsEmpty)
                        {
                            // Scale relative to 96 DPI; for example 144 DPI gives 1.5, and an
                            // empty DPI keeps 1.
                            dpiScaleFactor = dpi.Width / 96f;
                        }
                    }
                    finally
                    {
                        // The context window is released after its DPI is read, whether or not the
                        // read succeeds.
                        ComObjects.Release(presentationWindow);
                    }
                }
                Image? icon = getIcon(dpiScaleFactor);
                // A null icon leaves e.Value untouched, so the designer image is used.
                if (icon != null)
                {
                    e.Value = icon;
                }
            }
        }

        #endregion // Utilities

        #region Event Handlers

        /// <summary>
        /// Runs during COM registration: it starts a fresh log file, loads settings, hooks the
        /// global exception logging and stores the current UTC time as the installation date.
        /// </summary>
        private void AddinModule_OnRegister(object? sender, EventArgs e)
        {
            // true truncates the log, so each registration starts a new file, unlike
            // AddinInitialize, which appends.
            CreateFileLogger(true);
            _settingsManager = new SettingsManager();
            Logger.LogLevel = _settingsManager.LogLevel;
            Logger.Info(StringResolver.ResolveString(681391276), Consts.AppName, Consts.AppVersion, Environment.OSVersion, Environment.Version);

            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // Written on every registration, so registering again resets the stored date.
            _settingsManager.InstallationDate = DateTime.UtcNow;
        }

        /// <summary>
        /// Load-time setup. The order matters: logging and settings come first, then data
        /// migration, network settings, the account and license managers, ribbon pruning and
        /// captions, and finally the DPI and theme watcher.
        /// </summary>
        private void AddinModule_AddinInitialize(object? sender, EventArgs e)
        {
            // Appends to the log file, keeping earlier sessions.
            CreateFileLogger(false);
            _settingsManager = new SettingsManager();
            Logger.LogLevel = _settingsManager.LogLevel;
            Logger.Info(StringResolver.ResolveString(681391231), Consts.AppName, Consts.AppVersion, HostName, PptUtils.GetPowerPointFileVersion(), HostBitness, Environment.OSVersion, Environment.Version, Utils.IsActiveDirectoryUser());

            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // Watches assembly loads for a name prefix and detects the theme again when a matching
            // assembly loads.
            AppDomain.CurrentDomain.AssemblyLoad += (object? o, AssemblyLoadEventArgs ie) =>
            {
                if (ie.LoadedAssembly != null)
                {
                    Logger.Verbose(StringResolver.ResolveString(681391319), ie.LoadedAssembly.FullName);
                    if (ie.LoadedAssembly.FullName.StartsWith(StringResolver.ResolveString(681391301)))
                    {
                        DetectTheme();
                    }
                }
            };

            // Writes the installed programs to the log.
            ProgramRegistry.LogInstalledPrograms();

            // Measure how long a migration takes
            Stopwatch migrationStopWatch = Stopwatch.StartNew();
            // The progress callback starts pumping messages only after the migration has run for
            // 2000 ms, so short migrations do not pump at all.
            AppDataMigration.MigrateAppData(doneFraction =>
            {
                if (migrationStopWatch.ElapsedMilliseconds > 2000)
                {
                    Application.DoEvents();
                }
            });
            migrationStopWatch.Stop();

            // Server certificates are accepted only when there are no SSL policy errors.
            ServicePointManager.ServerCertificateValidationCallback = (o, cert, chain, errors) => errors == SslPolicyErrors.None;
            // Clears SSL3 from the enabled protocols and adds TLS 1.2 without dropping the others
            // already enabled.
            ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Ssl3;
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

            _accountManager = new AccountManager(_settingsManager.ClientId);
            // Credential changes go through SendMessage, so the ribbon refresh runs from
            // OnSendMessage instead of inside the Changed event.
            _accountManager.Credentials.Changed += Credentials_Changed;
            _licenseManager = new AppLicenseManager();
            // Activation changes are pushed to every open container and then to the ribbon.
            _licenseManager.IsActivatedChanged += (s, e) =>
            {
                foreach (ShapeLibraryTaskPaneContainer stpContainer in FindShapeLibraryTaskPaneContainers())
                {
                    stpContainer.IsActivated = _licenseManager.IsActivated;
                }
                UpdateRibbonControlsState();
            };
            Logger.Info(StringResolver.ResolveString(681391147), _licenseManager.IsActivated);

            // Host major version 15 gets an upper-case tab caption.
            if (HostMajorVersion == 15)
            {
                // Still uppercase in Office 2013
                adxRibbonTab1.Caption = adxRibbonTab1.Caption.ToUpperInvariant();
            }

            // Pruning comes first, because the state update and the captions both check for
            // buttons that pruning set to null.
            RemoveDisabledRibbonControls();
            UpdateRibbonControlsState();
            UpdateResourcesLanguage();

            // DPI changes go to the matching container and theme changes go to DetectTheme; both
            // handlers are detached again in AddinFinalize.
            _dpiAndThemeWatcher = new WindowUpdateNotifier();
            _dpiAndThemeWatcher.DpiChanged += DpiAndThemeWatcher_DpiChanged;
            _dpiAndThemeWatcher.ThemeChanged += DpiAndThemeWatcher_ThemeChanged;
        }

        private void AddinModule_AddinStartupComplete(object? sender, EventArgs e)
        {
            Logger.Info(StringResolver.ResolveString(681391106));
        }

        private void Application_ThreadException(object? sender, ThreadExceptionEventArgs e)
        {
            Logger.Error(StringResolver.ResolveString(681391610), e.Exception);
        }

        private void CurrentDomain_UnhandledException(object? sender, UnhandledExceptionEventArgs e)
        {
            Logger.Error(StringResolver.ResolveString(681391556), e.ExceptionObject as Exception);
        }

        /// <summary>
        /// Message 1025 is handled in AddinModule_OnSendMessage; both sides have to use the same
        /// number.
        /// </summary>
        private void Credentials_Changed(object? sender, EventArgs e)
        {
            SendMessage(1025);
        }

        /// <summary>
        /// Other message numbers are ignored here.
        /// </summary>
        private void AddinModule_OnSendMessage(object sender, ADXSendMessageEventArgs e)
        {
            if (e.Message == 1025)
            {
                UpdateRibbonControlsState();
            }
        }

        /// <summary>
        /// Logs the error and leaves Handled false, so this handler does not mark it as handled.
        /// </summary>
        private void AddinModule_OnError(ADXErrorEventArgs e)
        {
            Logger.Error(StringResolver.ResolveString(681389020), e.ADXError);
            e.Handled = false;
        }

        private void AddinModule_AddinBeginShutdown(object? sender, EventArgs e)
        {
            Logger.Info(StringResolver.ResolveString(681388394));
        }

        /// <summary>
        /// Detaches and disposes the DPI and theme watcher so no notifications arrive after unload.
        /// </summary>
        private void AddinModule_AddinFinalize(object? sender, EventArgs e)
        {
            Logger.Info(StringResolver.ResolveString(681388358));

            if (_dpiAndThemeWatcher != null)
            {
                _dpiAndThemeWatcher.DpiChanged -= DpiAndThemeWatcher_DpiChanged;
                _dpiAndThemeWatcher.ThemeChanged -= DpiAndThemeWatcher_ThemeChanged;
                _dpiAndThemeWatcher.Dispose();
                _dpiAndThemeWatcher = null;
            }
        }

        /// <summary>
        /// Runs before a pane is created for a window. On the first call it registers the runtime
        /// version for the pane control's CLSID, then cancels creation when there is no window on
        /// host version 14 or later, and logs the result with the window handle.
        /// </summary>
        private void AddinModule_OnTaskPaneBeforeCreate(object sender, ADXTaskPaneCreateEventArgs e)
        {
            try
            {
                // Done once per load, before the first pane control is created.
                if (!_taskPanesWereRegistered)
                {
                    if (sender is ADXTaskPane taskPane && taskPane.ControlProgID != null)
                    {
                        Type? controlType = Type.GetTypeFromProgID(taskPane.ControlProgID);
                        if (controlType != null)
                        {
                            // Uses the default registry view, not the two explicit views that
                            // AddinRegister writes.
                            RegisterControlTreatAsForClsid(GetType().Assembly, controlType.GUID, RegistryViewEx.Default);
                        }
                        // The flag is set even when no type is found for the ProgID, so the lookup
                        // is not repeated.
                        _taskPanesWereRegistered = true;
                    }
                }

                // Only hosts of version 14 or later cancel panes without a window.
                if (e.Window == null && HostMajorVersion >= 14)
                {
                    e.Cancel = true;
                }

                // Stays -1 in the log when there is no document window or its handle cannot be
                // read.
                int presentationWindowHandle = -1;
                if (e.Window is DocumentWindow presentationWindow)
                {
                    try
                    {
                        presentationWindowHandle = presentationWindow.HWND;
                    }
                    catch
                    {
                    }
                }

                if (e.Cancel)
                {
                    Logger.Info(StringResolver.ResolveString(681391535), presentationWindowHandle);
                }
                else
                {
                    Logger.Info(StringResolver.ResolveString(681391447), presentationWindowHandle);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.ResolveString(681391385), ex);
            }
        }

        private void AddinModule_OnTaskPaneAfterCreate(object sender, ADXTaskPane.ADXCustomTaskPaneInstance instance, object control)
        {
            Logger.Info(StringResolver.ResolveString(681391833));
            // Before the shared collections exist, no container can report its state, so the
            // refresh is skipped.
            if (_shapeLibraries != null)
            {
                UpdateRibbonControlsState();
            }
        }

        /// <summary>
        /// Runs before a pane appears: it cancels showing when the saved setting is hidden,
        /// restores the saved dock position and size, and wires the container when the collections
        /// already exist.
        /// </summary>
        private void AddinModule_OnTaskPaneBeforeShow(object sender, ADXTaskPaneShowEventArgs e)
        {
            try
            {
                // The saved visibility decides, so a pane the user hid stays hidden in new
                // windows.
                e.Cancel = !_settingsManager.TaskPaneSettings.Visible;
                if (e.Instance is ADXTaskPane.ADXCustomTaskPaneInstance taskPaneInstance)
                {
                    // State is restored even when showing is cancelled, so dock position and size
                    // are ready if the pane is shown later.
                    RestoreTaskPaneState(taskPaneInstance);
                    // This path only wires containers once the collections exist; the first wiring
                    // comes from OnTaskPaneVisibleChanged, which calls HandleMessageFilter without
                    // this check.
                    if (_shapeLibraries != null)
                    {
                        if (taskPaneInstance.Control is ShapeLibraryTaskPaneContainer stpContainer && stpContainer.LocalShapeLibraries == null)
                        {
                            if (taskPaneInstance.Window is DocumentWindow presentationWindow)
                            {
                                try
                                {
                                    HandleMessageFilter(stpContainer, presentationWindow);
                                }
                                finally
                                {
                                    ComObjects.Release(presentationWindow);
                                }
                            }
                        }
                    }
                }

                if (e.Cancel)
                {
                    Logger.Verbose(StringResolver.ResolveString(681391776));
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.ResolveString(681391754), ex);
            }
        }

        private void AddinModule_OnTaskPaneAfterShow(object sender, ADXTaskPane.ADXCustomTaskPaneInstance instance)
        {
            try
            {
                if (instance != null)
                {
                    // The ribbon is refreshed first so its buttons match the pane that just
                    // appeared.
                    UpdateRibbonControlsState();
                    if (instance.Control is ShapeLibraryTaskPaneContainer stpContainer)
                    {
                        if (instance.Window is DocumentWindow presentationWindow)
                        {
                            try
                            {
                                // The value is cached process-wide, so this returns the first
                                // measurement after the first call.
                                stpContainer.IsOffice2021VisualRefresh = GetIsOffice2021VisualRefresh(presentationWindow, _themeManager.Theme);
                            }
                            finally
                            {
                                ComObjects.Release(presentationWindow);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.ResolveString(681391684), ex);
            }
        }

        private void AddinModule_OnTaskPaneBeforeDestroy(object sender, ADXTaskPane.ADXCustomTaskPaneInstance instance)
        {
            Logger.Info(StringResolver.ResolveString(681391617));
        }

        private void adxPowerPointAppEvents1_WindowSelectionChange(object sender, object hostObj)
        {
        }

        /// <summary>
        /// Records the handle of each activated document window once, so OnTaskPaneVisibleChanged
        /// can recognise panes of active windows.
        /// </summary>
        private void adxPowerPointAppEvents1_WindowActivate(object sender, object hostObj, object window)
        {
            if (window is DocumentWindow presentationWindow)
            {
                int presentationWindowHandle = -1;
                try
                {
                    presentationWindowHandle = presentationWindow.HWND;
                }
                catch (Exception ex)
                {
                    Logger.Error(StringResolver.ResolveString(681388066), ex);
                }
                // A handle that could not be read stays -1 and is not recorded.
                if (presentationWindowHandle != -1 && !_seenPowerPointInstances.Contains(presentationWindowHandle))
                {
                    _seenPowerPointInstances.Add(presentationWindowHandle);
                }
            }
        }

        /// <summary>
        /// Removes the window's handle, so a pane hidden after its window was deactivated does not
        /// count as a user action.
        /// </summary>
        private void adxPowerPointAppEvents1_WindowDeactivate(object sender, object hostObj, object window)
        {
            if (window is DocumentWindow presentationWindow)
            {
                int presentationWindowHandle = -1;
                try
                {
                    presentationWindowHandle = presentationWindow.HWND;
                }
                catch (Exception ex)
                {
                    Logger.Error(StringResolver.ResolveString(681388524), ex);
                }
                if (presentationWindowHandle != -1)
                {
                    _seenPowerPointInstances.Remove(presentationWindowHandle);
                }
            }
        }

        /// <summary>
        /// Hides the task pane when a slide show starts full screen; a windowed show leaves it
        /// visible.
        /// </summary>
        private void adxPowerPointAppEvents1_SlideShowBegin(object sender, object hostObj)
        {
            if (hostObj is SlideShowWindow slideShowWindow)
            {
                // Starts as true, so a show whose mode cannot be read leaves the pane visible.
                bool isWindowed = true;
                try
                {
                    isWindowed = slideShowWindow.IsFullScreen == MsoTriState.msoFalse;
                }
                catch (Exception ex)
                {
                    // A COMException whose message contains a resolved string is logged without
                    // the exception; other errors are logged with it.
                    if (ex is COMException && ex.Message.Contains(StringResolver.ResolveString(681388971)))
                    {
                        Logger.Verbose(StringResolver.ResolveString(681388912));
                    }
                    else
                    {
                        Logger.Verbose(StringResolver.ResolveString(681388912), ex);
                    }
                }
                if (!isWindowed)
                {
                    adxTaskPane1.Visible = false;
                }
            }
        }

        /// <summary>
        /// Restores the saved visibility after any slide show ends, including one that never hid
        /// the pane.
        /// </summary>
        private void adxPowerPointAppEvents1_SlideShowEnd(object sender, object hostObj)
        {
            adxTaskPane1.Visible = _settingsManager.TaskPaneSettings.Visible;
        }

        /// <summary>
        /// Saves the new dock position and tells the container whether it now floats.
        /// </summary>
        private void TaskPaneControl_FloatingChanged(object? sender, object taskPane)
        {
            try
            {
                if (taskPane is CustomTaskPane customTaskPane)// Sender is PowerPointApp.CustomTaskPanes
                {
                    // Casts the Office dock position into the settings enum; RestoreTaskPaneState
                    // converts it back the same way.
                    _settingsManager.TaskPaneSettings.DockPosition = (TaskPaneDockPosition)customTaskPane.DockPosition;
                    if (customTaskPane.ContentControl is ShapeLibraryTaskPaneContainer stpContainer)
                    {
                        stpContainer.IsFloating = _settingsManager.TaskPaneSettings.DockPosition == TaskPaneDockPosition.Floating;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.ResolveString(681392087), ex);
            }
        }

        /// <summary>
        /// Handles a pane being shown or hidden: a shown pane is wired, then the change is copied
        /// to every window's pane and saved when it comes from an active window or when no windows
        /// are left.
        /// </summary>
        private void OnTaskPaneVisibleChanged(object? sender, object taskPane)
        {
            try
            {
                // Stops early while the host is shutting down, so closing PowerPoint does not
                // change the saved visibility.
                if (PowerPointApp == null)
                {
                    // Null when the application is shutting down
                    Logger.Verbose(StringResolver.ResolveString(681392020));
                    return;
                }

                if (taskPane is not CustomTaskPane customTaskPane) // Sender is PowerPointApp.CustomTaskPanes
                {
                    Logger.Warn(StringResolver.ResolveString(681391947));
                    return;
                }

                Logger.Verbose(StringResolver.ResolveString(681391890), customTaskPane.Visible);

                // A pane that becomes visible is wired here, creating the shared collections on
                // first use.
                if (customTaskPane.Visible && customTaskPane.ContentControl is ShapeLibraryTaskPaneContainer stpContainer)
                {
                    if (customTaskPane.Window is DocumentWindow presentationWindow)
                    {
                        try
                        {
                            HandleMessageFilter(stpContainer, presentationWindow);
                        }
                        finally
                        {
                            ComObjects.Release(presentationWindow);
                        }
                    }
                }

                // Only read when the pane was hidden; it stays -1 for a visible pane or an
                // unreadable handle.
                int presentationWindowHandle = -1;
                if (!customTaskPane.Visible)
                {
                    if (customTaskPane.Window is DocumentWindow presentationWindow)
                    {
                        try
                        {
                            try
                            {
                                presentationWindowHandle = presentationWindow.HWND;
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(StringResolver.ResolveString(681388277), ex);
                            }
                        }
                        finally
                        {
                            ComObjects.Release(presentationWindow);
                        }
                    }
                }

                // A hide is applied everywhere only when it comes from an active window or when no
                // windows remain; other hides, such as from deactivated windows, are logged and
                // ignored.
                if (customTaskPane.Visible || _seenPowerPointInstances.Contains(presentationWindowHandle) || PptUtils.GetWindowCount() == 0)
                {
                    // Keeps the toggle button pressed state in step with the pane.
                    adxRibbonButton3.Pressed = customTaskPane.Visible;

                    // Synchronize the visibility of the task pane with all other instances
                    foreach (ADXTaskPane.ADXCustomTaskPaneInstance taskPaneInstance in FindTaskPaneInstances())
                    {
                        taskPaneInstance.Visible = customTaskPane.Visible;
                    }

                    // Closing the last window (window count 0) hides the other panes but does not
                    // save hidden, so panes show again next time.
                    if (customTaskPane.Visible || _seenPowerPointInstances.Contains(presentationWindowHandle))
                    {
                        _settingsManager.TaskPaneSettings.Visible = customTaskPane.Visible;
                    }
                }
                else
                {
                    Logger.Verbose(StringResolver.ResolveString(681388195));
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.ResolveString(681388134), ex);
            }
        }

        /// <summary>
        /// Saves the pane size after the container's scale factor is removed; for example a width
        /// of 480 at a factor of 1.5 is saved as 320.
        /// </summary>
        private void TaskPaneControl_SizeChanged(object? sender, EventArgs e)
        {
            // save the current size of the task pane control
            ADXTaskPane.ADXCustomTaskPaneInstance? taskPaneInstance = GetTaskPaneInstance();
            // Uses the pane of the active window rather than the sender, so it saves that pane's
            // size.
            if (taskPaneInstance != null)
            {
                SizeF scaleFactor = GetCurrentScaleFactor(taskPaneInstance.Control as ShapeLibraryTaskPaneContainer);
                _settingsManager.TaskPaneSettings.Width = Convert.ToInt32(taskPaneInstance.Width / scaleFactor.Width);
                _settingsManager.TaskPaneSettings.Height = Convert.ToInt32(taskPaneInstance.Height / scaleFactor.Height);
            }
        }

        private void TaskPaneControl_PropertiesChanged(object? sender, EventArgs e)
        {
            UpdateRibbonControlsState();
        }

        private void TaskPaneControl_ShowFullVersionRequiredMessage(object? sender, EventArgs e)
        {
            ShowFullVersionRequiredMessageBox();
        }

        private void TaskPaneControl_EditAccountClick(object? sender, EventArgs e)
        {
            ShowMyAccountForm();
        }

        private void TaskPaneControl_DownloadPanelsExpandedChanged(object? sender, EventArgs e)
        {
            // The sender has to be a ShapeLibraryTaskPaneContainer, since the cast throws for any
            // other sender.
            _settingsManager.TaskPaneSettings.DownloadPanelExpanded = ((ShapeLibraryTaskPaneContainer)sender!).DownloadPanelsExpanded;
        }

        /// <summary>
        /// Passes a DPI change to the container of the window that changed, with the DPI read from
        /// the container's own handle.
        /// </summary>
        private void DpiAndThemeWatcher_DpiChanged(object? sender, Utilities.DpiChangedEventArgs e)
        {
            ShapeLibraryTaskPaneContainer? stpContainer = FindShapeLibraryTaskPaneContainer(e.WindowHandle);
            if (stpContainer != null)
            {
                SizeF newDpi = Utils.GetWindowDpi(stpContainer.Handle);
                stpContainer.SetDpi(newDpi.Width, newDpi.Height);
            }
        }

        private void DpiAndThemeWatcher_ThemeChanged(object? sender, EventArgs e)
        {
            DetectTheme();
        }

        /// <summary>
        /// Logs the new color scheme and maps it again through DetectTheme.
        /// </summary>
        private void AddinModule_OfficeColorSchemeChanged(object? sender, OfficeColorScheme officeColorScheme)
        {
            Logger.Info(StringResolver.ResolveString(681388444), officeColorScheme);
            DetectTheme();
        }

        /// <summary>
        /// The toggle's pressed state becomes the pane's visibility.
        /// </summary>
        private void adxRibbonButton3_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            adxTaskPane1.Visible = pressed;
        }

        /// <summary>
        /// Shows the active window's pane and starts adding an online library in it; without a
        /// container it only logs a warning.
        /// </summary>
        private void adxRibbonButton12_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            ADXTaskPane.ADXCustomTaskPaneInstance? taskPaneInstance = GetTaskPaneInstance();
            ShapeLibraryTaskPaneContainer? stpContainer = null;
            if (taskPaneInstance != null)
            {
                stpContainer = taskPaneInstance.Control as ShapeLibraryTaskPaneContainer;
            }

            if (stpContainer != null)
            {
                // Made visible first, so the action runs in a shown pane.
                taskPaneInstance!.Visible = true;
                stpContainer.AddOnlineShapeLibrary();
            }
            else
            {
                Logger.Warn(StringResolver.ResolveString(681388315));
            }
        }

        /// <summary>
        /// Shared by the ribbon add-shape button and the context menu item: it shows the active
        /// pane and calls AddShape.
        /// </summary>
        private void adxRibbonButtonAddShape_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            ADXTaskPane.ADXCustomTaskPaneInstance? taskPaneInstance = GetTaskPaneInstance();
            ShapeLibraryTaskPaneContainer? stpContainer = null;
            if (taskPaneInstance != null)
            {
                stpContainer = taskPaneInstance.Control as ShapeLibraryTaskPaneContainer;
            }

            if (stpContainer != null)
            {
                taskPaneInstance!.Visible = true;
                stpContainer.AddShape();
            }
            else
            {
                Logger.Warn(StringResolver.ResolveString(681388765));
            }
        }

        /// <summary>
        /// Shows the active pane and starts downloading shapes in it, or logs a warning when there
        /// is no container.
        /// </summary>
        private void adxRibbonButton14_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            ADXTaskPane.ADXCustomTaskPaneInstance? taskPaneInstance = GetTaskPaneInstance();
            ShapeLibraryTaskPaneContainer? stpContainer = null;
            if (taskPaneInstance != null)
            {
                stpContainer = taskPaneInstance.Control as ShapeLibraryTaskPaneContainer;
            }

            if (stpContainer != null)
            {
                taskPaneInstance!.Visible = true;
                stpContainer.DownloadShapes();
            }
            else
            {
                Logger.Warn(StringResolver.ResolveString(681388703));
            }
        }

        /// <summary>
        /// Shows the active pane and starts a shape import in it, or logs a warning when there is
        /// no container.
        /// </summary>
        private void adxRibbonButton4_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            ADXTaskPane.ADXCustomTaskPaneInstance? taskPaneInstance = GetTaskPaneInstance();
            ShapeLibraryTaskPaneContainer? stpContainer = null;
            if (taskPaneInstance != null)
            {
                stpContainer = taskPaneInstance.Control as ShapeLibraryTaskPaneContainer;
            }

            if (stpContainer != null)
            {
                taskPaneInstance!.Visible = true;
                stpContainer.ImportShapes();
            }
            else
            {
                Logger.Warn(StringResolver.ResolveString(681388637));
            }
        }

        /// <summary>
        /// Unlike the other actions, this one calls AddUser without making the pane visible first.
        /// </summary>
        private void adxRibbonButton13_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            ShapeLibraryTaskPaneContainer? stpContainer = GetShapeLibraryTaskPaneContainer();
            if (stpContainer != null)
            {
                stpContainer.AddUser();
            }
            else
            {
                Logger.Warn(StringResolver.ResolveString(681388547));
            }
        }

        private void adxRibbonButton7_OnClick(object sender, IRibbonControl control, bool pressed)
        {
        }

        private void adxRibbonButton8_OnClick(object sender, IRibbonControl control, bool pressed)
        {
        }

        private void adxRibbonButton9_OnClick(object sender, IRibbonControl control, bool pressed)
        {
        }

        /// <summary>
        /// Passes the buy address from Consts to Utils.Execute.
        /// </summary>
        private void buttonBuy_OnClick(object sender, IRibbonControl control, bool pressed)
        {
#pragma warning disable S1075 // URIs should not be hardcoded
            Utils.Execute(Consts.BuyLicenseUrl);
#pragma warning restore S1075 // URIs should not be hardcoded
        }

        /// <summary>
        /// Opens the upgrade shop with the current license name and code, or with empty strings
        /// when no license details exist.
        /// </summary>
        private void buttonUpgrade_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            string licenseName = string.Empty;
            string licenseCode = string.Empty;
            if (_licenseManager.LicenseDetails is IAppLicenseDetails details)
            {
                licenseName = details.LicenseName;
                licenseCode = details.LicenseCode;
            }
            OpenLicenseShop(licenseName, licenseCode);
        }

        private void adxRibbonButton15_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            ShowLicenseForm();
        }

        /// <summary>
        /// Opens the same account dialog that the container's edit-account event opens.
        /// </summary>
        private void adxRibbonButton1_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            ShowMyAccountForm();
        }

        /// <summary>
        /// Passes the update-check address from Consts to Utils.Execute.
        /// </summary>
        private void buttonCheckForUpdates_OnClick(object sender, IRibbonControl control, bool pressed)
        {
#pragma warning disable S1075 // URIs should not be hardcoded
            Utils.Execute(Consts.CheckForUpdatesUrl);
#pragma warning restore S1075 // URIs should not be hardcoded
        }

        /// <summary>
        /// Shows the about dialog with the license manager, and offers license entry from it.
        /// </summary>
        private void adxRibbonButton18_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            using AboutForm form = new(_licenseManager);
            form.EnterLicenseCodeClick += (s, e) =>
            {
                ShowLicenseForm();
            };
            form.ShowDialog();
        }

        /// <summary>
        /// Runs a 60-second stress test on the current slide's shapes with the first local library
        /// and the active container, then releases the shapes.
        /// </summary>
        private void adxRibbonButtonStressTest_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Microsoft.Office.Interop.PowerPoint.Shapes? shapes = PptUtils.GetCurrentSlideShapes();
            if (shapes != null)
            {
                try
                {
                    StressTest test = new StressTest(shapes, _shapeLibraries.FirstOrDefault(), GetShapeLibraryTaskPaneContainer(), TimeSpan.FromSeconds(60d));
                    test.Run();
                }
                finally
                {
                    // The shapes collection is released even if the test throws.
                    ComObjects.Release(shapes);
                }
            }
        }

        /// <summary>
        /// Each of these handlers only picks the icon getter; RibbonControl_PropertyChanging does
        /// the DPI scaling.
        /// </summary>
        private void adxRibbonGroup3_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconShowShapesLarge);
        }

        private void adxRibbonButton3_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconShowShapesLarge);
        }

        private void adxRibbonButton12_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconAddShapeLibraryLarge);
        }

        private void ribbonGroupLibrary_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconAddLarge);
        }

        private void adxRibbonButton6_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconAddLarge);
        }

        private void adxRibbonButton14_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconDownloadLarge);
        }

        private void adxRibbonButton4_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconImportShapesLarge);
        }

        private void adxRibbonButton13_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconAddUserLarge);
        }

        private void ribbonGroupManage_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconCodeEditorLarge);
        }

        private void adxRibbonButton7_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconCodeEditorLarge);
        }

        private void adxRibbonButton8_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconConfigSmartResizeLarge);
        }

        private void adxRibbonButton9_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconShowShapeSizeLarge);
        }

        private void ribbonGroupLicense_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconBuyLarge);
        }

        /// <summary>
        /// Also attached to the upgrade button, so it supplies the buy icon for both.
        /// </summary>
        private void adxRibbonButton5_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconBuyLarge);
        }

        private void adxRibbonButton15_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconEnterCodeLarge);
        }

        private void adxRibbonGroup4_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconAccountLarge);
        }

        private void adxRibbonButton1_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconAccountLarge);
        }

        private void adxRibbonButton17_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconCheckForUpdatesLarge);
        }

        private void adxRibbonButton18_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconAboutLarge);
        }

        private void ribbonGroupTest_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconStressTestLarge);
        }

        private void adxRibbonButtonStressTest_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconStressTestLarge);
        }

        /// <summary>
        /// The context menu item gets the small add icon, unlike the large icons on the ribbon.
        /// </summary>
        private void adxRibbonButton21_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            RibbonControl_PropertyChanging(sender, e, UiResources.GetIconAddSmall);
        }

        #endregion // Event Handlers
    }
}
