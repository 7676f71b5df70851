/*
 * Runs the PowerPoint add-in: builds its logging, settings, account, license and shape-library
 * objects, keeps the ribbon buttons in step with the task pane shown in the active window, and
 * opens the license, account, trial and about dialogs. Start-up runs through
 * AddinModule_AddinInitialize, which must run before any task pane is wired, because
 * InitializeTaskPaneContainer reads the account and license managers it creates. The shape-library
 * collections are made once, on the first visible task pane, and then shared by every pane. Task
 * pane events feed back into UpdateRibbonButtons and into the saved TaskPaneSettings, so position,
 * size and visibility survive between sessions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Win32;
using Office = Microsoft.Office.Core;
using Lantevex.ShapeChef.AddIn.TaskPane;
using Lantevex.ShapeChef.Common;
using Lantevex.ShapeChef.Common.Localization;
using Lantevex.ShapeChef.Common.Model.Licensing;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary.Local;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary.Online;
using Lantevex.ShapeChef.Common.Utilities;
using Lantevex.ShapeChef.Common.Utilities.Logging;
using Lantevex.ShapeChef.Core.Account;
using Lantevex.ShapeChef.Core.Licensing;
using Lantevex.ShapeChef.Core.ShapeLibrary;
using Lantevex.ShapeChef.UI.About;
using Lantevex.ShapeChef.UI.Account;
using Lantevex.ShapeChef.UI.Licensing;
using Lantevex.ShapeChef.UI.Themes;
using Lantevex.ShapeChef.UI.Resources;
using Logger = Lantevex.ShapeChef.Common.Utilities.Logging.Logger;
using Utils = Lantevex.ShapeChef.Common.Utilities.Utils;
using Lantevex.ShapeChef.Core.Settings;
using Lantevex.ShapeChef.Common.Utilities.Registry;
using Strings = Lantevex.ShapeChef.Common.Localization.Strings;

namespace Lantevex.ShapeChef.AddIn
{
    [Guid("12BC5BC9-1E10-48A4-B72A-B29FE626B35E"), ProgId("AddIn.ShapeChef")]
    public partial class AddinModule : ADXAddinModule
    {
        /// <summary>
        /// Starts false and becomes true once the task pane control's code base has been
        /// registered, so that registration runs at most once per session.
        /// </summary>
        private bool m_firstTaskPaneBeforeCreate = false;
        /// <summary>
        /// Set by the PowerPoint window activate and deactivate events; while false, visibility
        /// changes of a pane are logged but not mirrored to the ribbon toggle or the saved
        /// settings.
        /// </summary>
        private bool m_isWindowActive = true;
        /// <summary>
        /// Created on demand by InitializeTheme, which can run from the assembly-load hook before
        /// AddinInitialize, and disposed in Dispose.
        /// </summary>
        private ThemeManager m_themeManager = null;
        private SettingsManager m_settingsManager = null;
        private IAccountManager m_accountManager = null;
        private IAppLicenseManager m_licenseManager = null;
        /// <summary>
        /// The three shape-library collections are shared by all task panes and stay null until
        /// InitializeMembers first runs; a non-null m_localShapeLibraries is what other handlers
        /// test to know that the panes may be wired.
        /// </summary>
        private ILocalShapeLibraryCollection m_localShapeLibraries;
        private IOnlineShapeLibraryCollection m_onlineShapeLibraries;
        /// <summary>
        /// Holds the downloadable libraries; its Loaded handler adds one default entry whenever it
        /// loads empty.
        /// </summary>
        private IOnlineShapeLibraryCollection m_downloadShapeLibraries;
        /// <summary>
        /// Built on the first expired-trial message and reused for every later one, so its click
        /// handler is attached only once.
        /// </summary>
        private TrialExpiredForm m_trialExpiredForm = null;

        #region Construction

        /// <summary>
        /// The assembly-load hook is attached before InitializeComponent, so assemblies loaded
        /// while the designer components are built are already logged.
        /// </summary>
        public AddinModule()
        {
            // Logs each assembly loaded into the add-in's domain and re-applies the theme once the
            // common library is loaded.
            AppDomain.CurrentDomain.AssemblyLoad +=
                delegate(object sender, AssemblyLoadEventArgs args)
                {
                    if (args.LoadedAssembly != null)
                    {
                        const string infoFormat = "Assembly '{0}' loaded.";
                        Logger.Verbose(infoFormat, args.LoadedAssembly.FullName);

                        // The prefix test matches any assembly whose full name starts with this
                        // text, so a later assembly with a longer name that shares the prefix
                        // would also trigger InitializeTheme.
                        if (args.LoadedAssembly.FullName.StartsWith("ShapeChef.Common"))
                        {
                            this.InitializeTheme();
                        }
                    }
                };

            // Enable visual styles for our controls
            Application.EnableVisualStyles();

            // Builds the ribbon, task pane and event wiring declared in the designer part of this
            // class.
            InitializeComponent();
        }

        /// <summary>
        /// Creates the component container on first request, so callers never receive null even
        /// before InitializeComponent has set it.
        /// </summary>
        public override System.ComponentModel.IContainer GetContainer()
        {
            if (components == null)
                components = new System.ComponentModel.Container();
            return components;
        }
        /// <summary>
        /// Runs during COM registration: after the standard Add-in Express registration it writes
        /// the runtime version into both the 64-bit and the 32-bit registry views.
        /// </summary>
        [System.Runtime.InteropServices.ComRegisterFunctionAttribute]
        public static void AddinRegister(System.Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXRegister(t);
            RegisterCodeBase(t.Assembly, t.GUID, RegistryViewEx.Registry64);
            RegisterCodeBase(t.Assembly, t.GUID, RegistryViewEx.Registry32);
        }

        /// <summary>
        /// Only the standard Add-in Express unregistration runs; the RuntimeVersion values written
        /// by RegisterCodeBase are not removed here.
        /// </summary>
        [System.Runtime.InteropServices.ComUnregisterFunctionAttribute]
        public static void AddinUnregister(System.Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXUnregister(t);
        }

        public override void UninstallControls()
        {
            base.UninstallControls();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Hides the base property so callers get the running module already typed as AddinModule,
        /// or null if the current instance is of another type.
        /// </summary>
        public static new AddinModule CurrentInstance
        {
            get { return ADXAddinModule.CurrentInstance as AddinModule; }
        }

        /// <summary>
        /// Null when the host is not a PowerPoint application object, which the visibility handler
        /// checks before doing any work.
        /// </summary>
        public Microsoft.Office.Interop.PowerPoint._Application PowerPointApp
        {
            get { return HostApplication as Microsoft.Office.Interop.PowerPoint._Application; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Looks up the task pane instance that belongs to the active document window; returns null
        /// if no window is active or no pane exists for it.
        /// </summary>
        private ADXTaskPane.ADXCustomTaskPaneInstance GetActiveCustomTaskPaneInstance()
        {
            var window = PowerPointHelper.GetActiveDocumentWindow();
            try
            {
                if (window != null)
                {
                    var taskPaneInstance = this.adxTaskPane1[window];
                    if (taskPaneInstance != null)
                    {
                        return taskPaneInstance;
                    }
                }
            }
            finally
            {
                if (window != null)
                {
                    // The COM reference to the window is released on every path, including when
                    // the lookup throws, so no reference to the PowerPoint window is left held.
                    Marshal.ReleaseComObject(window);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the pane's hosted control as a TaskPaneContainer, or null if there is no pane in
        /// the active window or its control is of another type.
        /// </summary>
        private TaskPaneContainer GetActiveTaskPaneContainer()
        {
            var taskPaneInstance = GetActiveCustomTaskPaneInstance();
            if (taskPaneInstance != null)
            {
                return taskPaneInstance.Control as TaskPaneContainer;
            }
            return null;
        }

        /// <summary>
        /// Visibility here means only that the active window has a task pane container, not that
        /// the pane is currently shown.
        /// </summary>
        private bool GetTaskPaneVisibility()
        {
            var taskPane = GetActiveTaskPaneContainer();
            return taskPane != null;
        }

        /// <summary>
        /// The three permission helpers below all return false when there is no container, so
        /// ribbon buttons that use them stay disabled without a pane.
        /// </summary>
        private bool GetTaskPanePermission()
        {
            var taskPane = GetActiveTaskPaneContainer();
            return taskPane != null && taskPane.CanAddShape;
        }

        private bool GetTaskPaneImportPermission()
        {
            var taskPane = GetActiveTaskPaneContainer();
            return taskPane != null && taskPane.CanImportShapes;
        }

        private bool GetTaskPaneAddUserPermission()
        {
            var taskPane = GetActiveTaskPaneContainer();
            return taskPane != null && taskPane.CanAddUser;
        }

        #endregion Methods

        /// <summary>
        /// Releases the theme manager, settings manager and cached trial form, and clears each
        /// field so a second Dispose call skips them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.m_themeManager != null)
                {
                    this.m_themeManager.Dispose();
                    this.m_themeManager = null;
                }

                if (this.m_settingsManager != null)
                {
                    this.m_settingsManager.Dispose();
                    this.m_settingsManager = null;
                }

                if (this.m_trialExpiredForm != null)
                {
                    this.m_trialExpiredForm.Dispose();
                    this.m_trialExpiredForm = null;
                }
            }
            base.Dispose(disposing);
        }

        #region Register / unregister code base

        /// <summary>
        /// Writes the running .NET runtime version as the RuntimeVersion value under the class's
        /// InprocServer32 key and under its subkey named after the four-part assembly version. It
        /// tries the machine-wide classes root first when the user is an administrator, and falls
        /// back to the current user's Software\Classes tree if that did not complete.
        /// </summary>
        private static void RegisterCodeBase(Assembly assembly, Guid guid, RegistryViewEx registryView)
        {
            // ToString(4) gives all four parts, major, minor, build and revision, which must match
            // the name of the version subkey under InprocServer32.
            var addinVersion = assembly.GetName().Version.ToString(4);
            var frameworkVersion = RuntimeEnvironment.GetSystemVersion().ToString();

            const string logFormat = "Registering '{0}' .NET {1} {2}...";

            Logger.Verbose(logFormat, guid.ToString("B"), frameworkVersion, registryView);

            // Becomes true only if the machine-wide write reached the version subkey; a missing
            // CLSID, InprocServer32 or version key leaves it false and so leads to the per-user
            // attempt.
            var isRegistered = false;

            // Writing under the classes root needs administrator rights, so non-administrators go
            // straight to the per-user branch.
            if (Utils.IsUserAdministrator())
            {
                Logger.Verbose("Executing elevated process");

                try
                {
                    using (var registryBaseKey = RegistryKeyExtensions.OpenBaseKey(RegistryHive.ClassesRoot, registryView))
                    {
                        // The "B" format wraps the GUID in braces, as the CLSID key names require.
                        var codeBaseSubKeyName = @"CLSID\" + guid.ToString("B");
                        using (var clsidKey = registryBaseKey.OpenSubKey(codeBaseSubKeyName, true))
                        {
                            if (clsidKey != null)
                            {
                                using (var inprocServer32Key = clsidKey.OpenSubKey("InprocServer32", true))
                                {
                                    if (inprocServer32Key != null)
                                    {
                                        inprocServer32Key.SetValue("RuntimeVersion", frameworkVersion);

                                        using (var addinVersionKey = inprocServer32Key.OpenSubKey(addinVersion, true))
                                        {
                                            if (addinVersionKey != null)
                                            {
                                                addinVersionKey.SetValue("RuntimeVersion", frameworkVersion);
                                                // If the version subkey is missing, InprocServer32
                                                // has already been updated but registration still
                                                // counts as incomplete, so the per-user keys are
                                                // written as well.
                                                isRegistered = true;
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
                    Logger.Error("Elevated registry operation error", ex);
                }
            }
            else
            {
                Logger.Verbose("No admin rights");
            }

            // Failures in the per-user branch are logged and swallowed, so registration never
            // throws from here; if the keys don't exist, nothing is written.
            if (!isRegistered)
            {
                try
                {
                    using (var registryBaseKey = RegistryKeyExtensions.OpenBaseKey(RegistryHive.CurrentUser, registryView))
                    {
                        // Same key layout as the machine branch, but rooted in the current user's
                        // hive; here success is not tracked because no further fallback exists.
                        var codeBaseSubKeyName = @"Software\Classes\CLSID\" + guid.ToString("B");
                        using (var clsidKey = registryBaseKey.OpenSubKey(codeBaseSubKeyName, true))
                        {
                            if (clsidKey != null)
                            {
                                using (var inprocServer32Key = clsidKey.OpenSubKey("InprocServer32", true))
                                {
                                    if (inprocServer32Key != null)
                                    {
                                        inprocServer32Key.SetValue("RuntimeVersion", frameworkVersion);

                                        using (var addinVersionKey = inprocServer32Key.OpenSubKey(addinVersion, true))
                                        {
                                            if (addinVersionKey != null)
                                            {
                                                addinVersionKey.SetValue("RuntimeVersion", frameworkVersion);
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
                    Logger.Error("Caught exception while performing registry operation", ex);
                }
            }
        }

        #endregion Register / unregister code base

        #region UI

        /// <summary>
        /// Assigns localized super tips to the ribbon buttons; it runs at the end of
        /// AddinInitialize, after the buttons exist.
        /// </summary>
        private void SetToolTips()
        {
            this.adxButtonShowShapes.SuperTip = Strings.ShowShapesButtonTooltip;
            this.adxButtonAddShapeLibrary.SuperTip = Strings.AddShapeLibraryButtonTooltip;
            this.adxButtonAddShape.SuperTip = Strings.AddShapeButtonTooltip;
            this.adxButtonImportShapes.SuperTip = Strings.ImportShapesButtonTooltip;
            this.adxButtonAddUser.SuperTip = Strings.AddUserButtonTooltip;
            this.adxButtonBuyNow.SuperTip = Strings.BuyButtonTooltip;
            this.adxButtonEnterLicense.SuperTip = Strings.EnterLicenseButtonTooltip;
            this.adxButtonCheckForUpdates.SuperTip = Strings.CheckForUpdatesButtonTooltip;
            this.adxButtonAbout.SuperTip = Strings.AboutButtonTooltip;
            this.adxButton1.SuperTip = Strings.AddShapeLibraryButtonTooltip;
        }

        /// <summary>
        /// Wires one task pane container to the module: it subscribes to the pane's events, gives
        /// it the account manager and license data, makes sure the shared library collections
        /// exist, and hands them over. A null LocalShapeLibraries marks an unwired pane, so
        /// repeated calls do not subscribe the handlers twice; OnTaskPaneBeforeDestroy clears that
        /// property again.
        /// </summary>
        private void InitializeTaskPaneContainer(TaskPaneContainer taskPane)
        {
            // Requires AddinInitialize to have run, because m_licenseManager and m_accountManager
            // are dereferenced inside this block.
            if (taskPane.LocalShapeLibraries == null)
            {
                taskPane.SizeChanged += this.taskPane_SizeChanged;
                taskPane.CanAddShapeChanged += this.taskPane_CanAddShapeChanged;
                taskPane.CanImportShapesChanged += this.taskPane_CanImportShapeChanged;
                taskPane.CanAddUserChanged += this.taskPane_CanAddUserChanged;
                taskPane.ShowExpiredTrialMessage += this.taskPane_ShowExpiredTrialMessage;
                taskPane.EditAccountClick += this.taskPane_EditAccountClick;

                taskPane.AccountManager = this.m_accountManager;
                taskPane.LicenseState = this.m_licenseManager.LicenseState;
                taskPane.TrialDaysLeft = this.m_licenseManager.TrialDaysLeft;

                // Must precede the three assignments below, since it creates the collections on
                // first use; on later calls it only keeps the existing ones.
                this.InitializeMembers();

                taskPane.LocalShapeLibraries = this.m_localShapeLibraries;
                taskPane.OnlineShapeLibraries = this.m_onlineShapeLibraries;
                taskPane.DownloadShapeLibraries = this.m_downloadShapeLibraries;
            }
        }

        /// <summary>
        /// Applies the saved visibility, dock position and size from the settings manager to a
        /// newly shown pane instance.
        /// </summary>
        private void InitializeCustomTaskPane(ADXTaskPane.ADXCustomTaskPaneInstance cct)
        {
            Logger.Verbose("Initializing custom task pane");

            cct.Visible = this.m_settingsManager.TaskPaneSettings.Visible;
            cct.DockPosition = this.m_settingsManager.TaskPaneSettings.DockPosition;
            cct.Width = this.m_settingsManager.TaskPaneSettings.Width;
            cct.Height = this.m_settingsManager.TaskPaneSettings.Height;
        }

        #endregion UI

        #region Logging

        /// <summary>
        /// Sets the log level to Info and attaches a file listener writing trace.txt in the log
        /// directory; if the directory cannot be created, the error is logged and no file listener
        /// is added.
        /// </summary>
        private void InitializeLogging()
        {
            Logger.LogLevel = TraceLevel.Info;

            var logDirectory = Consts.LogFileDirectory;
            try
            {
                if (!Directory.Exists(logDirectory))
                {
                    Directory.CreateDirectory(logDirectory);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error while trying to create log file directory.", ex);
            }

            // Checked again because creation may have failed above; without the directory only the
            // logger's other listeners receive messages.
            if (Directory.Exists(logDirectory))
            {
                var logFileName = Path.Combine(logDirectory, "trace.txt");

                Logger.AddListener(new FileLogListener(logFileName, 4));
            }
        }

        #endregion Logging

        #region TaskPanes

        /// <summary>
        /// Walks every pane instance the task pane owns, across all windows, and keeps those whose
        /// control is a TaskPaneContainer; null instances and other control types are skipped.
        /// </summary>
        private IEnumerable<TaskPaneContainer> GetAllTaskPaneContainers()
        {
            List<TaskPaneContainer> result = new List<TaskPaneContainer>();
            for (int i = 0; i < this.adxTaskPane1.Collection.Count; i++)
            {
                ADXTaskPane.ADXCustomTaskPaneInstance taskPaneInstance = this.adxTaskPane1[i];
                if (taskPaneInstance != null)
                {
                    TaskPaneContainer taskPaneContainer = taskPaneInstance.Control as TaskPaneContainer;
                    if (taskPaneContainer != null)
                    {
                        result.Add(taskPaneContainer);
                    }
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Maps the Office colour scheme to a UI theme and applies it through a ThemeManager
        /// created on first use. The same scheme gives a different theme depending on the host
        /// version: ocsBlack yields OfficeDarkGray when HostMajorVersion is 15 or more, but
        /// Office2010Black on 14. Schemes not listed keep the OfficeLightGray default.
        /// </summary>
        private void InitializeTheme()
        {
            Logger.Verbose("Initialize theme");

            var uiTheme = UiTheme.OfficeLightGray;
            // Major version 15 and later count as the newer Office look; anything below uses the
            // Office 2010 or 2007 themes.
            bool isOffice2013 = (this.HostMajorVersion >= 15);

            switch (this.OfficeColorScheme)
            {
                case OfficeColorScheme.ocsWhite:
                    uiTheme = isOffice2013 ? UiTheme.OfficeWhite : UiTheme.Office2010Blue;
                    break;
                case OfficeColorScheme.ocsSilver:
                    uiTheme = isOffice2013 ? UiTheme.OfficeLightGray : UiTheme.Office2010Silver;
                    break;
                case OfficeColorScheme.ocsBlack:
                    uiTheme = isOffice2013 ? UiTheme.OfficeDarkGray : UiTheme.Office2010Black;
                    break;
                case OfficeColorScheme.ocsBlue:
                    uiTheme = UiTheme.Office2007Blue;
                    break;
                case OfficeColorScheme.ocsOlive:
                    uiTheme = UiTheme.Office2007Olive;
                    break;
                case OfficeColorScheme.ocsSilver2:
                    uiTheme = UiTheme.Office2007Silver;
                    break;
            }

            // This can run from the assembly-load hook before AddinInitialize, so the manager is
            // created here rather than at start-up.
            if (this.m_themeManager == null)
            {
                this.m_themeManager = new ThemeManager();
            }

            this.m_themeManager.SetTheme(uiTheme);
        }

        /// <summary>
        /// Builds the local, online and download library collections once, using the account
        /// credentials and the client ID from the settings, and starts loading them. The null test
        /// on m_localShapeLibraries makes later calls do nothing.
        /// </summary>
        private void InitializeMembers()
        {
            if (this.m_localShapeLibraries == null)
            {
                var shapeLibraryFactory =
                    new ShapeLibraryCollectionFactory(this.m_accountManager.Credentials, this.m_settingsManager.ClientId);

                this.m_localShapeLibraries = shapeLibraryFactory.CreateLocalShapeLibraryCollection(Consts.LocalShapeLibrariesDirectory, this.m_settingsManager.ClientId, false);
                this.m_onlineShapeLibraries = shapeLibraryFactory.CreateOnlineShapeLibraryCollection(Consts.OnlineShapeLibrariesDirectory);
                this.m_downloadShapeLibraries = shapeLibraryFactory.CreateDownloadShapeLibraryCollection(Consts.DownloadShapeLibrariesDirectory);
                // Whenever the download collection finishes loading with no entries, one default
                // library is added, so the pane always has at least one download source.
                this.m_downloadShapeLibraries.Loaded += (s, e) =>
                {
                    if (this.m_downloadShapeLibraries.Count() == 0)
                    {
                        this.m_downloadShapeLibraries.AddShapeLibrary(Strings.DownloadShapeLibraryName, @"http://www.shapes.example/ShapeChef2/download-shapes");
                    }
                };

                // Loading runs asynchronously; the completion callback adds a default local
                // library if none were found and only then starts loading the online libraries, so
                // the online load always follows the local one.
                this.m_localShapeLibraries.LoadAsync(null, delegate()
                {
                    if (this.m_localShapeLibraries.Count() == 0)
                    {
                        this.m_localShapeLibraries.AddShapeLibrary(Strings.MyShapeLibraryName);
                    }
                    this.m_onlineShapeLibraries.LoadAsync(null, null, null);
                }, null);
            }
        }

        /// <summary>
        /// Shows the license dialog modally; the form's validation event asks the license manager
        /// to activate the entered name and code and reports the outcome back to the form.
        /// </summary>
        private void ActivateFullVersion()
        {
            using (var licenseForm = new EnterLicenseForm())
            {
                licenseForm.LicenseDataValidating +=
                    (s, e) =>
                    {
                        // On a failed activation, IsExpired is copied from the license details
                        // when they are available, so the form can show an expired license
                        // differently from a wrong code.
                        e.IsValid = this.m_licenseManager.ActivateFullVersion(e.LicenseName, e.LicenseCode);
                        if (!e.IsValid)
                        {
                            var licenseDetails = this.m_licenseManager.LicenseDetails;
                            if (licenseDetails != null)
                            {
                                e.IsExpired = licenseDetails.IsExpired;
                            }
                        }
                    };

                licenseForm.ShowDialog();
            }
        }

        /// <summary>
        /// Shows the trial-expired dialog modally, reusing the cached form on every call after the
        /// first.
        /// </summary>
        private void ShowExpiredTrialMessage()
        {
            // The click handler is attached only here, when the form is first created, so reuse
            // never adds it twice.
            if (this.m_trialExpiredForm == null)
            {
                this.m_trialExpiredForm = new TrialExpiredForm();
                this.m_trialExpiredForm.EnterLicenseCodeClick += this.trialExpiredForm_EnterLicenseCodeClick;
            }

            this.m_trialExpiredForm.ShowDialog();
        }

        /// <summary>
        /// When the license state is Expired the account form is not opened; the trial-expired
        /// message is shown in its place.
        /// </summary>
        private void ShowAccountForm()
        {
            if (this.m_licenseManager.LicenseState == AppLicenseState.Expired)
            {
                this.ShowExpiredTrialMessage();
            }
            else
            {
                using (var accountForm = new AccountForm())
                {
                    accountForm.AccountManager = this.m_accountManager;
                    accountForm.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Recomputes the visibility and enabled state of the ribbon buttons from the task pane in
        /// the active window and from the license state. It runs at start-up, after a pane is shown
        /// or created, whenever a pane reports a permission change, and when the license state
        /// changes.
        /// </summary>
        private void UpdateRibbonButtons()
        {
            // The Add Shape Library button is shown and enabled only while the active window has a
            // task pane container.
            this.adxButtonAddShapeLibrary.Visible = this.GetTaskPaneVisibility();
            this.adxButtonAddShapeLibrary.Enabled = this.adxButtonAddShapeLibrary.Visible;
            this.adxButtonAddShape.Enabled = this.GetTaskPanePermission();
            this.adxButtonImportShapes.Enabled = this.GetTaskPaneImportPermission();
            this.adxButtonAddUser.Visible = this.GetTaskPaneAddUserPermission();
            this.adxButtonAddUser.Enabled = this.adxButtonAddUser.Visible;
            // The group is hidden only when none of its three buttons is visible.
            this.adxRibbonGroup4.Visible = this.adxButtonAddShape.Visible || this.adxButtonImportShapes.Visible || this.adxButtonAddUser.Visible;
            this.adxButtonBuyNow.Enabled = this.adxRibbonGroup3.Visible;
            this.adxButtonEnterLicense.Enabled = this.adxRibbonGroup3.Visible;
            // The license group stays visible for every license state except FullVersion.
            this.adxRibbonGroup3.Visible = this.m_licenseManager.LicenseState != AppLicenseState.FullVersion;
            // The context-menu Add Shape entry shares the ribbon button's click handler and
            // follows its visibility.
            this.adxButton1.Visible = this.adxButtonAddShape.Visible;
        }

        #region Event handlers

        /// <summary>
        /// The toggle's pressed state shows or hides the task pane; adxTaskPane1_VisibleStateChange
        /// keeps the toggle in step when the pane is closed some other way.
        /// </summary>
        private void adxButtonShowShapes_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            this.adxTaskPane1.Visible = pressed;
        }

        /// <summary>
        /// Replaces the ribbon image with a resource bitmap whenever the Image property is
        /// requested; every PropertyChanging handler below follows this pattern with its own icon.
        /// </summary>
        private void adxButtonShowShapes_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.Image)
            {
                e.Value = Resources.IconShowShapes32px;
            }
        }

        /// <summary>
        /// Makes the active window's pane visible before asking it to add an online library; with
        /// no pane, only a warning is logged.
        /// </summary>
        private void adxButtonAddShapeLibrary_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            var taskPaneInstance = this.GetActiveCustomTaskPaneInstance();
            TaskPaneContainer taskPane = null;
            if (taskPaneInstance != null)
            {
                taskPane = taskPaneInstance.Control as TaskPaneContainer;
            }

            // The pane is shown first so the work that follows is visible to the user.
            if (taskPane != null)
            {
                taskPaneInstance.Visible = true;
                taskPane.AddOnlineShapeLibrary();
                return;
            }

            Logger.Warn("No task pane available to add an online shape library.");
        }

        private void adxButtonAddShapeLibrary_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.Image)
            {
                e.Value = Resources.IconAddShapeLibrary32px;
            }
        }

        /// <summary>
        /// Handles both the ribbon button and the context-menu entry: it shows the active window's
        /// pane and starts adding a shape there.
        /// </summary>
        private void adxButtonAddShape_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            var taskPaneInstance = this.GetActiveCustomTaskPaneInstance();
            TaskPaneContainer taskPane = null;
            if (taskPaneInstance != null)
            {
                taskPane = taskPaneInstance.Control as TaskPaneContainer;
            }

            if (taskPane != null)
            {
                taskPaneInstance.Visible = true;
                taskPane.AddShape();
                return;
            }

            Logger.Warn("No task pane available to add a shape.");
        }

        private void adxButtonAddShape_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.Image)
            {
                e.Value = Resources.IconAdd32px;
            }
        }

        private void adxButtonImportShapes_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            var taskPaneInstance = this.GetActiveCustomTaskPaneInstance();
            TaskPaneContainer taskPane = null;
            if (taskPaneInstance != null)
            {
                taskPane = taskPaneInstance.Control as TaskPaneContainer;
            }

            if (taskPane != null)
            {
                taskPaneInstance.Visible = true;
                taskPane.ImportShapes();
                return;
            }

            Logger.Warn("No task pane available to import shapes.");
        }

        private void adxButtonImportShapes_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.Image)
            {
                e.Value = Resources.IconImportShapes32px;
            }
        }

        /// <summary>
        /// Unlike the other pane actions, this one does not make the pane visible before calling
        /// AddUser.
        /// </summary>
        private void adxButtonAddUser_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            var taskPane = this.GetActiveTaskPaneContainer();
            if (taskPane != null)
            {
                taskPane.AddUser();
                return;
            }

            Logger.Warn("No task pane available to add a user.");
        }

        private void adxButtonAddUser_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.Image)
            {
                e.Value = Resources.IconAddUser32px;
            }
        }

        /// <summary>
        /// Both link buttons pass a fixed address from Consts to Utils.Execute.
        /// </summary>
        private void adxButtonBuyNow_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Utils.Execute(Consts.BuyLicenseUrl);
        }

        private void adxButtonBuyNow_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.Image)
            {
                e.Value = Resources.IconBuy32px;
            }
        }

        private void adxButtonEnterLicense_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            this.ActivateFullVersion();
        }

        private void adxButtonEnterLicense_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.Image)
            {
                e.Value = Resources.IconEnterCode32px;
            }
        }

        private void adxButtonAccount_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            this.ShowAccountForm();
        }

        private void adxButtonAccount_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.Image)
            {
                e.Value = Resources.IconAccount32px;
            }
        }

        private void adxButtonCheckForUpdates_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Utils.Execute(Consts.CheckForUpdatesUrl);
        }

        private void adxButtonCheckForUpdates_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.Image)
            {
                e.Value = Resources.IconCheckForUpdates32px;
            }
        }

        /// <summary>
        /// The about dialog gets the license manager and can start license entry through its
        /// EnterLicenseCodeClick event.
        /// </summary>
        private void adxButtonAbout_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            using (var aboutForm = new AboutForm(this.m_licenseManager))
            {
                aboutForm.EnterLicenseCodeClick += (s, e) => this.ActivateFullVersion();
                aboutForm.ShowDialog();
            }
        }

        private void adxButtonAbout_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.Image)
            {
                e.Value = Resources.IconAbout32px;
            }
        }

        /// <summary>
        /// The context-menu entry uses the 16-pixel icon, while the ribbon buttons use 32-pixel
        /// icons.
        /// </summary>
        private void adxButton1_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.Image)
            {
                e.Value = Resources.IconAdd16px;
            }
        }

        /// <summary>
        /// Start-up of the add-in: logging comes first so every later step is recorded. The
        /// settings manager is built before the account manager because the latter needs its
        /// ClientId, and the license manager exists before the first UpdateRibbonButtons call,
        /// which reads its state.
        /// </summary>
        private void AddinModule_AddinInitialize(object sender, EventArgs e)
        {
            // Setup logging
            this.InitializeLogging();

            // Log some information
            const string logFormat = "{0} {1} for {2} {3} ({4}bit) for {5} with .NET {6}";
            Logger.Info(logFormat, Consts.AppName, Consts.AppVersion, this.HostName, this.HostVersion, this.HostBitness, Environment.OSVersion, Environment.Version);

            // Exceptions on the UI thread and unhandled ones in the domain are only logged here.
            Application.ThreadException += (sender2, e2) => Logger.Error("OnApplicationThreadException", e2.Exception);
            AppDomain.CurrentDomain.UnhandledException += this.OnApplicationUnhandleException;
            // The callback is stored in a static field the first time, so every later start-up
            // assigns the same delegate instance to ServicePointManager.
            if (AddinModule.s_remoteCertificateValidationCallback == null)
            {
                AddinModule.s_remoteCertificateValidationCallback = AddinModule.ValidateServerCertificate;
            }
            ServicePointManager.ServerCertificateValidationCallback = AddinModule.s_remoteCertificateValidationCallback;

            // Initialize settings manager
            this.m_settingsManager = new SettingsManager();

            // Initialize account manager
            this.m_accountManager = new AccountManager(this.m_settingsManager.ClientId);

            // Initialize app license manager
            this.m_licenseManager = new AppLicenseManager();

            // Listen for license state changes
            this.m_licenseManager.LicenseStateChanged += (s, e2) =>
                {
                    // A license change is pushed to every open pane, not just the active one, and
                    // the ribbon is refreshed so the license group can hide or reappear.
                    var taskPanes = this.GetAllTaskPaneContainers();
                    foreach (var taskPane in taskPanes)
                    {
                        taskPane.LicenseState = this.m_licenseManager.LicenseState;
                    }
                    this.UpdateRibbonButtons();
                };

            // Uppercase?
            if (this.HostMajorVersion == 15)
            {
                // On host version 15 only, the tab caption is upper-cased, so "ShapeChef" becomes
                // "SHAPECHEF".
                this.adxRibbonTab1.Caption = this.adxRibbonTab1.Caption.ToUpperInvariant();
            }

            // Toggle buttons, context menu visibility
            this.UpdateRibbonButtons();

            // Set tooltips
            this.SetToolTips();
        }

        /// <summary>
        /// Removes all log listeners when the add-in shuts down, so nothing is written after this
        /// point.
        /// </summary>
        private void AddinModule_AddinFinalize(object sender, EventArgs e)
        {
            Logger.Verbose("Setting some defaults...");
            Logger.ClearListeners();
        }

        /// <summary>
        /// On the first pane creation, looks up the COM type registered for the pane's ProgID and
        /// writes its runtime version into the default registry view.
        /// </summary>
        private void AddinModule_OnTaskPaneBeforeCreate(object sender, ADXTaskPaneCreateEventArgs e)
        {
            if (!m_firstTaskPaneBeforeCreate)
            {
                var taskPane = sender as ADXTaskPane;
                if (taskPane != null)
                {
                    // If the ProgID is not registered, the lookup returns null and registration is
                    // skipped, but the flag is still set, so no second attempt is made.
                    var taskPaneControlType = Type.GetTypeFromProgID(taskPane.ControlProgID);
                    if (taskPaneControlType != null)
                    {
                        AddinModule.RegisterCodeBase(GetType().Assembly, taskPaneControlType.GUID, RegistryViewEx.Default);
                    }

                    // Set whenever the sender is an ADXTaskPane, regardless of whether
                    // registration happened.
                    m_firstTaskPaneBeforeCreate = true;
                }
            }

            Logger.Verbose("Before task pane create");
        }

        /// <summary>
        /// Refreshes the ribbon only after the shared collections exist, meaning a pane has already
        /// been wired once.
        /// </summary>
        private void AddinModule_OnTaskPaneAfterCreate(object sender, ADXTaskPane.ADXCustomTaskPaneInstance e, object Window)
        {
            if (this.m_localShapeLibraries != null)
            {
                this.UpdateRibbonButtons();
            }
        }

        /// <summary>
        /// Decides whether a pane may be shown, applies the saved position and size, and wires its
        /// container if the shared libraries already exist.
        /// </summary>
        private void AddinModule_OnTaskPaneBeforeShow(object sender, ADXTaskPaneShowEventArgs e)
        {
            var taskPane = e.Instance as AddinExpress.MSO.ADXTaskPane.ADXCustomTaskPaneInstance;

            // On host 15 or later, a pane instance with no window is never shown.
            if (taskPane != null && taskPane.Window == null && this.HostMajorVersion >= 15)
            {
                e.Cancel = true;
            }
            else
            {
                // Otherwise the saved visibility decides: a pane hidden when the user last closed
                // it stays hidden.
                e.Cancel = this.m_settingsManager.TaskPaneSettings.Visible == false;
            }

            if (taskPane != null)
            {
                // Init dock position and width, height
                this.InitializeCustomTaskPane(taskPane);
            

                // Before the first pane is wired, no collections exist yet, so wiring is left to
                // adxTaskPane1_VisibleStateChange, which calls InitializeMembers.
                if (this.m_localShapeLibraries != null)
                {
                    var taskPaneContainer = taskPane.Control as TaskPaneContainer;
                    if ((taskPaneContainer != null) && (taskPaneContainer.LocalShapeLibraries == null))
                    {
                        this.InitializeTaskPaneContainer(taskPaneContainer);
                    }
                }
            }

            if (e.Cancel)
            {
                Logger.Verbose("Showing task pane has been cancelled.");
            }
        }

        /// <summary>
        /// Refreshes the ribbon after a pane is shown, so buttons that depend on it become
        /// available.
        /// </summary>
        private void AddinModule_OnTaskPaneAfterShow(object sender, AddinExpress.MSO.ADXTaskPane.ADXCustomTaskPaneInstance e)
        {
            if (e != null)
            {
                this.UpdateRibbonButtons();
            }
        }

        /// <summary>
        /// Undoes InitializeTaskPaneContainer: it detaches every handler and clears the references,
        /// so the dying pane no longer keeps the module or the shared collections reachable.
        /// </summary>
        private void AddinModule_OnTaskPaneBeforeDestroy(object sender, ADXTaskPane.ADXCustomTaskPaneInstance e)
        {
            var taskPane = e.Control as TaskPaneContainer;
            if (taskPane != null)
            {
                taskPane.SizeChanged -= this.taskPane_SizeChanged;
                taskPane.CanAddShapeChanged -= this.taskPane_CanAddShapeChanged;
                taskPane.CanImportShapesChanged -= this.taskPane_CanImportShapeChanged;
                taskPane.CanAddUserChanged -= this.taskPane_CanAddUserChanged;
                taskPane.ShowExpiredTrialMessage -= this.taskPane_ShowExpiredTrialMessage;
                taskPane.EditAccountClick -= this.taskPane_EditAccountClick;

                // Clearing LocalShapeLibraries also marks the container as unwired again, should
                // it ever be initialized once more.
                taskPane.AccountManager = null;
                taskPane.LocalShapeLibraries = null;
                taskPane.OnlineShapeLibraries = null;
                taskPane.DownloadShapeLibraries = null;
            }
        }

        /// <summary>
        /// Add-in Express errors are logged and then left unhandled, so its own error handling
        /// still runs.
        /// </summary>
        private void AddinModule_OnError(ADXErrorEventArgs e)
        {
            Logger.Error("Unhandled add-in error", e.ADXError);

            e.Handled = false;
        }

        /// <summary>
        /// Re-applies the theme so the add-in's controls follow a change of the Office colour
        /// scheme while it runs.
        /// </summary>
        private void AddinModule_OfficeColorSchemeChanged(object sender, OfficeColorScheme newColorScheme)
        {
            const string infoFormat = "Office color scheme changed to '{0}'";
            Logger.Info(infoFormat, newColorScheme);

            this.InitializeTheme();
        }

        private void OnApplicationUnhandleException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.Error("OnApplicationUnhandleException", e.ExceptionObject as Exception);
        }

        /// <summary>
        /// Cached so AddinInitialize assigns the same delegate each time it runs.
        /// </summary>
        private static RemoteCertificateValidationCallback s_remoteCertificateValidationCallback;

        /// <summary>
        /// Accepts a server certificate only when the SSL policy check reports no errors of any
        /// kind.
        /// </summary>
        private static bool ValidateServerCertificate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Saves the pane's new dock position so later panes open in the same place.
        /// </summary>
        private void adxTaskPane1_DockPositionStateChange(object sender, object CTPObj)
        {
            var taskPaneInstance = CTPObj as Office.CustomTaskPane;
            this.m_settingsManager.TaskPaneSettings.DockPosition = taskPaneInstance.DockPosition;
        }

        /// <summary>
        /// Handles visibility changes of a custom task pane: a pane that becomes visible gets
        /// wired, and in the active window the toggle button, the pane's visibility and the saved
        /// setting are brought into step.
        /// </summary>
        private void adxTaskPane1_VisibleStateChange(object sender, object CTPObj)
        {
            if (this.PowerPointApp == null)
            {
                Logger.Verbose("PowerPoint application not available.");
                return;
            }

            var customTaskPane = CTPObj as Office.CustomTaskPane;
            if (customTaskPane == null)
            {
                Logger.Warn("Task pane visibility changed without a custom task pane.");
                return;
            }

            // The first visible pane triggers InitializeMembers through this call, which creates
            // the shared libraries for all panes.
            if (customTaskPane.Visible && customTaskPane.ContentControl is TaskPaneContainer)
            {
                this.InitializeTaskPaneContainer((TaskPaneContainer)customTaskPane.ContentControl);
            }

            // Changes raised for an inactive window are ignored, so closing windows in the
            // background does not change the saved setting or the toggle state.
            if (m_isWindowActive)
            {
                this.adxButtonShowShapes.Pressed = customTaskPane.Visible;
                this.adxTaskPane1.Visible = customTaskPane.Visible;
                // The setting is saved only while a document window exists, so a pane hidden
                // because no window is open does not change the stored visibility.
                if (PowerPointHelper.IsDocumentWindowAvailable())
                {
                    this.m_settingsManager.TaskPaneSettings.Visible = customTaskPane.Visible;
                }
            }
            else
            {
                Logger.Verbose("Task pane visibility changed in an inactive window.");
            }
        }

        /// <summary>
        /// Saves the size of the pane in the active window, which may not be the pane that raised
        /// the event.
        /// </summary>
        private void taskPane_SizeChanged(object sender, EventArgs e)
        {
            var taskPaneInstance = this.GetActiveCustomTaskPaneInstance();
            if (taskPaneInstance != null)
            {
                this.m_settingsManager.TaskPaneSettings.Width = taskPaneInstance.Width;
                this.m_settingsManager.TaskPaneSettings.Height = taskPaneInstance.Height;
            }
        }

        /// <summary>
        /// All three permission events trigger the same full ribbon refresh.
        /// </summary>
        private void taskPane_CanAddShapeChanged(object sender, EventArgs e)
        {
            this.UpdateRibbonButtons();
        }

        private void taskPane_CanImportShapeChanged(object sender, EventArgs e)
        {
            this.UpdateRibbonButtons();
        }

        private void taskPane_CanAddUserChanged(object sender, EventArgs e)
        {
            this.UpdateRibbonButtons();
        }

        private void taskPane_ShowExpiredTrialMessage(object sender, EventArgs e)
        {
            this.ShowExpiredTrialMessage();
        }

        private void taskPane_EditAccountClick(object sender, EventArgs e)
        {
            this.ShowAccountForm();
        }

        /// <summary>
        /// Starts license entry from the trial-expired form and closes that form only if activation
        /// reached FullVersion; otherwise it stays open for another attempt.
        /// </summary>
        private void trialExpiredForm_EnterLicenseCodeClick(object sender, EventArgs e)
        {
            this.ActivateFullVersion();

            var form = sender as Form;
            // The sender is the cached trial form; closing it ends its modal ShowDialog call in
            // ShowExpiredTrialMessage.
            if (form != null && this.m_licenseManager.LicenseState == AppLicenseState.FullVersion)
            {
                form.Close();
            }
        }

        /// <summary>
        /// These two handlers keep m_isWindowActive current for adxTaskPane1_VisibleStateChange.
        /// </summary>
        private void adxPowerPointEvents1_WindowActivate(object Sender, object Wn, object Doc)
        {
            m_isWindowActive = true;
        }

        private void adxPowerPointEvents1_WindowDeactivate(object Sender, object Wn, object Doc)
        {
            m_isWindowActive = false;
        }

        #endregion
    }
}
