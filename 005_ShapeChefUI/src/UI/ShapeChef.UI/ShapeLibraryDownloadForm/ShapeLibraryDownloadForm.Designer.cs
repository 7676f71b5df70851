using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.ShapeChef.UI.ShapeLibraryDownloadForm.Controls;
using Lantevex.ShapeChef.UI.ShapeLibraryDownloadForm.Controls.WebBrowser;

namespace Lantevex.ShapeChef.UI.ShapeLibraryDownloadForm
{
    partial class ShapeLibraryDownloadForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.splitContainer = new KryptonSplitContainer();
            this.closePanel = new KryptonGroup();
            this.bottomBorderEdge = new KryptonBorderEdge();
            this.rightBorderEdge = new KryptonBorderEdge();
            this.leftBorderEdge = new KryptonBorderEdge();
            this.topBorderEdge = new KryptonBorderEdge();
            this.buttonPanel = new KryptonPanel();
            this.buttonFlowLayoutPanel = new FlowLayoutPanel();
            this.closeButton = new KryptonButton();
            this.mainPanel = new KryptonPanel();
            this.searchTableLayoutPanel = new BufferedTableLayoutPanel();
            this.searchPanel = new SearchBox();
            this.shapeLibraryListView = new ShapeLibraryListView();
            this.downloadButtonsTableLayoutPanel = new BufferedTableLayoutPanel();
            this.downloadStateLabel = new KryptonWrapLabel();
            this.abortButton = new KryptonButton();
            this.continuePanel = new FlowLayoutPanel();
            this.continueButton = new KryptonButton();
            this.continueBrowsingButton = new KryptonButton();
            this.retryButton = new KryptonButton();
            this.categoryWebBrowser = new CategoryWebBrowser();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer.Panel1)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer.Panel2)).BeginInit();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.closePanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.closePanel.Panel)).BeginInit();
            this.closePanel.Panel.SuspendLayout();
            this.closePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonPanel)).BeginInit();
            this.buttonPanel.SuspendLayout();
            this.buttonFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainPanel)).BeginInit();
            this.mainPanel.SuspendLayout();
            this.searchTableLayoutPanel.SuspendLayout();
            this.downloadButtonsTableLayoutPanel.SuspendLayout();
            this.continuePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Cursor = Cursors.Default;
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.FixedPanel = FixedPanel.Panel1;
            this.splitContainer.Location = new Point(3, 3);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.searchTableLayoutPanel);
            this.splitContainer.Panel1MinSize = 100;
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.closePanel);
            this.splitContainer.Panel2.Controls.Add(this.categoryWebBrowser);
            this.splitContainer.Panel2.Controls.Add(this.bottomBorderEdge);
            this.splitContainer.Panel2.Controls.Add(this.rightBorderEdge);
            this.splitContainer.Panel2.Controls.Add(this.leftBorderEdge);
            this.splitContainer.Panel2.Controls.Add(this.topBorderEdge);
            this.splitContainer.Panel2.Padding = new Padding(1, 3, 3, 3);
            this.splitContainer.Panel2MinSize = 200;
            this.splitContainer.Size = new Size(898, 465);
            this.splitContainer.SplitterDistance = 257;
            this.splitContainer.TabIndex = 1;
            // 
            // closePanel
            // 
            this.closePanel.Dock = DockStyle.Fill;
            this.closePanel.Location = new Point(2, 4);
            this.closePanel.Name = "closePanel";
            // 
            // closePanel.Panel
            // 
            this.closePanel.Panel.Controls.Add(this.downloadButtonsTableLayoutPanel);
            this.closePanel.Panel.SizeChanged += (sender, e) => this.RepositionCloseButton();
            this.closePanel.Size = new Size(630, 457);
            this.closePanel.StateCommon.Border.Draw = InheritBool.False;
            this.closePanel.StateCommon.Border.DrawBorders = PaletteDrawBorders.All;
            this.closePanel.TabIndex = 5;
            this.closePanel.Visible = false;
            // 
            // bottomBorderEdge
            // 
            this.bottomBorderEdge.BorderStyle = PaletteBorderStyle.InputControlStandalone;
            this.bottomBorderEdge.Dock = DockStyle.Bottom;
            this.bottomBorderEdge.Location = new Point(2, 461);
            this.bottomBorderEdge.Name = "bottomBorderEdge";
            this.bottomBorderEdge.Size = new Size(630, 1);
            this.bottomBorderEdge.Text = "kryptonBorderEdge1";
            // 
            // rightBorderEdge
            // 
            this.rightBorderEdge.BorderStyle = PaletteBorderStyle.InputControlStandalone;
            this.rightBorderEdge.Dock = DockStyle.Right;
            this.rightBorderEdge.Location = new Point(632, 4);
            this.rightBorderEdge.Name = "rightBorderEdge";
            this.rightBorderEdge.Orientation = Orientation.Vertical;
            this.rightBorderEdge.Size = new Size(1, 458);
            this.rightBorderEdge.Text = "kryptonBorderEdge1";
            // 
            // leftBorderEdge
            // 
            this.leftBorderEdge.BorderStyle = PaletteBorderStyle.InputControlStandalone;
            this.leftBorderEdge.Dock = DockStyle.Left;
            this.leftBorderEdge.Location = new Point(1, 4);
            this.leftBorderEdge.Name = "leftBorderEdge";
            this.leftBorderEdge.Orientation = Orientation.Vertical;
            this.leftBorderEdge.Size = new Size(1, 458);
            this.leftBorderEdge.Text = "kryptonBorderEdge1";
            // 
            // topBorderEdge
            // 
            this.topBorderEdge.BorderStyle = PaletteBorderStyle.InputControlStandalone;
            this.topBorderEdge.Dock = DockStyle.Top;
            this.topBorderEdge.Location = new Point(1, 3);
            this.topBorderEdge.Name = "topBorderEdge";
            this.topBorderEdge.Size = new Size(632, 1);
            this.topBorderEdge.Text = "kryptonBorderEdge1";
            // 
            // buttonPanel
            // 
            this.buttonPanel.AutoSize = true;
            this.buttonPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.buttonPanel.Controls.Add(this.buttonFlowLayoutPanel);
            this.buttonPanel.Dock = DockStyle.Bottom;
            this.buttonPanel.Location = new Point(3, 468);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new Size(898, 30);
            this.buttonPanel.TabIndex = 13;
            // 
            // buttonFlowLayoutPanel
            // 
            this.buttonFlowLayoutPanel.AutoSize = true;
            this.buttonFlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.buttonFlowLayoutPanel.BackColor = Color.Transparent;
            this.buttonFlowLayoutPanel.Controls.Add(this.closeButton);
            this.buttonFlowLayoutPanel.Dock = DockStyle.Fill;
            this.buttonFlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            this.buttonFlowLayoutPanel.Location = new Point(0, 0);
            this.buttonFlowLayoutPanel.Name = "buttonFlowLayoutPanel";
            this.buttonFlowLayoutPanel.Size = new Size(898, 30);
            this.buttonFlowLayoutPanel.TabIndex = 14;
            // 
            // closeButton
            // 
            this.closeButton.AutoSize = true;
            this.closeButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.closeButton.DialogResult = DialogResult.Cancel;
            this.closeButton.Location = new Point(845, 3);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new Size(50, 24);
            this.closeButton.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
            this.closeButton.TabIndex = 15;
            this.closeButton.Values.Text = "Close";
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.splitContainer);
            this.mainPanel.Controls.Add(this.buttonPanel);
            this.mainPanel.Dock = DockStyle.Fill;
            this.mainPanel.Location = new Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Padding = new Padding(3);
            this.mainPanel.Size = new Size(904, 501);
            this.mainPanel.TabIndex = 0;
            // 
            // searchTableLayoutPanel
            // 
            this.searchTableLayoutPanel.BackColor = Color.Transparent;
            this.searchTableLayoutPanel.ColumnCount = 1;
            this.searchTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.searchTableLayoutPanel.Controls.Add(this.searchPanel, 0, 0);
            this.searchTableLayoutPanel.Controls.Add(this.shapeLibraryListView, 0, 1);
            this.searchTableLayoutPanel.Dock = DockStyle.Fill;
            this.searchTableLayoutPanel.Location = new Point(0, 0);
            this.searchTableLayoutPanel.Name = "searchTableLayoutPanel";
            this.searchTableLayoutPanel.RowCount = 2;
            this.searchTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.searchTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.searchTableLayoutPanel.Size = new Size(257, 465);
            this.searchTableLayoutPanel.TabIndex = 2;
            // 
            // searchPanel
            // 
            this.searchPanel.DefaultText = "Search";
            this.searchPanel.Dock = DockStyle.Top;
            this.searchPanel.Location = new Point(3, 3);
            this.searchPanel.Margin = new Padding(3, 3, 1, 0);
            this.searchPanel.Name = "searchPanel";
            this.searchPanel.Size = new Size(253, 21);
            this.searchPanel.StateCommon.Content.Color1 = Color.FromArgb(168, 168, 168);
            this.searchPanel.StateCommon.Content.Font = new Font("Segoe UI", 9F, FontStyle.Italic);
            this.searchPanel.TabIndex = 3;
            this.searchPanel.TextChanged += new EventHandler(this.OnSearchTextChanged);
            // 
            // shapeLibraryListView
            // 
            this.shapeLibraryListView.BackColor = SystemColors.Window;
            this.shapeLibraryListView.Dock = DockStyle.Fill;
            this.shapeLibraryListView.Filter = String.Empty;
            this.shapeLibraryListView.Location = new Point(3, 27);
            this.shapeLibraryListView.Margin = new Padding(3, 3, 1, 3);
            this.shapeLibraryListView.Model = null;
            this.shapeLibraryListView.Name = "shapeLibraryListView";
            this.shapeLibraryListView.ShowBorder = true;
            this.shapeLibraryListView.Size = new Size(253, 435);
            this.shapeLibraryListView.TabIndex = 4;
            this.shapeLibraryListView.Text = "shapeLibraryListView";
            // 
            // downloadButtonsTableLayoutPanel
            // 
            this.downloadButtonsTableLayoutPanel.AutoSize = true;
            this.downloadButtonsTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.downloadButtonsTableLayoutPanel.BackColor = Color.Transparent;
            this.downloadButtonsTableLayoutPanel.ColumnCount = 1;
            this.downloadButtonsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.downloadButtonsTableLayoutPanel.Controls.Add(this.downloadStateLabel, 0, 0);
            this.downloadButtonsTableLayoutPanel.Controls.Add(this.abortButton, 0, 1);
            this.downloadButtonsTableLayoutPanel.Controls.Add(this.continuePanel, 0, 2);
            this.downloadButtonsTableLayoutPanel.Controls.Add(this.retryButton, 0, 3);
            this.downloadButtonsTableLayoutPanel.Location = new Point(204, 153);
            this.downloadButtonsTableLayoutPanel.Name = "downloadButtonsTableLayoutPanel";
            this.downloadButtonsTableLayoutPanel.RowCount = 4;
            this.downloadButtonsTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.downloadButtonsTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.downloadButtonsTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.downloadButtonsTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.downloadButtonsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.downloadButtonsTableLayoutPanel.Size = new Size(207, 126);
            this.downloadButtonsTableLayoutPanel.TabIndex = 7;
            this.downloadButtonsTableLayoutPanel.SizeChanged += (sender, e) => this.RepositionCloseButton();
            // 
            // downloadStateLabel
            // 
            this.downloadStateLabel.Anchor = AnchorStyles.None;
            this.downloadStateLabel.Font = new Font("Segoe UI", 9F);
            this.downloadStateLabel.ForeColor = Color.FromArgb(30, 57, 91);
            this.downloadStateLabel.Location = new Point(27, 3);
            this.downloadStateLabel.Margin = new Padding(3, 3, 3, 12);
            this.downloadStateLabel.Name = "downloadStateLabel";
            this.downloadStateLabel.Padding = new Padding(3);
            this.downloadStateLabel.Size = new Size(153, 21);
            this.downloadStateLabel.Text = "Downloading...";
            this.downloadStateLabel.TextAlign = ContentAlignment.TopCenter;
            // 
            // abortButton
            // 
            this.abortButton.Anchor = AnchorStyles.None;
            this.abortButton.AutoSize = true;
            this.abortButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.abortButton.Location = new Point(83, 39);
            this.abortButton.Name = "abortButton";
            this.abortButton.Size = new Size(41, 24);
            this.abortButton.TabIndex = 8;
            this.abortButton.Values.Text = "Abort";
            this.abortButton.Click += new EventHandler(this.OnAbortButtonClick);
            // 
            // continuePanel
            // 
            this.continuePanel.Anchor = AnchorStyles.None;
            this.continuePanel.AutoSize = true;
            this.continuePanel.Controls.Add(this.continueButton);
            this.continuePanel.Controls.Add(this.continueBrowsingButton);
            this.continuePanel.Location = new Point(0, 66);
            this.continuePanel.Margin = new Padding(0);
            this.continuePanel.Name = "continuePanel";
            this.continuePanel.Size = new Size(207, 30);
            this.continuePanel.TabIndex = 9;
            this.continuePanel.Visible = false;
            this.continuePanel.WrapContents = false;
            // 
            // continueButton
            // 
            this.continueButton.Anchor = AnchorStyles.None;
            this.continueButton.AutoSize = true;
            this.continueButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.continueButton.Location = new Point(3, 3);
            this.continueButton.Name = "continueButton";
            this.continueButton.Size = new Size(82, 24);
            this.continueButton.TabIndex = 10;
            this.continueButton.Values.Text = "Show shapes";
            this.continueButton.Click += new EventHandler(this.OnContinueButtonClick);
            // 
            // continueBrowsingButton
            // 
            this.continueBrowsingButton.Anchor = AnchorStyles.None;
            this.continueBrowsingButton.AutoSize = true;
            this.continueBrowsingButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.continueBrowsingButton.Location = new Point(91, 3);
            this.continueBrowsingButton.Name = "continueBrowsingButton";
            this.continueBrowsingButton.Size = new Size(113, 24);
            this.continueBrowsingButton.TabIndex = 11;
            this.continueBrowsingButton.Values.Text = "Continue browsing";
            this.continueBrowsingButton.Click += (sender, e) => this.SetContentPanelVisibility(false);
            // 
            // retryButton
            // 
            this.retryButton.Anchor = AnchorStyles.None;
            this.retryButton.AutoSize = true;
            this.retryButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.retryButton.Location = new Point(73, 99);
            this.retryButton.Name = "retryButton";
            this.retryButton.Size = new Size(60, 24);
            this.retryButton.TabIndex = 12;
            this.retryButton.Values.Text = "Continue";
            this.retryButton.Visible = false;
            this.retryButton.Click += (sender, e) => this.SetContentPanelVisibility(false);
            // 
            // categoryWebBrowser
            // 
            this.categoryWebBrowser.AllowWebBrowserDrop = false;
            this.categoryWebBrowser.Dock = DockStyle.Fill;
            this.categoryWebBrowser.IsWebBrowserContextMenuEnabled = false;
            this.categoryWebBrowser.Location = new Point(2, 4);
            this.categoryWebBrowser.MinimumSize = new Size(20, 20);
            this.categoryWebBrowser.Model = null;
            this.categoryWebBrowser.Name = "categoryWebBrowser";
            this.categoryWebBrowser.ScriptErrorsSuppressed = true;
            this.categoryWebBrowser.Size = new Size(630, 457);
            this.categoryWebBrowser.TabIndex = 6;
            this.categoryWebBrowser.WebBrowserShortcutsEnabled = false;
            this.categoryWebBrowser.DownloadClick += new EventHandler(this.OnDownloadButtonClick);
            // 
            // ShapeLibraryDownloadForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.ClientSize = new Size(904, 501);
            this.Controls.Add(this.mainPanel);
            this.MinimumSize = new Size(600, 400);
            this.Name = "ShapeLibraryDownloadForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Download Shapes";
            this.FormClosed += (sender, e) =>
            {
                this.AbortDownload();
                this.SetContentPanelVisibility(false);
            };
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer.Panel1)).EndInit();
            this.splitContainer.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer.Panel2)).EndInit();
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.closePanel.Panel)).EndInit();
            this.closePanel.Panel.ResumeLayout(false);
            this.closePanel.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.closePanel)).EndInit();
            this.closePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.buttonPanel)).EndInit();
            this.buttonPanel.ResumeLayout(false);
            this.buttonPanel.PerformLayout();
            this.buttonFlowLayoutPanel.ResumeLayout(false);
            this.buttonFlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainPanel)).EndInit();
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.searchTableLayoutPanel.ResumeLayout(false);
            this.searchTableLayoutPanel.PerformLayout();
            this.downloadButtonsTableLayoutPanel.ResumeLayout(false);
            this.downloadButtonsTableLayoutPanel.PerformLayout();
            this.continuePanel.ResumeLayout(false);
            this.continuePanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private KryptonSplitContainer splitContainer;
        private SearchBox searchPanel;
        private ShapeLibraryListView shapeLibraryListView;
        private KryptonBorderEdge bottomBorderEdge;
        private KryptonBorderEdge rightBorderEdge;
        private KryptonBorderEdge leftBorderEdge;
        private KryptonBorderEdge topBorderEdge;
        private KryptonPanel buttonPanel;
        private FlowLayoutPanel buttonFlowLayoutPanel;
        private KryptonButton closeButton;
        private KryptonPanel mainPanel;
        private CategoryWebBrowser categoryWebBrowser;
        private KryptonGroup closePanel;
        private FlowLayoutPanel continuePanel;
        private KryptonButton continueButton;
        private KryptonButton continueBrowsingButton;
        private KryptonButton abortButton;
        private KryptonWrapLabel downloadStateLabel;
        private KryptonButton retryButton;
        private BufferedTableLayoutPanel searchTableLayoutPanel;
        private BufferedTableLayoutPanel downloadButtonsTableLayoutPanel;
    }
}
