namespace Lantevex.ShapeChef.AddIn.TaskPane
{
    partial class TaskPaneContainer
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///   Cleans up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.taskPaneContainerUI = new Lantevex.ShapeChef.UI.ShapeLibraryTaskPane.ShapeLibraryTaskPane();
            this.SuspendLayout();
            // 
            // taskPaneContainerUI
            // 
            this.taskPaneContainerUI.AccountManager = null;
            this.taskPaneContainerUI.BackColor = System.Drawing.SystemColors.Control;
            this.taskPaneContainerUI.Dock = System.Windows.Forms.DockStyle.Fill;
            this.taskPaneContainerUI.DownloadShapeLibraries = null;
            this.taskPaneContainerUI.LicenseState = Lantevex.ShapeChef.Common.Model.Licensing.AppLicenseState.Trial;
            this.taskPaneContainerUI.LocalShapeLibraries = null;
            this.taskPaneContainerUI.Location = new System.Drawing.Point(0, 0);
            this.taskPaneContainerUI.Name = nameof(taskPaneContainerUI);
            this.taskPaneContainerUI.OnlineShapeLibraries = null;
            this.taskPaneContainerUI.Size = new System.Drawing.Size(320, 600);
            this.taskPaneContainerUI.TabIndex = 0;
            this.taskPaneContainerUI.TrialDaysLeft = ((byte)(14));
            this.taskPaneContainerUI.EnablingAddOrUpdateShape += new System.ComponentModel.CancelEventHandler(this.taskPaneContainerUI_EnablingAddOrUpdateShape);
            this.taskPaneContainerUI.ShapeDataRequested += new System.EventHandler<Lantevex.ShapeChef.UI.ShapeLibraryTaskPane.Controls.ShapeDataRequestedEventArgs>(this.taskPaneContainerUI_ShapeDataRequested);
            this.taskPaneContainerUI.ShapeDragStart += new System.EventHandler<Lantevex.ShapeChef.UI.ShapeLibraryTaskPane.Controls.DragDrop.DragStartEventArgs>(this.taskPaneContainerUI_ShapeDragStart);
            this.taskPaneContainerUI.ShapeDragging += new System.EventHandler<Lantevex.ShapeChef.UI.ShapeLibraryTaskPane.Controls.DragDrop.DraggingEventArgs>(this.taskPaneContainerUI_ShapeDragging);
            this.taskPaneContainerUI.ShapeDrop += new System.EventHandler<Lantevex.ShapeChef.UI.ShapeLibraryTaskPane.Controls.DragDrop.ShapeDropEventArgs>(this.taskPaneContainerUI_ShapeDrop);
            this.taskPaneContainerUI.ShapeDoubleClick += new System.EventHandler<Lantevex.ShapeChef.Common.Utilities.ItemEventArgs<Lantevex.ShapeChef.Common.Model.ShapeLibrary.IShape>>(this.taskPaneContainerUI_ShapeDoubleClick);
            this.taskPaneContainerUI.OrderLinkClick += new System.EventHandler(this.taskPaneContainerUI_OrderLinkClick);
            this.taskPaneContainerUI.CanAddShapeChanged += new System.EventHandler(this.taskPaneContainerUI_CanAddShapeChanged);
            this.taskPaneContainerUI.CanImportShapesChanged += new System.EventHandler(this.taskPaneContainerUI_CanImportShapesChanged);
            this.taskPaneContainerUI.CanAddUserChanged += new System.EventHandler(this.taskPaneContainerUI_CanAddUserChanged);
            this.taskPaneContainerUI.ShowExpiredTrialMessage += new System.EventHandler(this.taskPaneContainerUI_ShowExpiredTrialMessage);
            this.taskPaneContainerUI.EditAccountClick += new System.EventHandler(this.taskPaneContainerUI_EditAccountClick);
            // 
            // TaskPaneContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.taskPaneContainerUI);
            this.Name = nameof(TaskPaneContainer);
            this.Size = new System.Drawing.Size(320, 600);
            this.ResumeLayout(false);
        }

        private Lantevex.ShapeChef.UI.ShapeLibraryTaskPane.ShapeLibraryTaskPane taskPaneContainerUI;
    }
}
