// Stand-in for a PowerPoint window: a ribbon (a Home tab that puts plain shapes on the slide, then the add-in's tabs
// built from its ADX ribbon controls), the slide (drawn and selected by the PowerPoint stand-in's document window, with
// the add-in's context menu items on right-click) and the add-in's task panes docked beside it.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;

namespace PowerPointHost
{
    internal sealed class HostForm : Form
    {
        private readonly Host _host;
        private readonly TabControl _ribbon = new TabControl { Dock = DockStyle.Top, Height = 130 };
        private readonly Panel _slide = new Panel { Dock = DockStyle.Fill, BackColor = Color.Gainsboro };
        private readonly ToolTip _toolTip = new ToolTip();

        public HostForm(Host host, Presentation presentation)
        {
            _host = host;
            Text = presentation.FullName + " - PowerPoint";
            ClientSize = new Size(1200, 700);
            _slide.ContextMenuStrip = new ContextMenuStrip();
            Controls.Add(_slide);
            Controls.Add(_ribbon);
            Window = host.Application.AttachWindow(presentation, _slide);
            BuildRibbon();
        }

        public DocumentWindow Window { get; }

        /// <summary>Rebuilds the ribbon tabs and the slide's context menu from the module's ribbon controls.</summary>
        public void BuildRibbon()
        {
            int selected = _ribbon.SelectedIndex;
            _toolTip.RemoveAll();
            _ribbon.TabPages.Cast<TabPage>().ToList().ForEach(p => p.Dispose());
            FlowLayoutPanel home = AddTab("Home");
            home.Controls.Add(MakeButton("Rectangle", () => AddShape(MsoAutoShapeType.msoShapeRectangle)));
            home.Controls.Add(MakeButton("Ellipse", () => AddShape(MsoAutoShapeType.msoShapeOval)));
            home.Controls.Add(MakeButton("Text box", AddTextbox));
            foreach (ADXRibbonTab tab in _host.ModuleComponents<ADXRibbonTab>().Where(t => t.Visible))
            {
                FlowLayoutPanel page = AddTab(tab.Caption);
                foreach (ADXRibbonCustomControl group in tab.Controls.Where(g => g.Visible))
                {
                    FlowLayoutPanel items = new FlowLayoutPanel { Location = new Point(3, 16), WrapContents = false };
                    group.Controls.Where(c => c.Visible).ToList().ForEach(c => items.Controls.Add(MakeControl(c)));
                    GroupBox box = new GroupBox { Text = group.Caption, AutoSize = true, Height = 96 };
                    box.Controls.Add(items);
                    items.AutoSize = true;
                    page.Controls.Add(box);
                }
            }
            _ribbon.SelectedIndex = Math.Max(0, Math.Min(selected, _ribbon.TabCount - 1));

            ContextMenuStrip menu = _slide.ContextMenuStrip;
            menu.Items.Clear();
            foreach (ADXRibbonCustomControl item in _host.ModuleComponents<ADXRibbonContextMenu>().SelectMany(m => m.Controls).Where(c => c.Visible))
            {
                if (item is ADXRibbonButton button)
                {
                    menu.Items.Add(new ToolStripMenuItem(button.Caption, ImageOf(button), (s, e) => _host.Click(button)) { Enabled = button.Enabled, Name = button.Id });
                }
                else
                {
                    menu.Items.Add(new ToolStripSeparator());
                }
            }
        }

        /// <summary>Docks every visible task pane instance of this window (Floating is docked right).</summary>
        public void LayoutTaskPanes()
        {
            foreach (ADXTaskPane taskPane in _host.Module.TaskPanes)
            {
                ADXTaskPane.ADXCustomTaskPaneInstance instance = taskPane[Window];
                if (instance == null || !(instance.Control is Control control) || control.IsDisposed)
                {
                    continue;
                }
                Panel frame = control.Parent as Panel;
                if (frame == null)
                {
                    frame = new Panel { BorderStyle = BorderStyle.FixedSingle };
                    frame.Controls.Add(control);
                    frame.Controls.Add(new Label { Text = taskPane.Title, Dock = DockStyle.Top, Height = 22 });
                    control.Dock = DockStyle.Fill;
                    control.BringToFront();
                    Controls.Add(frame);
                    frame.BringToFront();
                    _slide.BringToFront();
                    instance.Changed += (s, e) => LayoutTaskPanes();
                }
                frame.Visible = instance.Visible;
                switch (instance.DockPosition)
                {
                    case MsoCTPDockPosition.msoCTPDockPositionLeft: frame.Dock = DockStyle.Left; break;
                    case MsoCTPDockPosition.msoCTPDockPositionTop: frame.Dock = DockStyle.Top; break;
                    case MsoCTPDockPosition.msoCTPDockPositionBottom: frame.Dock = DockStyle.Bottom; break;
                    default: frame.Dock = DockStyle.Right; break;
                }
                frame.Width = instance.Width;
                frame.Height = instance.Height;
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            Window.Activate();
        }

        // PowerPoint's window is no Windows Forms form: an add-in's modal dialog disables it natively and leaves the Enabled
        // state of the task pane's controls alone, as on Windows. Mono's ShowDialog also clears Enabled of every open form,
        // which would hide what a task pane lays out meanwhile; that is undone here (Mono's modal loop still disables the window).
        protected override void OnEnabledChanged(EventArgs e)
        {
            if (!Enabled)
            {
                Enabled = true;
                return;
            }
            base.OnEnabledChanged(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            _host.WindowClosed(this);
        }

        private FlowLayoutPanel AddTab(string caption)
        {
            TabPage page = new TabPage(caption);
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
            page.Controls.Add(panel);
            _ribbon.TabPages.Add(page);
            return panel;
        }

        private Control MakeControl(ADXRibbonCustomControl control)
        {
            if (!(control is ADXRibbonButton button))
            {
                return new Label { BorderStyle = BorderStyle.Fixed3D, Width = 2, Height = 64 };
            }
            ButtonBase result = button.ToggleButton
                ? new CheckBox { Appearance = Appearance.Button, Checked = button.Pressed, AutoCheck = false }
                : (ButtonBase)new Button();
            result.Text = button.Caption;
            result.Name = button.Id;
            result.Enabled = button.Enabled;
            result.Size = button.Size == ADXRibbonXControlSize.Large ? new Size(90, 64) : new Size(110, 24);
            result.TextImageRelation = TextImageRelation.ImageAboveText;
            Image image = ImageOf(button);
            if (image != null)
            {
                result.Image = new Bitmap(image, button.Size == ADXRibbonXControlSize.Large ? new Size(32, 32) : new Size(16, 16));
            }
            _toolTip.SetToolTip(result, button.SuperTip);
            result.Click += (s, e) => _host.Click(button);
            return result;
        }

        private Image ImageOf(ADXRibbonButton button)
        {
            Image image = null;
            _host.Module.Guard(() => image = button.GetImage());
            return image;
        }

        private static Button MakeButton(string caption, Action action)
        {
            Button button = new Button { Text = caption, Size = new Size(90, 64) };
            button.Click += (s, e) => action();
            return button;
        }

        private Shapes SlideShapes => ((Slide)Window.View.Slide).Shapes;

        private void AddShape(MsoAutoShapeType type) => SlideShapes.AddShape(type, 60, 60, 160, 100).Select();

        private void AddTextbox()
        {
            Shape shape = SlideShapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, 60, 200, 200, 40);
            shape.TextFrame.TextRange.Text = "Text";
            shape.Select();
        }
    }
}
