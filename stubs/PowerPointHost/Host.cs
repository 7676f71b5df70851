// Stand-in for PowerPoint as the program that loads the add-in the way Add-in Express does. Run it as
// `mono PowerPointHost.exe [path/to/ShapeChef.AddIn.dll]` (by default the dll beside the host), or from a test:
//   Host host = Host.Start(typeof(AddinModule));        // or Host.Start("path/to/ShapeChef.AddIn.dll")
//   host.ClickRibbonControl(id); host.ChangeColorScheme(scheme); host.Invoke(() => ...); host.Close();
// Start: the first time in a user profile (no HKCU\Software\Microsoft\Office\PowerPoint\Addins\{ProgId} key) the module
// type is registered like regasm does (its [ComRegisterFunction] methods, which call ADXAddinModule.ADXRegister and so
// raise OnRegister). Then the module is created, AddinInitialize and AddinStartupComplete are raised, and a blank
// presentation opens in a window (HostForm) that is activated and gets its task panes created and shown.
// Closing the last window raises AddinBeginShutdown, destroys the panes, raises AddinFinalize and disposes the module;
// run as a program, the host then exits. Tests share one host UI thread per process, so the host can start again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Win32;

namespace PowerPointHost
{
    public sealed class Host
    {
        public const string AddinAssemblyName = "ShapeChef.AddIn";
        public const string ModuleTypeName = "Lantevex.QuataTor.AddIn.AddinModule";
        public const string HostName = "Microsoft PowerPoint";
        public const int HostMajorVersion = 16;

        // One UI thread serves every host started in the process (Mono's X11 driver does not let a second UI thread quit).
        private static Control _uiThread;

        private readonly List<Exception> _errors = new List<Exception>();
        private readonly List<HostForm> _forms = new List<HostForm>();
        private ApplicationContext _mainLoop;
        private bool _ribbonRefreshPending;

        private Host()
        {
        }

        /// <summary>The PowerPoint application object given to the add-in as HostApplication.</summary>
        public ApplicationClass Application { get; private set; }
        public ADXAddinModule Module { get; private set; }
        /// <summary>True when this start registered the add-in (first run in the user profile).</summary>
        public bool Registered { get; private set; }
        /// <summary>The window forms, one per document window; the first one is the main window.</summary>
        public IReadOnlyList<Form> Forms => _forms;
        public Form MainForm => _forms.FirstOrDefault();
        /// <summary>Errors of the add-in that OnError did not handle, and registration failures.</summary>
        public IReadOnlyList<Exception> Errors { get { lock (_errors) return _errors.ToList(); } }
        public bool IsRunning { get; private set; }

        [STAThread]
        public static void Main(string[] args)
        {
            _uiThread = new Control();
            _uiThread.CreateControl();
            Host host = new Host { _mainLoop = new ApplicationContext() };
            host.Startup(LoadModuleType(args.Length > 0 ? args[0] : null));
            System.Windows.Forms.Application.Run(host._mainLoop);
        }

        /// <summary>Starts the host with the add-in assembly at <paramref name="addinPath"/> (default: ShapeChef.AddIn.dll beside the host).</summary>
        public static Host Start(string addinPath = null) => Start(LoadModuleType(addinPath));

        /// <summary>Starts the host for an ADXAddinModule type on the host UI thread (made on first use) and returns once the
        /// first window shows. Start errors are thrown here.</summary>
        public static Host Start(Type moduleType)
        {
            lock (typeof(Host))
            {
                if (_uiThread == null)
                {
                    using (ManualResetEventSlim ready = new ManualResetEventSlim())
                    {
                        Thread thread = new Thread(() =>
                        {
                            _uiThread = new Control();
                            _uiThread.CreateControl();
                            ready.Set();
                            System.Windows.Forms.Application.Run();
                        }) { IsBackground = true, Name = "PowerPointHost UI" };
                        thread.SetApartmentState(ApartmentState.STA);
                        thread.Start();
                        ready.Wait();
                    }
                }
            }
            Host host = new Host();
            Exception error = (Exception)_uiThread.Invoke(new Func<Exception>(() =>
            {
                try
                {
                    host.Startup(moduleType);
                    return null;
                }
                catch (Exception ex)
                {
                    return ex;
                }
            }));
            if (error != null)
            {
                throw new InvalidOperationException("The PowerPoint host failed to start.", error);
            }
            return host;
        }

        public static Type LoadModuleType(string addinPath)
        {
            string path = addinPath ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AddinAssemblyName + ".dll");
            return Assembly.LoadFrom(path).GetType(ModuleTypeName, true);
        }

        /// <summary>Runs a function on the UI thread.</summary>
        public T Invoke<T>(Func<T> function) => _uiThread.InvokeRequired ? (T)_uiThread.Invoke(function) : function();

        public void Invoke(Action action) => Invoke(() => { action(); return 0; });

