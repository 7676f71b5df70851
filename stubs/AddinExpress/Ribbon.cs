// Stand-in for the Add-in Express ribbon controls: tab, group, button, separators and context menu. The host builds its
// ribbon from them, asks for images through PropertyChanging (PropertyType Image, Context null) and clicks buttons.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);
    public delegate void ADXRibbonPropertyChanging_EventHandler(object sender, ADXRibbonPropertyChangingEventArgs e);

    public interface IRibbonControl
    {
        string Id { get; }
    }

    public class ADXRibbonPropertyChangingEventArgs : EventArgs
    {
        public ADXRibbonPropertyChangingEventArgs(ADXRibbonControlPropertyType propertyType, object context, object value)
        {
            PropertyType = propertyType;
            Context = context;
            Value = value;
        }

        public ADXRibbonControlPropertyType PropertyType { get; }
        public object Context { get; }
        public object Value { get; set; }
    }

    public class ADXRibbonControlCollection : Collection<ADXRibbonCustomControl>
    {
        protected override void InsertItem(int index, ADXRibbonCustomControl item)
        {
            base.InsertItem(index, item);
            ADXRibbonCustomControl.OnRibbonChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            ADXRibbonCustomControl.OnRibbonChanged();
        }
    }

    public abstract class ADXRibbonCustomControl : Component, IRibbonControl
    {
        private string _caption;
        private string _superTip;
        private bool _visible = true;
        private bool _enabled = true;

        protected ADXRibbonCustomControl(IContainer container)
        {
            container?.Add(this);
        }

        public string Id { get; set; } = string.Empty;
        public string Caption { get => _caption; set { _caption = value; OnRibbonChanged(); } }
        public string SuperTip { get => _superTip; set { _superTip = value; OnRibbonChanged(); } }
        public bool Visible { get => _visible; set { _visible = value; OnRibbonChanged(); } }
        public bool Enabled { get => _enabled; set { _enabled = value; OnRibbonChanged(); } }
        public ADXRibbons Ribbons { get; set; }
        public int Image { get; set; } = -1;
        public ImageList ImageList { get; set; }
        public Color ImageTransparentColor { get; set; }
        public ADXRibbonControlCollection Controls { get; } = new ADXRibbonControlCollection();

        public event ADXRibbonPropertyChanging_EventHandler PropertyChanging;

        /// <summary>Raised when any ribbon control or control list changes (the host refreshes its ribbon).</summary>
        internal static event EventHandler RibbonChanged;

        internal static void OnRibbonChanged() => RibbonChanged?.Invoke(null, EventArgs.Empty);

        /// <summary>The control's image: ImageList[Image], as replaced by the PropertyChanging handlers.</summary>
        internal Image GetImage()
        {
            Image image = ImageList != null && Image >= 0 && Image < ImageList.Images.Count ? ImageList.Images[Image] : null;
            ADXRibbonPropertyChangingEventArgs e = new ADXRibbonPropertyChangingEventArgs(ADXRibbonControlPropertyType.Image, null, image);
            PropertyChanging?.Invoke(this, e);
            return e.Value as Image;
        }
    }

    public class ADXRibbonTab : ADXRibbonCustomControl
    {
        public ADXRibbonTab(IContainer container) : base(container) { }
    }

    public class ADXRibbonGroup : ADXRibbonCustomControl
    {
        public ADXRibbonGroup(IContainer container) : base(container) { }
    }

    public class ADXRibbonSeparator : ADXRibbonCustomControl
    {
        public ADXRibbonSeparator(IContainer container) : base(container) { }
    }

    public class ADXRibbonMenuSeparator : ADXRibbonCustomControl
    {
        public ADXRibbonMenuSeparator(IContainer container) : base(container) { }
    }

    public class ADXRibbonContextMenu : ADXRibbonCustomControl
    {
        public ADXRibbonContextMenu(IContainer container) : base(container) { }

        public List<string> ContextMenuNames { get; } = new List<string>();
    }

    public class ADXRibbonButton : ADXRibbonCustomControl
    {
        private bool _pressed;

        public ADXRibbonButton(IContainer container) : base(container) { }

        public ADXRibbonXControlSize Size { get; set; }
        public bool ToggleButton { get; set; }
        public bool Pressed { get => _pressed; set { _pressed = value; OnRibbonChanged(); } }

        public event ADXRibbonOnAction_EventHandler OnClick;

        /// <summary>A click from the user: a toggle button flips Pressed first; OnClick gets the new state.</summary>
        internal void Click()
        {
            if (ToggleButton)
            {
                Pressed = !Pressed;
            }
            OnClick?.Invoke(this, this, Pressed);
        }
    }
}
