// Stand-in for Add-in Express (AddinExpress.MSO.2005): the add-in module base class, its events, event args and enums.
// The host (stubs/PowerPointHost) drives a module through the internal members below the public ones, the way
// Add-in Express does inside Office: Connect (AddinInitialize), StartupComplete, CreateTaskPanes/DestroyTaskPanes per
// document window, ChangeColorScheme (OfficeColorSchemeChanged), Disconnect (AddinBeginShutdown, AddinFinalize).
// Exceptions thrown by the add-in's handlers are reported through OnError; when not handled there they go to
// UnhandledError (the host records them).
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Win32;

[assembly: InternalsVisibleTo("PowerPointHost")]

namespace AddinExpress.MSO
{
    public enum ADXOfficeHostApp { ohaPowerPoint }

    public enum ADXRibbons { msrPowerPointPresentation }

    public enum ADXRibbonXControlSize { Regular, Large }

    public enum ADXRibbonControlPropertyType { Image }

    public enum ADXCTPOutlookWindow { }

    public enum OfficeColorScheme { Office2007Blue, Office2007Silver, Office2007Black, Office2013Gray, Office2016Black, Office2016DarkGray, Office2016White }

    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);
    public delegate void ADXError_EventHandler(ADXErrorEventArgs e);
    public delegate void ADXSendMessage_EventHandler(object sender, ADXSendMessageEventArgs e);
    public delegate void ADXTaskPaneBeforeCreate_EventHandler(object sender, ADXTaskPaneCreateEventArgs e);
    public delegate void ADXTaskPaneAfterCreate_EventHandler(object sender, ADXTaskPane.ADXCustomTaskPaneInstance instance, object control);
    public delegate void ADXTaskPaneBeforeShow_EventHandler(object sender, ADXTaskPaneShowEventArgs e);
    public delegate void ADXTaskPaneAfterShow_EventHandler(object sender, ADXTaskPane.ADXCustomTaskPaneInstance instance);
    public delegate void ADXTaskPaneBeforeDestroy_EventHandler(object sender, ADXTaskPane.ADXCustomTaskPaneInstance instance);
    public delegate void OfficeColorSchemeChanged_EventHandler(object sender, OfficeColorScheme scheme);

    public class ADXErrorEventArgs : EventArgs
    {
        public ADXErrorEventArgs(Exception error) => ADXError = error;

        public Exception ADXError { get; }
        public bool Handled { get; set; }
    }

    public class ADXSendMessageEventArgs : EventArgs
    {
        public ADXSendMessageEventArgs(int message) => Message = message;

        public int Message { get; }
    }

    public class ADXTaskPaneCreateEventArgs : EventArgs
    {
        public ADXTaskPaneCreateEventArgs(object window) => Window = window;

        public bool Cancel { get; set; }
        public object Window { get; }
    }

    public class ADXTaskPaneShowEventArgs : EventArgs
    {
        public ADXTaskPaneShowEventArgs(object instance) => Instance = instance;

        public bool Cancel { get; set; }
        public object Instance { get; }
    }

    public class ADXAddinModule : Component
    {
        internal const string AddinsKey = @"Software\Microsoft\Office\PowerPoint\Addins\";

        private IContainer _container;
        private SynchronizationContext _context;
        private bool _shuttingDown;
        private OfficeColorScheme _colorScheme = OfficeColorScheme.Office2016White;

        public ADXAddinModule()
        {
            CurrentInstance = this;
        }

        public static ADXAddinModule CurrentInstance { get; private set; }

        public string AddinName { get; set; }
        public string Description { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }
        public Collection<ADXTaskPane> TaskPanes { get; } = new Collection<ADXTaskPane>();
        public object HostApplication { get; private set; }
        public string HostName { get; private set; }
        public int HostMajorVersion { get; private set; }
        public int HostBitness => IntPtr.Size * 8;

        /// <summary>The stand-in starts with the Office 2016 "White" scheme; the host can change it (ChangeColorScheme).</summary>
        public OfficeColorScheme OfficeColorScheme => _colorScheme;

        public event ADXEvents_EventHandler AddinInitialize;
        public event ADXEvents_EventHandler AddinStartupComplete;
        public event ADXEvents_EventHandler AddinBeginShutdown;
        public event ADXEvents_EventHandler AddinFinalize;
        public event ADXError_EventHandler OnError;
        public event ADXSendMessage_EventHandler OnSendMessage;
        public event EventHandler OnRegister;
        public event ADXTaskPaneBeforeCreate_EventHandler OnTaskPaneBeforeCreate;
        public event ADXTaskPaneAfterCreate_EventHandler OnTaskPaneAfterCreate;
        public event ADXTaskPaneBeforeShow_EventHandler OnTaskPaneBeforeShow;
        public event ADXTaskPaneAfterShow_EventHandler OnTaskPaneAfterShow;
        public event ADXTaskPaneBeforeDestroy_EventHandler OnTaskPaneBeforeDestroy;
        public event OfficeColorSchemeChanged_EventHandler OfficeColorSchemeChanged;

        internal event Action<Exception> UnhandledError;

        public virtual IContainer GetContainer() => _container ??= new Container();

        public virtual void UninstallControls()
        {
        }

        /// <summary>Raises OnSendMessage later on the thread that connected the module.</summary>
        public void SendMessage(int message) =>
            (_context ?? new SynchronizationContext()).Post(_ => Guard(() => OnSendMessage?.Invoke(this, new ADXSendMessageEventArgs(message))), null);

        /// <summary>Registers the add-in with PowerPoint for the current user: creates the module, raises OnRegister and
        /// writes HKCU\Software\Microsoft\Office\PowerPoint\Addins\{ProgId} (FriendlyName, Description, LoadBehavior=3).</summary>
        public static void ADXRegister(Type t)
        {
            using (ADXAddinModule module = (ADXAddinModule)Activator.CreateInstance(t))
            {
                module.OnRegister?.Invoke(module, EventArgs.Empty);
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AddinsKey + GetProgId(t)))
                {
                    key.SetValue("FriendlyName", module.AddinName ?? t.Name);
                    key.SetValue("Description", module.Description ?? string.Empty);
                    key.SetValue("LoadBehavior", 3);
                }
            }
        }

        public static void ADXUnregister(Type t) => Registry.CurrentUser.DeleteSubKeyTree(AddinsKey + GetProgId(t), false);

        internal static string GetProgId(Type t) =>
            t.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().FirstOrDefault()?.Value ?? t.FullName;

        internal void Connect(object application, string hostName, int hostMajorVersion)
        {
            _context = SynchronizationContext.Current;
            HostApplication = application;
            HostName = hostName;
            HostMajorVersion = hostMajorVersion;
            foreach (ADXPowerPointAppEvents appEvents in GetContainer().Components.OfType<ADXPowerPointAppEvents>())
            {
                appEvents.Connect(this, application as EApplication_Event);
            }
            Guard(() => AddinInitialize?.Invoke(this, EventArgs.Empty));
            // Office tells a connected add-in its colour scheme.
            ChangeColorScheme(_colorScheme);
        }

        /// <summary>Office's colour scheme is set (File > Account > Office Theme): raises OfficeColorSchemeChanged.</summary>
        internal void ChangeColorScheme(OfficeColorScheme scheme)
        {
            _colorScheme = scheme;
            Guard(() => OfficeColorSchemeChanged?.Invoke(this, scheme));
        }

        internal void StartupComplete() => Guard(() => AddinStartupComplete?.Invoke(this, EventArgs.Empty));

        /// <summary>Creates the instances of every task pane for a new document window and shows them.</summary>
        internal void CreateTaskPanes(object window)
        {
            foreach (ADXTaskPane taskPane in TaskPanes.Where(p => p[window] == null))
            {
                ADXTaskPaneCreateEventArgs create = new ADXTaskPaneCreateEventArgs(window);
                Guard(() => OnTaskPaneBeforeCreate?.Invoke(taskPane, create));
                ADXTaskPane.ADXCustomTaskPaneInstance instance = null;
                if (create.Cancel || !Guard(() => instance = taskPane.CreateInstance(this, window)))
                {
                    continue;
                }
                Guard(() => OnTaskPaneAfterCreate?.Invoke(taskPane, instance, instance.Control));
                if (taskPane.Visible)
                {
                    ADXTaskPaneShowEventArgs show = new ADXTaskPaneShowEventArgs(instance);
                    Guard(() => OnTaskPaneBeforeShow?.Invoke(taskPane, show));
                    if (!show.Cancel)
                    {
                        instance.Visible = true;
                        Guard(() => OnTaskPaneAfterShow?.Invoke(taskPane, instance));
                    }
                }
            }
        }

        internal void DestroyTaskPanes(object window)
        {
            foreach (ADXTaskPane taskPane in TaskPanes)
            {
                ADXTaskPane.ADXCustomTaskPaneInstance instance = taskPane[window];
                if (instance != null)
                {
                    Guard(() => OnTaskPaneBeforeDestroy?.Invoke(taskPane, instance));
                    taskPane.Destroy(instance);
                }
            }
        }

        /// <summary>Raises AddinBeginShutdown once, when the host starts to close.</summary>
        internal void BeginShutdown()
        {
            if (!_shuttingDown)
            {
                _shuttingDown = true;
                Guard(() => AddinBeginShutdown?.Invoke(this, EventArgs.Empty));
            }
        }

        internal void Disconnect()
        {
            BeginShutdown();
            foreach (ADXTaskPane.ADXCustomTaskPaneInstance instance in TaskPanes.SelectMany(p => p.Instances).ToList())
            {
                DestroyTaskPanes(instance.Window);
            }
            Guard(() => AddinFinalize?.Invoke(this, EventArgs.Empty));
            foreach (ADXPowerPointAppEvents appEvents in GetContainer().Components.OfType<ADXPowerPointAppEvents>())
            {
                appEvents.Disconnect();
            }
            HostApplication = null;
            Dispose();
        }

        /// <summary>Runs an add-in callback; an exception goes to OnError and, when not handled, to UnhandledError.</summary>
        internal bool Guard(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception ex)
            {
                ADXErrorEventArgs e = new ADXErrorEventArgs(ex);
                try
                {
                    OnError?.Invoke(e);
                }
                catch (Exception inner)
                {
                    UnhandledError?.Invoke(inner);
                }
                if (!e.Handled)
                {
                    UnhandledError?.Invoke(ex);
                }
                return false;
            }
        }
    }
}