        /// <summary>Changes Office's colour scheme as the user does in PowerPoint's options (the add-in is told of it).</summary>
        public void ChangeColorScheme(OfficeColorScheme scheme) => Invoke(() => Module.ChangeColorScheme(scheme));

        /// <summary>Opens a new blank presentation in a new window (its task panes are created and it is activated).</summary>
        public DocumentWindow OpenWindow() => Invoke(() => OpenWindowCore());

        /// <summary>Finds a ribbon control (tab, group, button, separator, context menu item) by Id.</summary>
        public ADXRibbonCustomControl FindRibbonControl(string id) => Invoke(() => AllRibbonControls(false).FirstOrDefault(c => c.Id == id));

        /// <summary>Clicks a ribbon button like the user does; false when it is not shown or not enabled.</summary>
        public bool ClickRibbonControl(string id) => Invoke(() =>
        {
            if (!(AllRibbonControls(true).FirstOrDefault(c => c.Id == id) is ADXRibbonButton button) || !button.Enabled)
            {
                return false;
            }
            Click(button);
            return true;
        });

        /// <summary>Quits like PowerPoint: raises AddinBeginShutdown and closes every window (the last one disconnects the add-in).</summary>
        public void Close()
        {
            if (IsRunning)
            {
                Invoke(() =>
                {
                    Module.BeginShutdown();
                    _forms.ToList().ForEach(f => f.Close());
                });
            }
        }

        internal void Click(ADXRibbonButton button) => Module.Guard(button.Click);

        internal IEnumerable<T> ModuleComponents<T>() => Module.GetContainer().Components.OfType<T>();

        /// <summary>The ribbon controls under the tabs and context menus, optionally only those shown.</summary>
        internal IEnumerable<ADXRibbonCustomControl> AllRibbonControls(bool visibleOnly)
        {
            IEnumerable<ADXRibbonCustomControl> Walk(ADXRibbonCustomControl control) =>
                visibleOnly && !control.Visible ? Enumerable.Empty<ADXRibbonCustomControl>() : new[] { control }.Concat(control.Controls.SelectMany(Walk));
            return ModuleComponents<ADXRibbonTab>().Cast<ADXRibbonCustomControl>().Concat(ModuleComponents<ADXRibbonContextMenu>()).SelectMany(Walk).ToList();
        }

        internal void WindowClosed(HostForm form)
        {
            _forms.Remove(form);
            if (_forms.Count == 0)
            {
                ADXRibbonCustomControl.RibbonChanged -= Ribbon_Changed;
                Module.Disconnect();
            }
            else
            {
                Module.DestroyTaskPanes(form.Window);
            }
            form.Window.Presentation.Close();
            if (_forms.Count == 0)
            {
                IsRunning = false;
                _mainLoop?.ExitThread();
            }
        }

        private void Startup(Type moduleType)
        {
            Application = new ApplicationClass();
            RegisterOnFirstRun(moduleType);
            Module = (ADXAddinModule)Activator.CreateInstance(moduleType);
            Module.UnhandledError += AddError;
            ADXRibbonCustomControl.RibbonChanged += Ribbon_Changed;
            IsRunning = true;
            Module.Connect(Application, HostName, HostMajorVersion);
            Module.StartupComplete();
            OpenWindowCore();
        }

        private void RegisterOnFirstRun(Type moduleType)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ADXAddinModule.AddinsKey + ADXAddinModule.GetProgId(moduleType)))
            {
                if (key != null)
                {
                    return;
                }
            }
            Registered = true;
            try
            {
                MethodInfo[] registerMethods = moduleType.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                    .Where(m => m.IsDefined(typeof(ComRegisterFunctionAttribute), false)).ToArray();
                if (registerMethods.Length == 0)
                {
                    ADXAddinModule.ADXRegister(moduleType);
                }
                foreach (MethodInfo method in registerMethods)
                {
                    method.Invoke(null, new object[] { moduleType });
                }
            }
            catch (Exception ex)
            {
                AddError(ex is TargetInvocationException ? ex.InnerException : ex);
            }
        }

        private DocumentWindow OpenWindowCore()
        {
            Presentation presentation = Application.Presentations.Add(MsoTriState.msoTrue);
            presentation.Slides.Add(1, PpSlideLayout.ppLayoutBlank);
            HostForm form = new HostForm(this, presentation);
            _forms.Add(form);
            form.Show();
            form.Window.Activate();
            Module.CreateTaskPanes(form.Window);
            form.LayoutTaskPanes();
            return form.Window;
        }

        private void AddError(Exception ex)
        {
            lock (_errors)
            {
                _errors.Add(ex);
            }
            Console.Error.WriteLine("Add-in error: " + ex);
        }

        private void Ribbon_Changed(object sender, EventArgs e)
        {
            if (!_ribbonRefreshPending)
            {
                _ribbonRefreshPending = true;
                _uiThread.BeginInvoke(new Action(() =>
                {
                    _ribbonRefreshPending = false;
                    _forms.ForEach(f => f.BuildRibbon());
                }));
            }
        }
    }
}
