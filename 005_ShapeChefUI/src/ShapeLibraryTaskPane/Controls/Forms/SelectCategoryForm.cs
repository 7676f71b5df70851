/*
 * A modal dialog for choosing the category a new shape goes into. The constructor flattens the
 * category tree into a drop-down list, parents before children. It then selects the given
 * category, or the first top-level one when none is given. Each list entry wraps one category, and
 * its text is indented by the category's Depth so the nesting shows. The add and cancel buttons
 * close the dialog with OK or Cancel, and the caller then reads SelectedCategory.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Utilities;

namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.Forms
{
	public class SelectCategoryForm : Form
	{
		/// <summary>
		/// Initializes a new instance of this form.
		/// </summary>
		/// <param name="categories">List of categories in the current library</param>
		/// <param name="selectedCategory">Category that should be selected initially</param>
		public SelectCategoryForm(IEnumerable<ICategory> categories, ICategory selectedCategory)
		{
			// The controls must exist before LocalizeForm and LoadCombo touch them.
			InitializeComponent();
			LocalizeForm();
			LoadCombo(categories);
			if (selectedCategory != null)
			{
				SelectedCategory = selectedCategory;
			}
			// No category selected
			else if (categories.Count() > 0)
			{
				// Default to first category.
				SelectedCategory = categories.FirstOrDefault();
			}
		}


		#region Properties

		public ICategory SelectedCategory
		{
			get
			{
				CategoryComboItem ccItem = _cboCategories.SelectedItem as CategoryComboItem;
				// An empty selection gives null rather than throwing.
				if (ccItem != null)
				{
					return ccItem.Category;
				}
				return null;
			}
			set
			{
				if (value == null)
				{
					// Null is rejected, so the selection cannot be cleared through this setter.
					throw new ArgumentNullException("value");
				}
				// ICategory is an interface, so == compares references, and a matching category
				// has to be the very same object that was loaded.
				if (value != SelectedCategory)
				{
					foreach (object oItem in _cboCategories.Items)
					{
						CategoryComboItem ccItem = oItem as CategoryComboItem;
						// If value is not in the list, the loop ends without a match and the
						// current selection stays as it was.
						if ((ccItem != null) && (ccItem.Category == value))
						{
							_cboCategories.SelectedItem = ccItem;
							break;
						}
					}
				}
			}
		}

		#endregion


		#region Utility Methods

		/// <summary>
		/// Load given category list into combobox hierarchically.
		/// </summary>
		private static void LoadComboRecursive(KryptonComboBox combo, IEnumerable<ICategory> cats)
		{
			// This is a depth-first, preorder walk. For A with children A1 and A2, followed by B,
			// the list comes out as A, A1, A2, B.
			foreach (ICategory cat in cats)
			{
				combo.Items.Add(new CategoryComboItem(cat));
				LoadComboRecursive(combo, cat.Categories);
			}
		}

		/// <summary>
		/// Set user visible strings as localized strings that were loaded from
		/// a resource.
		/// </summary>
		private void LocalizeForm()
		{
			this.Text = Strings.SelectCategoryDialogTitle;
			_lblText.Text = Strings.SelectCategoryBody;
			_cmdAdd.Text = Strings.AddShapeButton;
			_cmdCancel.Text = Strings.CancelButton;
		}

		private void LoadCombo(IEnumerable<ICategory> cats)
		{
			// Clearing first means that loading a second time does not add the entries again.
			this._cboCategories.Items.Clear();
			LoadComboRecursive(this._cboCategories, cats);
		}

		#endregion


		#region Form Creation

		private System.ComponentModel.IContainer components = null;
		private KryptonPanel _pnlMain;
		private ScalingTableLayout _tlpOuter;
		private System.Windows.Forms.FlowLayoutPanel _flpButtons;
		private KryptonButton _cmdCancel;
		private KryptonButton _cmdAdd;
		private KryptonGroup _grpMain;
		private ScalingTableLayout _tlpMain;
		private AutoHeightLabel _lblText;
		private KryptonComboBox _cboCategories;

		/// <summary>
		/// Sets the bounds of the form, at least its MinimumSize (Mono's AutoSize layout skips that clamp).
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// Width and height are raised to MinimumSize here, so a width of 300 becomes 340.
			base.SetBoundsCore(x, y, Math.Max(width, this.MinimumSize.Width), Math.Max(height, this.MinimumSize.Height), specified);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._pnlMain = new KryptonPanel();
			this._tlpOuter = new ScalingTableLayout();
			this._flpButtons = new System.Windows.Forms.FlowLayoutPanel();
			this._cmdCancel = new KryptonButton();
			this._cmdAdd = new KryptonButton();
			this._grpMain = new KryptonGroup();
			this._tlpMain = new ScalingTableLayout();
			this._lblText = new AutoHeightLabel();
			this._cboCategories = new KryptonComboBox();
			((System.ComponentModel.ISupportInitialize)(this._pnlMain)).BeginInit();
			this._pnlMain.SuspendLayout();
			this._tlpOuter.SuspendLayout();
			this._flpButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._grpMain)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._grpMain.Panel)).BeginInit();
			this._grpMain.Panel.SuspendLayout();
			this._grpMain.SuspendLayout();
			this._tlpMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._cboCategories)).BeginInit();
			this.SuspendLayout();
			// 
			// _pnlMain
			//
			this._pnlMain.AutoSize = true;
			this._pnlMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._pnlMain.Controls.Add(this._tlpOuter);
			this._pnlMain.Dock = System.Windows.Forms.DockStyle.Top;
			this._pnlMain.Location = new System.Drawing.Point(0, 0);
			this._pnlMain.Name = "_pnlMain";
			this._pnlMain.Size = new System.Drawing.Size(334, 131);
			this._pnlMain.TabIndex = 0;
			// 
			// _tlpOuter
			//
			this._tlpOuter.AutoSize = true;
			this._tlpOuter.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._tlpOuter.BackColor = System.Drawing.Color.Transparent;
			this._tlpOuter.ColumnCount = 1;
			this._tlpOuter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tlpOuter.Controls.Add(this._flpButtons, 0, 1);
			this._tlpOuter.Controls.Add(this._grpMain, 0, 0);
			this._tlpOuter.Dock = System.Windows.Forms.DockStyle.Top;
			this._tlpOuter.Location = new System.Drawing.Point(0, 0);
			this._tlpOuter.Name = "_tlpOuter";
			this._tlpOuter.Padding = new System.Windows.Forms.Padding(9);
			this._tlpOuter.RowCount = 2;
			this._tlpOuter.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tlpOuter.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tlpOuter.Size = new System.Drawing.Size(334, 131);
			this._tlpOuter.TabIndex = 1;
			// 
			// _flpButtons
			//
			this._flpButtons.AutoSize = true;
			this._flpButtons.BackColor = System.Drawing.Color.Transparent;
			this._flpButtons.Controls.Add(this._cmdCancel);
			this._flpButtons.Controls.Add(this._cmdAdd);
			this._flpButtons.Dock = System.Windows.Forms.DockStyle.Top;
			this._flpButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this._flpButtons.Location = new System.Drawing.Point(12, 89);
			this._flpButtons.Name = "_flpButtons";
			this._flpButtons.Size = new System.Drawing.Size(310, 30);
			this._flpButtons.TabIndex = 6;
			this._flpButtons.WrapContents = false;
			// 
			// _cmdCancel
			//
			this._cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._cmdCancel.AutoSize = true;
			this._cmdCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cmdCancel.Location = new System.Drawing.Point(250, 3);
			this._cmdCancel.Name = "_cmdCancel";
			this._cmdCancel.Size = new System.Drawing.Size(57, 24);
			this._cmdCancel.StateCommon.Content.Padding = new System.Windows.Forms.Padding(6, -1, 6, -1);
			this._cmdCancel.TabIndex = 8;
			this._cmdCancel.Values.Text = "Cancel";
			// 
			// _cmdAdd
			//
			this._cmdAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._cmdAdd.AutoSize = true;
			this._cmdAdd.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._cmdAdd.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._cmdAdd.Location = new System.Drawing.Point(164, 3);
			this._cmdAdd.Name = "_cmdAdd";
			this._cmdAdd.Size = new System.Drawing.Size(80, 24);
			this._cmdAdd.StateCommon.Content.Padding = new System.Windows.Forms.Padding(6, -1, 6, -1);
			this._cmdAdd.TabIndex = 7;
			this._cmdAdd.Values.Text = "Add Shape";
			// 
			// _grpMain
			//
			this._grpMain.AutoSize = true;
			this._grpMain.Dock = System.Windows.Forms.DockStyle.Top;
			this._grpMain.Location = new System.Drawing.Point(12, 12);
			this._grpMain.Name = "_grpMain";
			this._grpMain.Panel.Controls.Add(this._tlpMain);
			this._grpMain.Panel.Padding = new System.Windows.Forms.Padding(6);
			this._grpMain.Size = new System.Drawing.Size(310, 71);
			this._grpMain.TabIndex = 2;
			// 
			// _tlpMain
			//
			this._tlpMain.AutoSize = true;
			this._tlpMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._tlpMain.BackColor = System.Drawing.Color.Transparent;
			this._tlpMain.ColumnCount = 1;
			this._tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tlpMain.Controls.Add(this._lblText, 0, 0);
			this._tlpMain.Controls.Add(this._cboCategories, 0, 1);
			this._tlpMain.Dock = System.Windows.Forms.DockStyle.Top;
			this._tlpMain.Location = new System.Drawing.Point(6, 6);
			this._tlpMain.Name = "_tlpMain";
			this._tlpMain.RowCount = 2;
			this._tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tlpMain.Size = new System.Drawing.Size(296, 57);
			this._tlpMain.TabIndex = 3;
			// 
			// _lblText
			//
			this._lblText.Dock = System.Windows.Forms.DockStyle.Top;
			this._lblText.Font = new System.Drawing.Font("Segoe UI", 9);
			this._lblText.ForeColor = System.Drawing.Color.FromArgb(30, 57, 91);
			this._lblText.Location = new System.Drawing.Point(3, 0);
			this._lblText.Name = "_lblText";
			this._lblText.Size = new System.Drawing.Size(290, 30);
			this._lblText.Text = "Select the category for the new shape:";
			// 
			// _cboCategories
			//
			this._cboCategories.Dock = System.Windows.Forms.DockStyle.Top;
			this._cboCategories.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cboCategories.DropDownWidth = 278;
			this._cboCategories.Location = new System.Drawing.Point(3, 33);
			this._cboCategories.Name = "_cboCategories";
			this._cboCategories.Size = new System.Drawing.Size(290, 21);
			this._cboCategories.StateCommon.Item.Content.ShortText.Prefix = PaletteTextHotkeyPrefix.No;
			this._cboCategories.TabIndex = 5;
			// 
			// SelectCategoryForm
			//
			this.AcceptButton = this._cmdAdd;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this._cmdCancel;
			this.ClientSize = new System.Drawing.Size(334, 148);
			this.ControlBox = false;
			this.Controls.Add(this._pnlMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(340, 39);
			this.Name = "SelectCategoryForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Category";
			((System.ComponentModel.ISupportInitialize)(this._pnlMain)).EndInit();
			this._pnlMain.ResumeLayout(false);
			this._pnlMain.PerformLayout();
			this._tlpOuter.ResumeLayout(false);
			this._tlpOuter.PerformLayout();
			this._flpButtons.ResumeLayout(false);
			this._flpButtons.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._grpMain.Panel)).EndInit();
			this._grpMain.Panel.ResumeLayout(false);
			this._grpMain.Panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._grpMain)).EndInit();
			this._grpMain.ResumeLayout(false);
			this._tlpMain.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._cboCategories)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion


		#region Private Classes

		/// <summary>
		/// Class used to inherit a string representation of the category instance for
		/// consumption by combobox.
		/// </summary>
		private sealed class CategoryComboItem
		{
			/// <summary>
			/// Initializes a new instance of CategoryComboItem.
			/// </summary>
			/// <param name="category">Category to display in combobox.</param>
			public CategoryComboItem(ICategory category)
			{
				// Rejecting null here means ToString and Category never have to handle a missing
				// category.
				if (category == null)
				{
					throw new ArgumentNullException("category");
				}
				m_Category = category;
			}

			/// <summary>
			/// Returns string representation of category for display in combobox.
			/// </summary>
			public override string ToString()
			{
				// The indent is one space per level: a category at Depth 2 named "Icons" shows as
				// "  Icons".
				string sPrefix = new string(' ', m_Category.Depth);
				return sPrefix + m_Category.Name;
			}

			/// <summary>
			/// Retrieves ICategory object that this item derived from.
			/// </summary>
			public ICategory Category
			{
				get { return m_Category; }
			}

			private ICategory m_Category;
		}

		#endregion
	}
}
