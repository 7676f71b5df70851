// Stand-in for the Add-in Express task pane (ADXTaskPane and its per-window instances) and PowerPoint application events.
// A task pane instance creates its control from ControlProgID by finding the Control class with that [ProgId] among the
// assemblies loaded in the AppDomain (Mono has no Type.GetTypeFromProgID), and hands Office a CustomTaskPane for it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;

namespace AddinExpress.MSO
{
    public delegate void ADXCustomTaskPane_EventHandler(object sender, object ctpObj);
    public delegate void ADXHostActiveObject_EventHandler(object sender, object hostObj);
    public delegate void ADXHostWindow_EventHandler(object sender, object hostObj, object window);

    public class ADXTaskPane : Component
    {
        internal readonly List<ADXCustomTaskPaneInstance> Instances = new List<ADXCustomTaskPaneInstance>();
        private ADXAddinModule _module;
        private bool _visible = true;

        public ADXTaskPane(IContainer container)
        {
            container?.Add(this);
        }

        public string ControlProgID { get; set; }
        public string Title { get; set; }
        public int Width { get; set; } = 200;
        public int Height { get; set; } = 200;
        public ADXCTPOutlookWindow OutlookWindows { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }

        /// <summary>Shows or hides the task pane in every document window.</summary>
        public bool Visible
        {
            get => _visible;
            set
            {
                _visible = value;
                Instances.ForEach(i => i.Visible = value);
            }
        }

        /// <summary>The instance of the task pane in a document window, or null.</summary>
        public ADXCustomTaskPaneInstance this[object window] => Instances.FirstOrDefault(i => Equals(i.Window, window));

        public event ADXCustomTaskPane_EventHandler DockPositionStateChange;
        public event ADXCustomTaskPane_EventHandler VisibleStateChange;

        internal ADXCustomTaskPaneInstance CreateInstance(ADXAddinModule module, object window)
        {
            _module = module;
            Type type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(LoadableTypes)
                .FirstOrDefault(t => typeof(Control).IsAssignableFrom(t) && t.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().Any(a => a.Value == ControlProgID))
                ?? throw new COMException($"The task pane control '{ControlProgID}' is not registered (no loaded Control class has this ProgId).");
            Control control = (Control)Activator.CreateInstance(type);
            // Office sites the control in the pane's window when it creates the pane, before AfterCreate and BeforeShow.
            // Its window is made here too: on Mono a control whose window is still being made tells other threads that
            // no Invoke is required, so handlers the add-in connects in BeforeShow would build controls on worker threads.
            control.CreateControl();
            ADXCustomTaskPaneInstance instance = new ADXCustomTaskPaneInstance(this, window, control);
            Instances.Add(instance);
            return instance;
        }

        internal void Destroy(ADXCustomTaskPaneInstance instance)
        {
            Instances.Remove(instance);
            ((Control)instance.Control).Dispose();
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }

        private void Raise(ADXCustomTaskPane_EventHandler handler, CustomTaskPane pane) =>
            _module?.Guard(() => handler?.Invoke(this, pane));

        public class ADXCustomTaskPaneInstance
        {
            private readonly ADXTaskPane _owner;
            private readonly OfficePane _pane;
            private bool _visible;
            private MsoCTPDockPosition _dockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
            private int _width;
            private int _height;

            internal ADXCustomTaskPaneInstance(ADXTaskPane owner, object window, Control control)
            {
                _owner = owner;
                _pane = new OfficePane(this);
                Window = window;
                Control = control;
                _width = owner.Width;
                _height = owner.Height;
            }

            public object Control { get; }
            public object Window { get; }

            public bool Visible
            {
                get => _visible;
                set
                {
                    if (_visible != value)
                    {
                        _visible = value;
                        Changed?.Invoke(this, EventArgs.Empty);
                        _owner.Raise(_owner.VisibleStateChange, _pane);
                    }
                }
            }

            public MsoCTPDockPosition DockPosition
            {
                get => _dockPosition;
                set
                {
                    if (_dockPosition != value)
                    {
                        _dockPosition = value;
                        Changed?.Invoke(this, EventArgs.Empty);
                        _owner.Raise(_owner.DockPositionStateChange, _pane);
                    }
                }
            }

            public int Width { get => _width; set { _width = value; Changed?.Invoke(this, EventArgs.Empty); } }
            public int Height { get => _height; set { _height = value; Changed?.Invoke(this, EventArgs.Empty); } }

            /// <summary>Raised when Visible, DockPosition, Width or Height change (the host lays the pane out again).</summary>
            internal event EventHandler Changed;

            /// <summary>The Office custom task pane that shows the control.</summary>
            private sealed class OfficePane : CustomTaskPane
            {
                private readonly ADXCustomTaskPaneInstance _instance;

                public OfficePane(ADXCustomTaskPaneInstance instance) => _instance = instance;

                public object Window => _instance.Window;
                public object ContentControl => _instance.Control;
                public bool Visible { get => _instance.Visible; set => _instance.Visible = value; }
                public MsoCTPDockPosition DockPosition { get => _instance.DockPosition; set => _instance.DockPosition = value; }
            }
        }
    }

    public class ADXPowerPointAppEvents : Component
    {
        private ADXAddinModule _module;
        private EApplication_Event _application;

        public ADXPowerPointAppEvents(IContainer container)
        {
            container?.Add(this);
        }

        public event ADXHostActiveObject_EventHandler WindowSelectionChange;
        public event ADXHostWindow_EventHandler WindowActivate;
        public event ADXHostWindow_EventHandler WindowDeactivate;
        public event ADXHostActiveObject_EventHandler SlideShowBegin;
        public event ADXHostActiveObject_EventHandler SlideShowEnd;

        internal void Connect(ADXAddinModule module, EApplication_Event application)
        {
            _module = module;
            _application = application;
            if (application != null)
            {
                application.WindowSelectionChange += Application_WindowSelectionChange;
                application.WindowActivate += Application_WindowActivate;
                application.WindowDeactivate += Application_WindowDeactivate;
            }
        }

        internal void Disconnect()
        {
            if (_application != null)
            {
                _application.WindowSelectionChange -= Application_WindowSelectionChange;
                _application.WindowActivate -= Application_WindowActivate;
                _application.WindowDeactivate -= Application_WindowDeactivate;
                _application = null;
            }
        }

        private void Application_WindowSelectionChange(Selection selection) => _module.Guard(() => WindowSelectionChange?.Invoke(this, selection));
        private void Application_WindowActivate(Presentation presentation, DocumentWindow window) => _module.Guard(() => WindowActivate?.Invoke(this, presentation, window));
        private void Application_WindowDeactivate(Presentation presentation, DocumentWindow window) => _module.Guard(() => WindowDeactivate?.Invoke(this, presentation, window));
    }
}
