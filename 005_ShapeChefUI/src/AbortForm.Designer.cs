using System.ComponentModel;
using ComponentFactory.Krypton.Toolkit;

partial class AbortForm
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    private KryptonGroup grpMain;
    private ScalingTableLayout tblLayout;
    private KryptonButton cmdAbort;
    private KryptonWrapLabel lblMessage;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.grpMain = new ComponentFactory.Krypton.Toolkit.KryptonGroup();
        this.tblLayout = new ScalingTableLayout();
        this.cmdAbort = new ComponentFactory.Krypton.Toolkit.KryptonButton();
        this.lblMessage = new ComponentFactory.Krypton.Toolkit.KryptonWrapLabel();
        ((System.ComponentModel.ISupportInitialize)(this.grpMain)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.grpMain.Panel)).BeginInit();
        this.grpMain.Panel.SuspendLayout();
        this.grpMain.SuspendLayout();
        this.tblLayout.SuspendLayout();
        this.SuspendLayout();
        // 
        // grpMain
        // 
        this.grpMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.grpMain.Location = new System.Drawing.Point(0, 0);
        this.grpMain.Name = ResourceStringLoader.ResolveString(1602819482);
        // 
        // grpMain.Panel
        // 
        this.grpMain.Panel.Controls.Add(this.tblLayout);
        this.grpMain.Size = new System.Drawing.Size(265, 50);
        this.grpMain.TabIndex = 0;
        // 
        // tblLayout
        // 
        this.tblLayout.BackColor = System.Drawing.Color.Transparent;
        this.tblLayout.ColumnCount = 2;
        this.tblLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblLayout.Controls.Add(this.cmdAbort, 0, 0);
        this.tblLayout.Controls.Add(this.lblMessage, 0, 0);
        this.tblLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblLayout.Location = new System.Drawing.Point(0, 0);
        this.tblLayout.Name = ResourceStringLoader.ResolveString(1602831570);
        this.tblLayout.RowCount = 1;
        this.tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblLayout.Size = new System.Drawing.Size(263, 48);
        this.tblLayout.TabIndex = 0;
        // 
        // cmdAbort
        // 
        this.cmdAbort.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.cmdAbort.AutoSize = true;
        this.cmdAbort.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.cmdAbort.Location = new System.Drawing.Point(219, 12);
        this.cmdAbort.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.cmdAbort.Name = ResourceStringLoader.ResolveString(1602822186);
        this.cmdAbort.Size = new System.Drawing.Size(41, 24);
        this.cmdAbort.TabIndex = 16;
        this.cmdAbort.Values.Text = ResourceStringLoader.ResolveString(1602818639);
        this.cmdAbort.Click += new System.EventHandler(this.cmdAbort_Click);
        // 
        // lblMessage
        // 
        this.lblMessage.AutoEllipsis = true;
        this.lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lblMessage.ForeColor = System.Drawing.Color.FromArgb(30, 57, 91);
        this.lblMessage.Location = new System.Drawing.Point(3, 0);
        this.lblMessage.Name = ResourceStringLoader.ResolveString(1602831520);
        this.lblMessage.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
        this.lblMessage.Size = new System.Drawing.Size(213, 48);
        this.lblMessage.Text = ResourceStringLoader.ResolveString(1602831536);
        this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // AbortForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(265, 50);
        this.ControlBox = false;
        this.Controls.Add(this.grpMain);
        this.Cursor = System.Windows.Forms.Cursors.AppStarting;
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = ResourceStringLoader.ResolveString(1602831507);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.Text = ResourceStringLoader.ResolveString(1602831479);
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AbortForm_FormClosing);
        ((System.ComponentModel.ISupportInitialize)(this.grpMain.Panel)).EndInit();
        this.grpMain.Panel.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.grpMain)).EndInit();
        this.grpMain.ResumeLayout(false);
        this.tblLayout.ResumeLayout(false);
        this.tblLayout.PerformLayout();
        this.ResumeLayout(false);
    }

    #endregion
}
