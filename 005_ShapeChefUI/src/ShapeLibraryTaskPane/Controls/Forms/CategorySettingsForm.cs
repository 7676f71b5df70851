/*
 * A modal WinForms dialog for editing a shape category: the caller fills the controls through the
 * Set* methods, shows the form, and reads the results back through the Get* methods, which trim
 * text and normalize tags. Two flags, internet availability and admin rights, decide which rows of
 * the settings table are visible, and a read-only mode locks every editor while keeping OK as the
 * only way out. Icon and screenshot images either come from the caller or are loaded from disk by
 * clicking the picture boxes. The form disposes a loaded image itself but leaves a caller-supplied
 * one alone, and tracks which case applies with a pair of flags.
 */
using ComponentFactory.Krypton.Toolkit;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.UI.Common.Controls;
using Lantevex.QuataTor.UI.Common.Utilities;

namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls.Forms
{
    internal sealed class CategorySettingsForm : AutoScalableForm
    {
        /// <summary>
        /// Passed to Utils.SetThreadDpiAwarenessContext only while the image file dialog is open;
        /// the value matches the Windows per-monitor-aware-v2 context.
        /// </summary>
        private const int DpiAwarenessContextPerMonitorAwareV2 = -4;

        /// <summary>
        /// Both flags start true but the constructor overwrites them before the first
        /// UpdateFieldVisibility call; together they gate the sharing rows.
        /// </summary>
        private bool fInternetAvailable = true;
        private bool fUserIsShapeChefAdmin = true;

        /// <summary>
        /// Set only through SetReadOnly, which compares against it so that repeated calls with the
        /// same value do nothing.
        /// </summary>
        private bool fReadOnly;

        /// <summary>
        /// Holds the full image returned by GetIconImage, while fIconPictureBox shows a scaled-down
        /// copy; fCategoryIconLoaded is true only when the image was loaded from a file by this
        /// form, and only then does the form dispose it.
        /// </summary>
        private Image fCategoryIconImage;
        private bool fCategoryIconLoaded;

        /// <summary>
        /// Same ownership rule as the icon: fCategoryScreenshotLoaded marks an image read from disk
        /// here, which the form disposes on replacement and in Dispose.
        /// </summary>
        private Image fCategoryScreenshotImage;
        private bool fCategoryScreenshotLoaded;

        /// <summary>
        /// Attached to the sort-key info picture box; it is not a child control, so its font scale
        /// is pushed manually and it is disposed explicitly.
        /// </summary>
        private InstantToolTip fSortKeyToolTip;

        private IContainer components;
        private KryptonPanel fKryptonPanel;
        private ScalingTableLayout fTablePanel;
        private FlowLayoutPanel fButtonsPanel;
        private KryptonButton fKryptonButtonCancel;
        private KryptonButton fKryptonButtonOk;
        private KryptonGroup fSettingsGroup;
        private ScalingTableLayout fSettingsTable;
        private KryptonGroup fScreenshotPictureBoxPanel;
        private PictureBox fScreenshotPictureBox;
        private KryptonLabel fKryptonLabelScreenshot;
        private KryptonGroup fIconPictureBoxPanel;
        private PictureBox fIconPictureBox;
        private KryptonLabel fKryptonLabelIcon;
        private Panel fCostDockHelper;
        private KryptonNumericUpDown fCostNumericUpDown;
        private KryptonLabel fKryptonLabelCost;
        private Panel fTrialShapesPerCategoryHelper;
        private KryptonNumericUpDown fTrialShapesPerCategoryNumericUpDown;
        private KryptonLabel fKryptonLabelTrialShapesPerCategory;
        private Panel fIsFeaturedHelper;
        private KryptonCheckBox fIsFeaturedCheckBox;
        private Panel fIsPublicHelper;
        private KryptonCheckBox fIsPublicCheckBox;
        private Panel fPaymentRequiredHelper;
        private KryptonCheckBox fPaymentRequiredCheckBox;
        private Panel fTagsHelper;
        private KryptonTextBox fTagsTextBox;
        private KryptonLabel fKryptonLabelTags;
        private Panel fDescriptionHelper;
        private KryptonTextBox fDescriptionTextBox;
        private KryptonLabel fKryptonLabelDescription;
        private Panel fLicenseLinkHelper;
        private KryptonTextBox fLicenseLinkTextBox;
        private KryptonLabel fKryptonLabelLicenseLink;
        private Panel fLicenseHelper;
        private KryptonTextBox fLicenseTextBox;
        private KryptonLabel fKryptonLabelLicense;
        private Panel fAuthorWebsiteHelper;
        private KryptonTextBox fAuthorWebsiteTextBox;
        private KryptonLabel fKryptonLabelAuthorWebsite;
        private Panel fAuthorHelper;
        private KryptonTextBox fAuthorTextBox;
        private KryptonLabel fKryptonLabelAuthor;
        private Panel fCategorySlugHelper;
        private KryptonTextBox fCategorySlugTextBox;
        private KryptonLabel fKryptonLabelCategorySlug;
        private Panel fSortKeyHelper;
        private KryptonTextBox fSortKeyTextBox;
        private ScalingTableLayout fSortKeyPanel;
        private PictureBox fSortKeyInfoPictureBox;
        private KryptonLabel fKryptonLabelSortKey;
        private Panel fSettingsHelper;
        private KryptonCheckBox fKryptonCheckBoxShowShapeNames;
        private Panel fComboIconSizeHelper;
        private KryptonComboBox fKryptonComboBoxShapeIconSize;
        private KryptonLabel fKryptonLabelShapeIconSize;
        private Panel fShapeLibraryNameHelper;
        private KryptonTextBox fShapeLibraryNameTextBox;
        private KryptonLabel fKryptonLabelName;
        private OpenFileDialog fImageOpenFileDialog;

        /// <summary>
        /// Overwrites the designer's literal texts with localized Strings, then stores the two
        /// visibility flags. UpdateFieldVisibility must run after the flags are stored, or the rows
        /// would reflect the true defaults instead of the arguments.
        /// </summary>
        public CategorySettingsForm(bool internetAvailable, bool userIsShapeChefAdmin)
        {
            InitializeComponent();

            Text = Strings.CategorySettingsDialogTitle;

            fKryptonLabelName.Text = Strings.NameLabel;
            fKryptonLabelShapeIconSize.Text = Strings.CategorySettingsShapeIconSizeLabel;

            fKryptonCheckBoxShowShapeNames.Text = Strings.CategorySettingsShowShapeNames;

            fSortKeyToolTip = new InstantToolTip(fSortKeyInfoPictureBox);
            fSortKeyToolTip.Body = Strings.SortKeyTooltipBody;
            fKryptonLabelSortKey.Text = Strings.CategorySettingsSortKeyLabel;

            fKryptonLabelCategorySlug.Text = Strings.CategorySettingsSlugLabel;
            fKryptonLabelAuthor.Text = Strings.CategorySettingsAuthorLabel;
            fKryptonLabelAuthorWebsite.Text = Strings.CategorySettingsAuthorWebsiteLabel;
            fKryptonLabelLicense.Text = Strings.CategorySettingsLicenseLabel;
            fKryptonLabelLicenseLink.Text = Strings.CategorySettingsLicenseLinkLabel;
            fKryptonLabelDescription.Text = Strings.CategorySettingsDescriptionLabel;
            fKryptonLabelTags.Text = Strings.TagsLabel;

            fPaymentRequiredCheckBox.Text = Strings.CategorySettingsPaymentRequired;
            fIsPublicCheckBox.Text = Strings.CategorySettingsIsPublic;
            fIsFeaturedCheckBox.Text = Strings.CategorySettingsIsFeatured;

            fKryptonLabelTrialShapesPerCategory.Text = Strings.CategorySettingsTrialShapesPerCategory;

            fKryptonLabelCost.Text = Strings.CategorySettingsCostLabel;

            fKryptonLabelIcon.Text = Strings.IconLabel;
            fKryptonLabelScreenshot.Text = Strings.CategorySettingsScreenshotLabel;

            fKryptonButtonOk.Text = Strings.OkButton;
            fKryptonButtonCancel.Text = Strings.CancelButton;

            fInternetAvailable = internetAvailable;
            fUserIsShapeChefAdmin = userIsShapeChefAdmin;

            UpdateFieldVisibility();

            // Forces a layout pass now that rows may have been hidden, so the auto-sized form
            // takes its final size before it is shown.
            this.PerformLayout();
            // Gives the name box the initial focus, since the name is the only field whose
            // emptiness disables OK.
            fShapeLibraryNameTextBox.Select();
        }

        public bool IsReadOnly()
        {
            return fReadOnly;
        }

        /// <summary>
        /// Toggles every editor together: text boxes become ReadOnly, so their text can still be
        /// selected and copied, while checkboxes, the combo and the trial-count spinner are
        /// disabled. The cost spinner uses ReadOnly instead, and the picture boxes lose their hand
        /// cursor because their click handlers also return early in this mode.
        /// </summary>
        public void SetReadOnly(bool readOnly)
        {
            // The early return keeps repeated calls from re-running the layout suspend and resume
            // pair.
            if (fReadOnly == readOnly)
            {
                return;
            }
            fReadOnly = readOnly;

            this.SuspendLayout();

            fShapeLibraryNameTextBox.ReadOnly = fReadOnly;
            fKryptonComboBoxShapeIconSize.Enabled = !fReadOnly;
            fKryptonCheckBoxShowShapeNames.Enabled = !fReadOnly;

            fSortKeyTextBox.ReadOnly = fReadOnly;
            fCategorySlugTextBox.ReadOnly = fReadOnly;
            fAuthorTextBox.ReadOnly = fReadOnly;
            fAuthorWebsiteTextBox.ReadOnly = fReadOnly;
            fLicenseTextBox.ReadOnly = fReadOnly;
            fLicenseLinkTextBox.ReadOnly = fReadOnly;
            fDescriptionTextBox.ReadOnly = fReadOnly;
            fTagsTextBox.ReadOnly = fReadOnly;

            fPaymentRequiredCheckBox.Enabled = !fReadOnly;
            fIsPublicCheckBox.Enabled = !fReadOnly;
            fIsFeaturedCheckBox.Enabled = !fReadOnly;

            fTrialShapesPerCategoryNumericUpDown.Enabled = !fReadOnly;

            fCostNumericUpDown.ReadOnly = fReadOnly;

            fIconPictureBox.Cursor = !fReadOnly ? Cursors.Hand : Cursors.Default;
            fScreenshotPictureBox.Cursor = !fReadOnly ? Cursors.Hand : Cursors.Default;

            // With Cancel hidden, Escape is routed to OK, whose click handler sets
            // DialogResult.OK, so a read-only dialog always closes as OK.
            fKryptonButtonCancel.Visible = !fReadOnly;
            this.CancelButton = fKryptonButtonCancel.Visible ? fKryptonButtonCancel : fKryptonButtonOk;

            this.ResumeLayout(true);
        }

        /// <summary>
        /// Reports fInternetAvailable; the setter below re-runs UpdateFieldVisibility only when the
        /// value actually changes.
        /// </summary>
        public bool GetShowCategoryFields()
        {
            return fInternetAvailable;
        }

        public void SetShowCategoryFields(bool value)
        {
            if (fInternetAvailable == value)
            {
                return;
            }
            fInternetAvailable = value;
            UpdateFieldVisibility();
        }

        /// <summary>
        /// Reports fUserIsShapeChefAdmin, which combines with fInternetAvailable to show the
        /// sharing rows.
        /// </summary>
        public bool GetShowDetailFields()
        {
            return fUserIsShapeChefAdmin;
        }

        public void SetShowDetailFields(bool value)
        {
            if (fUserIsShapeChefAdmin == value)
            {
                return;
            }
            fUserIsShapeChefAdmin = value;
            UpdateFieldVisibility();
        }

        /// <summary>
        /// Each text getter in this group trims leading and trailing whitespace, so "  Basic  "
        /// comes back as "Basic"; the setters store text unchanged.
        /// </summary>
        public string GetCategoryName()
        {
            return fShapeLibraryNameTextBox.Text.Trim();
        }

        public void SetCategoryName(string name)
        {
            fShapeLibraryNameTextBox.Text = name;
        }

        /// <summary>
        /// Maps the combo index onto ShapeIconSize in the order the designer adds the items (16,
        /// 32, 64, 96).
        /// </summary>
        public ShapeIconSize GetIconSize()
        {
            switch (fKryptonComboBoxShapeIconSize.SelectedIndex)
            {
                case 0:
                    return ShapeIconSize.Size16;
                case 1:
                    return ShapeIconSize.Size32;
                case 2:
                    return ShapeIconSize.Size64;
                case 3:
                    return ShapeIconSize.Size96;
                // Covers no selection (-1) and any index past the four items, so a cleared combo
                // reads back as Size32.
                default:
                    return ShapeIconSize.Size32;
            }
        }

        public void SetIconSize(ShapeIconSize value)
        {
            int selected;
            switch (value)
            {
                case ShapeIconSize.Size16:
                    selected = 0;
                    break;
                case ShapeIconSize.Size32:
                    selected = 1;
                    break;
                case ShapeIconSize.Size64:
                    selected = 2;
                    break;
                case ShapeIconSize.Size96:
                    selected = 3;
                    break;
                // An unrecognized size clears the selection, which GetIconSize then reports as
                // Size32.
                default:
                    selected = -1;
                    break;
            }
            fKryptonComboBoxShapeIconSize.SelectedIndex = selected;
        }

        public bool GetShowShapeNames()
        {
            return fKryptonCheckBoxShowShapeNames.Checked;
        }

        public void SetShowShapeNames(bool value)
        {
            fKryptonCheckBoxShowShapeNames.Checked = value;
        }

        public string GetSortKey()
        {
            return fSortKeyTextBox.Text.Trim();
        }

        public void SetSortKey(string sortKey)
        {
            fSortKeyTextBox.Text = sortKey;
        }

        public string GetSlug()
        {
            return fCategorySlugTextBox.Text.Trim();
        }

        public void SetSlug(string category)
        {
            fCategorySlugTextBox.Text = category;
        }

        public string GetAuthor()
        {
            return fAuthorTextBox.Text.Trim();
        }

        public void SetAuthor(string author)
        {
            fAuthorTextBox.Text = author;
        }

        public string GetAuthorWebsite()
        {
            return fAuthorWebsiteTextBox.Text.Trim();
        }

        public void SetAuthorWebsite(string authorWebsite)
        {
            fAuthorWebsiteTextBox.Text = authorWebsite;
        }

        public string GetLicense()
        {
            return fLicenseTextBox.Text.Trim();
        }

        public void SetLicense(string license)
        {
            fLicenseTextBox.Text = license;
        }

        public string GetLicenseLink()
        {
            return fLicenseLinkTextBox.Text.Trim();
        }

        public void SetLicenseLink(string licenseLink)
        {
            fLicenseLinkTextBox.Text = licenseLink;
        }

        public string GetDescription()
        {
            return fDescriptionTextBox.Text.Trim();
        }

        public void SetDescription(string description)
        {
            fDescriptionTextBox.Text = description;
        }

        /// <summary>
        /// Splits on commas, trims each piece, drops empty pieces and removes case-insensitive
        /// duplicates, keeping the first spelling. For example, " a, B ,,b, c " becomes "a, B, c",
        /// and an empty box yields an empty string.
        /// </summary>
        public string GetTags()
        {
            return string.Join(", ",
                fTagsTextBox.Text
                    .Split(',')
                    .Select(item => item.Trim())
                    .Where(value => !string.IsNullOrEmpty(value))
                    .Distinct(StringComparer.OrdinalIgnoreCase));
        }

        public void SetTags(string tags)
        {
            fTagsTextBox.Text = tags;
        }

        public bool GetPaymentRequired()
        {
            return fPaymentRequiredCheckBox.Checked;
        }

        public void SetPaymentRequired(bool value)
        {
            fPaymentRequiredCheckBox.Checked = value;
        }

        /// <summary>
        /// The designer gives this spinner two decimal places, an increment of one hundredth and a
        /// Maximum of 1000.
        /// </summary>
        public decimal GetCost()
        {
            return fCostNumericUpDown.Value;
        }

        public void SetCost(decimal cost)
        {
            fCostNumericUpDown.Value = cost;
        }

        /// <summary>
        /// Returns the stored full image, not the scaled copy in the picture box; callers can check
        /// IsIconImageOwned to learn whether the form will dispose it.
        /// </summary>
        public Image GetIconImage()
        {
            return fCategoryIconImage;
        }

        /// <summary>
        /// Replaces the shown icon, and the same steps apply to SetScreenshotImage. The old preview
        /// is always disposed, because the form created it with ScaleDownImage. The old stored
        /// image is disposed only if the form loaded it. The ownership flag is then cleared, so a
        /// caller-supplied image counts as not owned until a loader sets the flag again.
        /// </summary>
        public void SetIconImage(Image value)
        {
            if (fIconPictureBox.Image != null)
            {
                fIconPictureBox.Image.Dispose();
            }
            if (fCategoryIconLoaded && fCategoryIconImage != null)
            {
                fCategoryIconImage.Dispose();
            }
            fCategoryIconImage = value;
            fCategoryIconLoaded = false;
            if (fCategoryIconImage != null)
            {
                // The preview is fitted to the picture box size (32x32 in the designer), while the
                // stored value keeps its own size.
                fIconPictureBox.Image = Utils.ScaleDownImage(value, fIconPictureBox.Size);
            }
            else
            {
                fIconPictureBox.Image = null;
            }
        }

        /// <summary>
        /// True only after a successful file load through the icon picture box and before the next
        /// SetIconImage call.
        /// </summary>
        public bool IsIconImageOwned()
        {
            return fCategoryIconLoaded;
        }

        public Image GetScreenshotImage()
        {
            return fCategoryScreenshotImage;
        }

        /// <summary>
        /// Same steps as SetIconImage, against the screenshot picture box (72x48 in the designer).
        /// </summary>
        public void SetScreenshotImage(Image value)
        {
            if (fScreenshotPictureBox.Image != null)
            {
                fScreenshotPictureBox.Image.Dispose();
            }
            if (fCategoryScreenshotLoaded && fCategoryScreenshotImage != null)
            {
                fCategoryScreenshotImage.Dispose();
            }
            fCategoryScreenshotImage = value;
            fCategoryScreenshotLoaded = false;
            if (fCategoryScreenshotImage != null)
            {
                fScreenshotPictureBox.Image = Utils.ScaleDownImage(value, fScreenshotPictureBox.Size);
            }
            else
            {
                fScreenshotPictureBox.Image = null;
            }
        }

        public bool IsScreenshotImageOwned()
        {
            return fCategoryScreenshotLoaded;
        }

        public bool GetIsPublic()
        {
            return fIsPublicCheckBox.Checked;
        }

        public void SetIsPublic(bool value)
        {
            fIsPublicCheckBox.Checked = value;
        }

        public bool GetIsFeatured()
        {
            return fIsFeaturedCheckBox.Checked;
        }

        public void SetIsFeatured(bool value)
        {
            fIsFeaturedCheckBox.Checked = value;
        }

        /// <summary>
        /// The cast truncates, but the spinner has no decimal places set, so it holds whole numbers
        /// anyway.
        /// </summary>
        public int GetTrialShapesPerCategory()
        {
            return (int)fTrialShapesPerCategoryNumericUpDown.Value;
        }

        public void SetTrialShapesPerCategory(int value)
        {
            fTrialShapesPerCategoryNumericUpDown.Value = value;
        }

        /// <summary>
        /// Swaps the info icon for one rendered at the new scale factor. The old image is disposed
        /// only after the new one is assigned, so the picture box never holds a disposed image. The
        /// null check skips the swap when the picture box has not been created yet.
        /// </summary>
        protected override void InitImageResources(float newScaleFactor)
        {
            if (fSortKeyInfoPictureBox != null)
            {
                var previousImage = fSortKeyInfoPictureBox.Image;
                fSortKeyInfoPictureBox.Image = Lantevex.QuataTor.UI.Resources.Resources.InfoIcon(newScaleFactor);
                if (previousImage != null)
                {
                    previousImage.Dispose();
                }
            }
            base.InitImageResources(newScaleFactor);
        }

        /// <summary>
        /// Forwards the scale to the tooltip before the base class reacts to the change.
        /// </summary>
        protected override void OnFontSizeScaleFactorChanged()
        {
            fSortKeyToolTip.FontSizeScaleFactor = FontSizeScaleFactor;
            base.OnFontSizeScaleFactorChanged();
        }

        /// <summary>
        /// Each sharing field is a label in column 0 plus a helper panel in column 1. Hiding both
        /// lets the auto-sized table collapse the row, and the layout is suspended so the rows
        /// collapse in a single pass.
        /// </summary>
        private void UpdateFieldVisibility()
        {
            this.SuspendLayout();

            // Sharing rows need both flags; for example, with internet available but no admin
            // rights, only the name, icon size, show-names, sort-key and trial-count rows remain.
            var showSharingSettings = fInternetAvailable && fUserIsShapeChefAdmin;

            fKryptonLabelCategorySlug.Visible = showSharingSettings;
            fCategorySlugHelper.Visible = showSharingSettings;
            fKryptonLabelAuthor.Visible = showSharingSettings;
            fAuthorHelper.Visible = showSharingSettings;
            fKryptonLabelAuthorWebsite.Visible = showSharingSettings;
            fAuthorWebsiteHelper.Visible = showSharingSettings;
            fKryptonLabelLicense.Visible = showSharingSettings;
            fLicenseHelper.Visible = showSharingSettings;
            fKryptonLabelLicenseLink.Visible = showSharingSettings;
            fLicenseLinkHelper.Visible = showSharingSettings;
            fKryptonLabelDescription.Visible = showSharingSettings;
            fDescriptionHelper.Visible = showSharingSettings;
            fKryptonLabelTags.Visible = showSharingSettings;
            fTagsHelper.Visible = showSharingSettings;
            fPaymentRequiredHelper.Visible = showSharingSettings;
            fIsPublicHelper.Visible = showSharingSettings;
            fIsFeaturedHelper.Visible = showSharingSettings;
            // The trial-count row depends only on internet availability, unlike every other row
            // here.
            fKryptonLabelTrialShapesPerCategory.Visible = fInternetAvailable;
            fTrialShapesPerCategoryHelper.Visible = fInternetAvailable;
            fKryptonLabelCost.Visible = showSharingSettings;
            fCostDockHelper.Visible = showSharingSettings;
            fKryptonLabelIcon.Visible = showSharingSettings;
            fIconPictureBoxPanel.Visible = showSharingSettings;
            fKryptonLabelScreenshot.Visible = showSharingSettings;
            fScreenshotPictureBoxPanel.Visible = showSharingSettings;

            this.ResumeLayout(true);
        }

        /// <summary>
        /// Opens the image dialog and loads the chosen file as the icon, and does nothing in
        /// read-only mode. A cancelled dialog leaves the current image untouched.
        /// </summary>
        private void fIconPictureBox_Click(object sender, EventArgs e)
        {
            if (fReadOnly)
            {
                return;
            }

            DialogResult result;
            // The thread's DPI awareness is switched only for the dialog's lifetime; the finally
            // block restores it even if ShowDialog throws. A zero return is treated as nothing to
            // restore.
            var previousDpiThreadValue = Utils.SetThreadDpiAwarenessContext(DpiAwarenessContextPerMonitorAwareV2);
            try
            {
                result = fImageOpenFileDialog.ShowDialog(this);
            }
            finally
            {
                if (previousDpiThreadValue != 0)
                {
                    Utils.SetThreadDpiAwarenessContext(previousDpiThreadValue);
                }
            }
            if (result == DialogResult.OK)
            {
                try
                {
                    LoadCategoryIconImageFile(fImageOpenFileDialog.FileName);
                }
                catch (Exception ex)
                {
                    // A failed load is logged and reported, and the previous icon stays, because
                    // SetIconImage is reached only after Image.FromFile succeeds.
                    Logger.Error("Failed to load category icon image.", ex);
                    Dialogs.ShowErrorMessageBox(Strings.LoadImageFailure, string.Empty);
                }
            }
        }

        /// <summary>
        /// Mirrors the icon click handler, but routes the chosen file to
        /// LoadCategoryScreenshotImageFile.
        /// </summary>
        private void fScreenshotPictureBox_Click(object sender, EventArgs e)
        {
            if (fReadOnly)
            {
                return;
            }

            DialogResult result;
            var previousDpiThreadValue = Utils.SetThreadDpiAwarenessContext(DpiAwarenessContextPerMonitorAwareV2);
            try
            {
                result = fImageOpenFileDialog.ShowDialog(this);
            }
            finally
            {
                if (previousDpiThreadValue != 0)
                {
                    Utils.SetThreadDpiAwarenessContext(previousDpiThreadValue);
                }
            }
            if (result == DialogResult.OK)
            {
                try
                {
                    LoadCategoryScreenshotImageFile(fImageOpenFileDialog.FileName);
                }
                catch (Exception ex)
                {
                    Logger.Error("Failed to load category screenshot image.", ex);
                    Dialogs.ShowErrorMessageBox(Strings.LoadImageFailure, string.Empty);
                }
            }
        }

        /// <summary>
        /// The file image is disposed when the using block ends, so what is kept is the
        /// 96x96-bounded result of ScaleDownImage.
        /// </summary>
        private void LoadCategoryIconImageFile(string fileName)
        {
            using (var image = Image.FromFile(fileName))
            {
                SetIconImage(Utils.ScaleDownImage(image, new Size(96, 96)));
            }
            // Must come after SetIconImage, which clears the flag; setting it earlier would leave
            // a form-created image marked as not owned.
            fCategoryIconLoaded = true;
        }

        /// <summary>
        /// Unlike the icon, the screenshot is stored as read from the file, without a size cap;
        /// only its preview is scaled. The flag is set after the setter for the same reason as in
        /// the icon loader.
        /// </summary>
        private void LoadCategoryScreenshotImageFile(string fileName)
        {
            SetScreenshotImage(Image.FromFile(fileName));
            fCategoryScreenshotLoaded = true;
        }

        /// <summary>
        /// The OK button has no DialogResult in the designer, so this handler is what closes the
        /// modal dialog as OK.
        /// </summary>
        private void OnOkButtonClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// OK is enabled only while the name has a non-whitespace character; this runs only when
        /// the text changes, so SetCategoryName is what triggers it for the initial value.
        /// </summary>
        private void fShapeLibraryNameTextBox_TextChanged(object sender, EventArgs e)
        {
            fKryptonButtonOk.Enabled = fShapeLibraryNameTextBox.Text.Trim().Length > 0;
        }

        /// <summary>
        /// Releases the designer container and the tooltip. Stored images are disposed only when
        /// this form loaded them; caller-supplied images are left to the caller.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                if (fSortKeyToolTip != null)
                {
                    fSortKeyToolTip.Dispose();
                    fSortKeyToolTip = null;
                }
                if (fCategoryIconLoaded && fCategoryIconImage != null)
                {
                    fCategoryIconImage.Dispose();
                    fCategoryIconImage = null;
                }
                if (fCategoryScreenshotLoaded && fCategoryScreenshotImage != null)
                {
                    fCategoryScreenshotImage.Dispose();
                    fCategoryScreenshotImage = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a 19-row settings table with labels in column 0 and editors wrapped in helper
        /// panels in column 1, which UpdateFieldVisibility hides row by row. The slug box filters
        /// its text on every change, removing any character that is not a letter, digit,
        /// underscore, dot or hyphen. It moves the caret back by the number of characters removed:
        /// "ab c" with the caret at 4 becomes "abc" with the caret at 3.
        /// </summary>
        private void InitializeComponent()
        {
            fKryptonPanel = new KryptonPanel();
            fTablePanel = new ScalingTableLayout();
            fButtonsPanel = new FlowLayoutPanel();
            fKryptonButtonCancel = new KryptonButton();
            fKryptonButtonOk = new KryptonButton();
            fSettingsGroup = new KryptonGroup();
            fSettingsTable = new PaletteBackgroundControl();
            fScreenshotPictureBoxPanel = new KryptonGroup();
            fScreenshotPictureBox = new PictureBox();
            fKryptonLabelScreenshot = new KryptonLabel();
            fIconPictureBoxPanel = new KryptonGroup();
            fIconPictureBox = new PictureBox();
            fKryptonLabelIcon = new KryptonLabel();
            fCostDockHelper = new Panel();
            fCostNumericUpDown = new KryptonNumericUpDown();
            fKryptonLabelCost = new KryptonLabel();
            fTrialShapesPerCategoryHelper = new Panel();
            fTrialShapesPerCategoryNumericUpDown = new KryptonNumericUpDown();
            fKryptonLabelTrialShapesPerCategory = new KryptonLabel();
            fIsFeaturedHelper = new Panel();
            fIsFeaturedCheckBox = new KryptonCheckBox();
            fIsPublicHelper = new Panel();
            fIsPublicCheckBox = new KryptonCheckBox();
            fPaymentRequiredHelper = new Panel();
            fPaymentRequiredCheckBox = new KryptonCheckBox();
            fTagsHelper = new Panel();
            fTagsTextBox = new KryptonTextBox();
            fKryptonLabelTags = new KryptonLabel();
            fDescriptionHelper = new Panel();
            fDescriptionTextBox = new KryptonTextBox();
            fKryptonLabelDescription = new KryptonLabel();
            fLicenseLinkHelper = new Panel();
            fLicenseLinkTextBox = new KryptonTextBox();
            fKryptonLabelLicenseLink = new KryptonLabel();
            fLicenseHelper = new Panel();
            fLicenseTextBox = new KryptonTextBox();
            fKryptonLabelLicense = new KryptonLabel();
            fAuthorWebsiteHelper = new Panel();
            fAuthorWebsiteTextBox = new KryptonTextBox();
            fKryptonLabelAuthorWebsite = new KryptonLabel();
            fAuthorHelper = new Panel();
            fAuthorTextBox = new KryptonTextBox();
            fKryptonLabelAuthor = new KryptonLabel();
            fCategorySlugHelper = new Panel();
            fCategorySlugTextBox = new KryptonTextBox();
            fKryptonLabelCategorySlug = new KryptonLabel();
            fSortKeyHelper = new Panel();
            fSortKeyTextBox = new KryptonTextBox();
            fSortKeyPanel = new ScalingTableLayout();
            fSortKeyInfoPictureBox = new PictureBox();
            fKryptonLabelSortKey = new KryptonLabel();
            fSettingsHelper = new Panel();
            fKryptonCheckBoxShowShapeNames = new KryptonCheckBox();
            fComboIconSizeHelper = new Panel();
            fKryptonComboBoxShapeIconSize = new KryptonComboBox();
            fKryptonLabelShapeIconSize = new KryptonLabel();
            fShapeLibraryNameHelper = new Panel();
            fShapeLibraryNameTextBox = new KryptonTextBox();
            fKryptonLabelName = new KryptonLabel();
            fImageOpenFileDialog = new OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)fKryptonPanel).BeginInit();
            ((Control)fKryptonPanel).SuspendLayout();
            ((Control)fTablePanel).SuspendLayout();
            ((Control)fButtonsPanel).SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)fSettingsGroup).BeginInit();
            ((System.ComponentModel.ISupportInitialize)fSettingsGroup.Panel).BeginInit();
            ((Control)fSettingsGroup.Panel).SuspendLayout();
            ((Control)fSettingsGroup).SuspendLayout();
            ((Control)fSettingsTable).SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)fScreenshotPictureBoxPanel).BeginInit();
            ((System.ComponentModel.ISupportInitialize)fScreenshotPictureBoxPanel.Panel).BeginInit();
            ((Control)fScreenshotPictureBoxPanel.Panel).SuspendLayout();
            ((Control)fScreenshotPictureBoxPanel).SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)fScreenshotPictureBox).BeginInit();
            ((System.ComponentModel.ISupportInitialize)fIconPictureBoxPanel).BeginInit();
            ((System.ComponentModel.ISupportInitialize)fIconPictureBoxPanel.Panel).BeginInit();
            ((Control)fIconPictureBoxPanel.Panel).SuspendLayout();
            ((Control)fIconPictureBoxPanel).SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)fIconPictureBox).BeginInit();
            ((Control)fCostDockHelper).SuspendLayout();
            ((Control)fTrialShapesPerCategoryHelper).SuspendLayout();
            ((Control)fIsFeaturedHelper).SuspendLayout();
            ((Control)fIsPublicHelper).SuspendLayout();
            ((Control)fPaymentRequiredHelper).SuspendLayout();
            ((Control)fTagsHelper).SuspendLayout();
            ((Control)fDescriptionHelper).SuspendLayout();
            ((Control)fLicenseLinkHelper).SuspendLayout();
            ((Control)fLicenseHelper).SuspendLayout();
            ((Control)fAuthorWebsiteHelper).SuspendLayout();
            ((Control)fAuthorHelper).SuspendLayout();
            ((Control)fCategorySlugHelper).SuspendLayout();
            ((Control)fSortKeyHelper).SuspendLayout();
            ((Control)fSortKeyPanel).SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)fSortKeyInfoPictureBox).BeginInit();
            ((Control)fSettingsHelper).SuspendLayout();
            ((Control)fComboIconSizeHelper).SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)fKryptonComboBoxShapeIconSize).BeginInit();
            ((Control)fShapeLibraryNameHelper).SuspendLayout();
            ((Control)this).SuspendLayout();
            // 
            // fKryptonPanel
            // 
            ((Control)fKryptonPanel).AutoSize = true;
            ((Control)fKryptonPanel).Controls.Add((Control)(object)fTablePanel);
            ((Control)fKryptonPanel).Dock = DockStyle.Top;
            ((Control)fKryptonPanel).Location = new System.Drawing.Point(0, 0);
            ((Control)fKryptonPanel).Name = "fKryptonPanel";
            ((Control)fKryptonPanel).Padding = new Padding(9);
            ((Control)fKryptonPanel).Size = new System.Drawing.Size(449, 644);
            ((Control)fKryptonPanel).TabIndex = 0;
            // 
            // fTablePanel
            // 
            ((Control)fTablePanel).AutoSize = true;
            ((Control)fTablePanel).BackColor = System.Drawing.Color.Transparent;
            fTablePanel.ColumnCount = 1;
            fTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            fTablePanel.Controls.Add((Control)(object)fButtonsPanel, 0, 1);
            fTablePanel.Controls.Add((Control)(object)fSettingsGroup, 0, 0);
            ((Control)fTablePanel).Dock = DockStyle.Top;
            fTablePanel.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            ((Control)fTablePanel).Location = new System.Drawing.Point(9, 9);
            ((Control)fTablePanel).Name = "fTablePanel";
            fTablePanel.RowCount = 2;
            fTablePanel.RowStyles.Add(new RowStyle());
            fTablePanel.RowStyles.Add(new RowStyle());
            fTablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            ((Control)fTablePanel).Size = new System.Drawing.Size(431, 626);
            ((Control)fTablePanel).TabIndex = 1;
            // 
            // fButtonsPanel
            // 
            ((Control)fButtonsPanel).AutoSize = true;
            ((Control)fButtonsPanel).BackColor = System.Drawing.Color.Transparent;
            ((Control)fButtonsPanel).Controls.Add((Control)(object)fKryptonButtonCancel);
            ((Control)fButtonsPanel).Controls.Add((Control)(object)fKryptonButtonOk);
            ((Control)fButtonsPanel).Dock = DockStyle.Top;
            fButtonsPanel.FlowDirection = FlowDirection.RightToLeft;
            ((Control)fButtonsPanel).Location = new System.Drawing.Point(3, 593);
            ((Control)fButtonsPanel).Name = "fButtonsPanel";
            ((Control)fButtonsPanel).Size = new System.Drawing.Size(425, 30);
            ((Control)fButtonsPanel).TabIndex = 57;
            fButtonsPanel.WrapContents = false;
            // 
            // fKryptonButtonCancel
            // 
            ((Control)fKryptonButtonCancel).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ((Control)fKryptonButtonCancel).AutoSize = true;
            ((VisualSimpleBase)fKryptonButtonCancel).AutoSizeMode = AutoSizeMode.GrowAndShrink;
            fKryptonButtonCancel.DialogResult = DialogResult.Cancel;
            ((Control)fKryptonButtonCancel).Location = new System.Drawing.Point(365, 3);
            ((Control)fKryptonButtonCancel).Name = "fKryptonButtonCancel";
            ((Control)fKryptonButtonCancel).Size = new System.Drawing.Size(57, 24);
            fKryptonButtonCancel.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
            ((Control)fKryptonButtonCancel).TabIndex = 59;
            fKryptonButtonCancel.Values.Text = "Cancel";
            // 
            // fKryptonButtonOk
            // 
            ((Control)fKryptonButtonOk).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ((Control)fKryptonButtonOk).AutoSize = true;
            ((VisualSimpleBase)fKryptonButtonOk).AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ((Control)fKryptonButtonOk).Location = new System.Drawing.Point(322, 3);
            ((Control)fKryptonButtonOk).Name = "fKryptonButtonOk";
            ((Control)fKryptonButtonOk).Size = new System.Drawing.Size(37, 24);
            fKryptonButtonOk.StateCommon.Content.Padding = new Padding(6, -1, 6, -1);
            ((Control)fKryptonButtonOk).TabIndex = 58;
            fKryptonButtonOk.Values.Text = "OK";
            ((Control)fKryptonButtonOk).Click += OnOkButtonClick;
            // 
            // fSettingsGroup
            // 
            ((Control)fSettingsGroup).AutoSize = true;
            ((Control)fSettingsGroup).Dock = DockStyle.Top;
            ((Control)fSettingsGroup).Location = new System.Drawing.Point(3, 3);
            fSettingsGroup.Name = "fSettingsGroup";
            // 
            // fSettingsGroup.Panel
            // 
            ((Control)fSettingsGroup.Panel).Controls.Add((Control)(object)fSettingsTable);
            ((Control)fSettingsGroup.Panel).Padding = new Padding(0, 3, 0, 3);
            ((Control)fSettingsGroup).Size = new System.Drawing.Size(425, 584);
            ((Control)fSettingsGroup).TabIndex = 2;
            // 
            // fSettingsTable
            // 
            ((Control)fSettingsTable).AutoSize = true;
            fSettingsTable.ColumnCount = 2;
            fSettingsTable.ColumnStyles.Add(new ColumnStyle());
            fSettingsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            fSettingsTable.Controls.Add((Control)(object)fScreenshotPictureBoxPanel, 1, 18);
            fSettingsTable.Controls.Add((Control)(object)fKryptonLabelScreenshot, 0, 18);
            fSettingsTable.Controls.Add((Control)(object)fIconPictureBoxPanel, 1, 17);
            fSettingsTable.Controls.Add((Control)(object)fKryptonLabelIcon, 0, 17);
            fSettingsTable.Controls.Add((Control)(object)fCostDockHelper, 1, 16);
            fSettingsTable.Controls.Add((Control)(object)fKryptonLabelCost, 0, 16);
            fSettingsTable.Controls.Add((Control)(object)fTrialShapesPerCategoryHelper, 1, 15);
            fSettingsTable.Controls.Add((Control)(object)fKryptonLabelTrialShapesPerCategory, 0, 15);
            fSettingsTable.Controls.Add((Control)(object)fIsFeaturedHelper, 1, 13);
            fSettingsTable.Controls.Add((Control)(object)fIsPublicHelper, 1, 12);
            fSettingsTable.Controls.Add((Control)(object)fPaymentRequiredHelper, 1, 11);
            fSettingsTable.Controls.Add((Control)(object)fTagsHelper, 1, 10);
            fSettingsTable.Controls.Add((Control)(object)fKryptonLabelTags, 0, 10);
            fSettingsTable.Controls.Add((Control)(object)fDescriptionHelper, 1, 9);
            fSettingsTable.Controls.Add((Control)(object)fKryptonLabelDescription, 0, 9);
            fSettingsTable.Controls.Add((Control)(object)fLicenseLinkHelper, 1, 8);
            fSettingsTable.Controls.Add((Control)(object)fKryptonLabelLicenseLink, 0, 8);
            fSettingsTable.Controls.Add((Control)(object)fLicenseHelper, 1, 7);
            fSettingsTable.Controls.Add((Control)(object)fKryptonLabelLicense, 0, 7);
            fSettingsTable.Controls.Add((Control)(object)fAuthorWebsiteHelper, 1, 6);
            fSettingsTable.Controls.Add((Control)(object)fKryptonLabelAuthorWebsite, 0, 6);
            fSettingsTable.Controls.Add((Control)(object)fAuthorHelper, 1, 5);
            fSettingsTable.Controls.Add((Control)(object)fKryptonLabelAuthor, 0, 5);
            fSettingsTable.Controls.Add((Control)(object)fCategorySlugHelper, 1, 4);
            fSettingsTable.Controls.Add((Control)(object)fKryptonLabelCategorySlug, 0, 4);
            fSettingsTable.Controls.Add((Control)(object)fSortKeyHelper, 1, 3);
            fSettingsTable.Controls.Add((Control)(object)fSortKeyPanel, 0, 3);
            fSettingsTable.Controls.Add((Control)(object)fSettingsHelper, 1, 2);
            fSettingsTable.Controls.Add((Control)(object)fComboIconSizeHelper, 1, 1);
            fSettingsTable.Controls.Add((Control)(object)fKryptonLabelShapeIconSize, 0, 1);
            fSettingsTable.Controls.Add((Control)(object)fShapeLibraryNameHelper, 1, 0);
            fSettingsTable.Controls.Add((Control)(object)fKryptonLabelName, 0, 0);
            ((Control)fSettingsTable).Dock = DockStyle.Top;
            ((Control)fSettingsTable).Location = new System.Drawing.Point(0, 3);
            ((Control)fSettingsTable).Name = "fSettingsTable";
            fSettingsTable.RowCount = 19;
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle());
            fSettingsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            ((Control)fSettingsTable).Size = new System.Drawing.Size(423, 576);
            ((Control)fSettingsTable).TabIndex = 3;
            // 
            // fScreenshotPictureBoxPanel
            // 
            ((Control)fScreenshotPictureBoxPanel).AutoSize = true;
            ((Control)fScreenshotPictureBoxPanel).Location = new System.Drawing.Point(123, 523);
            ((Control)fScreenshotPictureBoxPanel).Margin = new Padding(6, 3, 6, 3);
            fScreenshotPictureBoxPanel.Name = "fScreenshotPictureBoxPanel";
            // 
            // fScreenshotPictureBoxPanel.Panel
            // 
            ((Control)fScreenshotPictureBoxPanel.Panel).Controls.Add((Control)(object)fScreenshotPictureBox);
            ((Control)fScreenshotPictureBoxPanel).Size = new System.Drawing.Size(74, 50);
            ((Control)fScreenshotPictureBoxPanel).TabIndex = 56;
            // 
            // fScreenshotPictureBox
            // 
            ((Control)fScreenshotPictureBox).BackColor = System.Drawing.Color.Transparent;
            ((Control)fScreenshotPictureBox).Cursor = Cursors.Hand;
            ((Control)fScreenshotPictureBox).Location = new System.Drawing.Point(0, 0);
            ((Control)fScreenshotPictureBox).Margin = new Padding(0);
            ((Control)fScreenshotPictureBox).Name = "fScreenshotPictureBox";
            ((Control)fScreenshotPictureBox).Size = new System.Drawing.Size(72, 48);
            fScreenshotPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            fScreenshotPictureBox.TabIndex = 0;
            fScreenshotPictureBox.TabStop = false;
            ((Control)fScreenshotPictureBox).Click += new EventHandler(fScreenshotPictureBox_Click);
            // 
            // fKryptonLabelScreenshot
            // 
            ((Control)fKryptonLabelScreenshot).Location = new System.Drawing.Point(6, 523);
            ((Control)fKryptonLabelScreenshot).Margin = new Padding(6, 3, 6, 3);
            ((Control)fKryptonLabelScreenshot).Name = "fKryptonLabelScreenshot";
            ((Control)fKryptonLabelScreenshot).Size = new System.Drawing.Size(73, 20);
            ((Control)fKryptonLabelScreenshot).TabIndex = 55;
            fKryptonLabelScreenshot.Values.Text = "Screenshot: ";
            // 
            // fIconPictureBoxPanel
            // 
            ((Control)fIconPictureBoxPanel).AutoSize = true;
            ((Control)fIconPictureBoxPanel).Location = new System.Drawing.Point(123, 483);
            ((Control)fIconPictureBoxPanel).Margin = new Padding(6, 3, 6, 3);
            fIconPictureBoxPanel.Name = "fIconPictureBoxPanel";
            // 
            // fIconPictureBoxPanel.Panel
            // 
            ((Control)fIconPictureBoxPanel.Panel).Controls.Add((Control)(object)fIconPictureBox);
            ((Control)fIconPictureBoxPanel).Size = new System.Drawing.Size(34, 34);
            ((Control)fIconPictureBoxPanel).TabIndex = 54;
            // 
            // fIconPictureBox
            // 
            ((Control)fIconPictureBox).BackColor = System.Drawing.Color.Transparent;
            ((Control)fIconPictureBox).Cursor = Cursors.Hand;
            ((Control)fIconPictureBox).Location = new System.Drawing.Point(0, 0);
            ((Control)fIconPictureBox).Margin = new Padding(0);
            ((Control)fIconPictureBox).Name = "fIconPictureBox";
            ((Control)fIconPictureBox).Size = new System.Drawing.Size(32, 32);
            fIconPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            fIconPictureBox.TabIndex = 0;
            fIconPictureBox.TabStop = false;
            ((Control)fIconPictureBox).Click += new EventHandler(fIconPictureBox_Click);
            // 
            // fKryptonLabelIcon
            // 
            ((Control)fKryptonLabelIcon).Location = new System.Drawing.Point(6, 483);
            ((Control)fKryptonLabelIcon).Margin = new Padding(6, 3, 6, 3);
            ((Control)fKryptonLabelIcon).Name = "fKryptonLabelIcon";
            ((Control)fKryptonLabelIcon).Size = new System.Drawing.Size(36, 20);
            ((Control)fKryptonLabelIcon).TabIndex = 53;
            fKryptonLabelIcon.Values.Text = "Icon: ";
            // 
            // fCostDockHelper
            // 
            ((Control)fCostDockHelper).AutoSize = true;
            ((Control)fCostDockHelper).Controls.Add((Control)(object)fCostNumericUpDown);
            ((Control)fCostDockHelper).Dock = DockStyle.Top;
            ((Control)fCostDockHelper).Location = new System.Drawing.Point(123, 455);
            ((Control)fCostDockHelper).Margin = new Padding(6, 3, 6, 3);
            ((Control)fCostDockHelper).Name = "fCostDockHelper";
            ((Control)fCostDockHelper).Size = new System.Drawing.Size(294, 22);
            ((Control)fCostDockHelper).TabIndex = 51;
            // 
            // fCostNumericUpDown
            // 
            fCostNumericUpDown.DecimalPlaces = 2;
            fCostNumericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            ((Control)fCostNumericUpDown).Location = new System.Drawing.Point(0, 0);
            ((Control)fCostNumericUpDown).Margin = new Padding(0);
            fCostNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            ((Control)fCostNumericUpDown).Name = "fCostNumericUpDown";
            ((Control)fCostNumericUpDown).Size = new System.Drawing.Size(74, 22);
            ((Control)fCostNumericUpDown).TabIndex = 52;
            // 
            // fKryptonLabelCost
            // 
            ((Control)fKryptonLabelCost).Location = new System.Drawing.Point(6, 455);
            ((Control)fKryptonLabelCost).Margin = new Padding(6, 3, 6, 3);
            ((Control)fKryptonLabelCost).Name = "fKryptonLabelCost";
            ((Control)fKryptonLabelCost).Size = new System.Drawing.Size(105, 20);
            ((Control)fKryptonLabelCost).TabIndex = 50;
            fKryptonLabelCost.Values.Text = "Cost (USD): ";
            // 
            // fTrialShapesPerCategoryHelper
            // 
            ((Control)fTrialShapesPerCategoryHelper).AutoSize = true;
            ((Control)fTrialShapesPerCategoryHelper).Controls.Add((Control)(object)fTrialShapesPerCategoryNumericUpDown);
            ((Control)fTrialShapesPerCategoryHelper).Dock = DockStyle.Top;
            ((Control)fTrialShapesPerCategoryHelper).Location = new System.Drawing.Point(123, 413);
            ((Control)fTrialShapesPerCategoryHelper).Margin = new Padding(6, 3, 6, 3);
            ((Control)fTrialShapesPerCategoryHelper).Name = "fTrialShapesPerCategoryHelper";
            ((Control)fTrialShapesPerCategoryHelper).Size = new System.Drawing.Size(294, 22);
            ((Control)fTrialShapesPerCategoryHelper).TabIndex = 48;
            // 
            // fTrialShapesPerCategoryNumericUpDown
            // 
            ((Control)fTrialShapesPerCategoryNumericUpDown).Location = new System.Drawing.Point(0, 0);
            ((Control)fTrialShapesPerCategoryNumericUpDown).Margin = new Padding(0);
            fTrialShapesPerCategoryNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            fTrialShapesPerCategoryNumericUpDown.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            -2147483648});
            ((Control)fTrialShapesPerCategoryNumericUpDown).Name = "fTrialShapesPerCategoryNumericUpDown";
            ((Control)fTrialShapesPerCategoryNumericUpDown).Size = new System.Drawing.Size(74, 22);
            ((Control)fTrialShapesPerCategoryNumericUpDown).TabIndex = 49;
            // 
            // fKryptonLabelTrialShapesPerCategory
            // 
            ((Control)fKryptonLabelTrialShapesPerCategory).Location = new System.Drawing.Point(6, 413);
            ((Control)fKryptonLabelTrialShapesPerCategory).Margin = new Padding(6, 3, 6, 3);
            ((Control)fKryptonLabelTrialShapesPerCategory).Name = "fKryptonLabelTrialShapesPerCategory";
            ((Control)fKryptonLabelTrialShapesPerCategory).Size = new System.Drawing.Size(89, 36);
            ((Control)fKryptonLabelTrialShapesPerCategory).TabIndex = 47;
            fKryptonLabelTrialShapesPerCategory.Values.Text = "Shapes per\r\ntrial category:";
            // 
            // fIsFeaturedHelper
            // 
            ((Control)fIsFeaturedHelper).AutoSize = true;
            ((Control)fIsFeaturedHelper).Controls.Add((Control)(object)fIsFeaturedCheckBox);
            ((Control)fIsFeaturedHelper).Dock = DockStyle.Top;
            ((Control)fIsFeaturedHelper).Location = new System.Drawing.Point(123, 387);
            ((Control)fIsFeaturedHelper).Margin = new Padding(6, 3, 6, 3);
            ((Control)fIsFeaturedHelper).Name = "fIsFeaturedHelper";
            ((Control)fIsFeaturedHelper).Size = new System.Drawing.Size(294, 20);
            ((Control)fIsFeaturedHelper).TabIndex = 41;
            // 
            // fIsFeaturedCheckBox
            // 
            ((Control)fIsFeaturedCheckBox).Dock = DockStyle.Top;
            ((Control)fIsFeaturedCheckBox).Location = new System.Drawing.Point(0, 0);
            ((Control)fIsFeaturedCheckBox).Margin = new Padding(0);
            ((Control)fIsFeaturedCheckBox).Name = "fIsFeaturedCheckBox";
            ((Control)fIsFeaturedCheckBox).Size = new System.Drawing.Size(294, 20);
            ((Control)fIsFeaturedCheckBox).TabIndex = 42;
            fIsFeaturedCheckBox.Values.Text = "Featured";
            // 
            // fIsPublicHelper
            // 
            ((Control)fIsPublicHelper).AutoSize = true;
            ((Control)fIsPublicHelper).Controls.Add((Control)(object)fIsPublicCheckBox);
            ((Control)fIsPublicHelper).Dock = DockStyle.Top;
            ((Control)fIsPublicHelper).Location = new System.Drawing.Point(123, 361);
            ((Control)fIsPublicHelper).Margin = new Padding(6, 3, 6, 3);
            ((Control)fIsPublicHelper).Name = "fIsPublicHelper";
            ((Control)fIsPublicHelper).Size = new System.Drawing.Size(294, 20);
            ((Control)fIsPublicHelper).TabIndex = 39;
            // 
            // fIsPublicCheckBox
            // 
            ((Control)fIsPublicCheckBox).Dock = DockStyle.Top;
            ((Control)fIsPublicCheckBox).Location = new System.Drawing.Point(0, 0);
            ((Control)fIsPublicCheckBox).Margin = new Padding(0);
            ((Control)fIsPublicCheckBox).Name = "fIsPublicCheckBox";
            ((Control)fIsPublicCheckBox).Size = new System.Drawing.Size(294, 20);
            ((Control)fIsPublicCheckBox).TabIndex = 40;
            fIsPublicCheckBox.Values.Text = "Public";
            // 
            // fPaymentRequiredHelper
            // 
            ((Control)fPaymentRequiredHelper).AutoSize = true;
            ((Control)fPaymentRequiredHelper).Controls.Add((Control)(object)fPaymentRequiredCheckBox);
            ((Control)fPaymentRequiredHelper).Dock = DockStyle.Top;
            ((Control)fPaymentRequiredHelper).Location = new System.Drawing.Point(123, 335);
            ((Control)fPaymentRequiredHelper).Margin = new Padding(6, 3, 6, 3);
            ((Control)fPaymentRequiredHelper).Name = "fPaymentRequiredHelper";
            ((Control)fPaymentRequiredHelper).Size = new System.Drawing.Size(294, 20);
            ((Control)fPaymentRequiredHelper).TabIndex = 37;
            // 
            // fPaymentRequiredCheckBox
            // 
            fPaymentRequiredCheckBox.Checked = true;
            fPaymentRequiredCheckBox.CheckState = CheckState.Checked;
            ((Control)fPaymentRequiredCheckBox).Dock = DockStyle.Top;
            ((Control)fPaymentRequiredCheckBox).Location = new System.Drawing.Point(0, 0);
            ((Control)fPaymentRequiredCheckBox).Margin = new Padding(0);
            ((Control)fPaymentRequiredCheckBox).Name = "fPaymentRequiredCheckBox";
            ((Control)fPaymentRequiredCheckBox).Size = new System.Drawing.Size(294, 20);
            ((Control)fPaymentRequiredCheckBox).TabIndex = 38;
            fPaymentRequiredCheckBox.Values.Text = "Payment required";
            // 
            // fTagsHelper
            // 
            ((Control)fTagsHelper).Controls.Add((Control)(object)fTagsTextBox);
            ((Control)fTagsHelper).Dock = DockStyle.Top;
            ((Control)fTagsHelper).Location = new System.Drawing.Point(123, 295);
            ((Control)fTagsHelper).Margin = new Padding(6, 3, 6, 3);
            ((Control)fTagsHelper).Name = "fTagsHelper";
            ((Control)fTagsHelper).Size = new System.Drawing.Size(294, 34);
            ((Control)fTagsHelper).TabIndex = 35;
            // 
            // fTagsTextBox
            // 
            ((Control)fTagsTextBox).Dock = DockStyle.Fill;
            ((Control)fTagsTextBox).Location = new System.Drawing.Point(0, 0);
            ((Control)fTagsTextBox).Margin = new Padding(0);
            fTagsTextBox.MaxLength = 1024;
            fTagsTextBox.Multiline = true;
            ((Control)fTagsTextBox).Name = "fTagsTextBox";
            fTagsTextBox.ScrollBars = ScrollBars.Vertical;
            ((Control)fTagsTextBox).Size = new System.Drawing.Size(294, 34);
            ((Control)fTagsTextBox).TabIndex = 36;
            // 
            // fKryptonLabelTags
            // 
            ((Control)fKryptonLabelTags).Location = new System.Drawing.Point(6, 295);
            ((Control)fKryptonLabelTags).Margin = new Padding(6, 3, 6, 3);
            ((Control)fKryptonLabelTags).Name = "fKryptonLabelTags";
            ((Control)fKryptonLabelTags).Size = new System.Drawing.Size(38, 20);
            ((Control)fKryptonLabelTags).TabIndex = 34;
            fKryptonLabelTags.Values.Text = "Tags:";
            // 
            // fDescriptionHelper
            // 
            ((Control)fDescriptionHelper).Controls.Add((Control)(object)fDescriptionTextBox);
            ((Control)fDescriptionHelper).Dock = DockStyle.Top;
            ((Control)fDescriptionHelper).Location = new System.Drawing.Point(123, 238);
            ((Control)fDescriptionHelper).Margin = new Padding(6, 3, 6, 3);
            ((Control)fDescriptionHelper).Name = "fDescriptionHelper";
            ((Control)fDescriptionHelper).Size = new System.Drawing.Size(294, 51);
            ((Control)fDescriptionHelper).TabIndex = 32;
            // 
            // fDescriptionTextBox
            // 
            fDescriptionTextBox.AcceptsReturn = true;
            ((Control)fDescriptionTextBox).Dock = DockStyle.Fill;
            ((Control)fDescriptionTextBox).Location = new System.Drawing.Point(0, 0);
            ((Control)fDescriptionTextBox).Margin = new Padding(0);
            fDescriptionTextBox.MaxLength = 32000;
            fDescriptionTextBox.Multiline = true;
            ((Control)fDescriptionTextBox).Name = "fDescriptionTextBox";
            fDescriptionTextBox.ScrollBars = ScrollBars.Vertical;
            ((Control)fDescriptionTextBox).Size = new System.Drawing.Size(294, 51);
            ((Control)fDescriptionTextBox).TabIndex = 33;
            // 
            // fKryptonLabelDescription
            // 
            ((Control)fKryptonLabelDescription).Location = new System.Drawing.Point(6, 238);
            ((Control)fKryptonLabelDescription).Margin = new Padding(6, 3, 6, 3);
            ((Control)fKryptonLabelDescription).Name = "fKryptonLabelDescription";
            ((Control)fKryptonLabelDescription).Size = new System.Drawing.Size(75, 20);
            ((Control)fKryptonLabelDescription).TabIndex = 31;
            fKryptonLabelDescription.Values.Text = "Description:";
            // 
            // fLicenseLinkHelper
            // 
            ((Control)fLicenseLinkHelper).AutoSize = true;
            ((Control)fLicenseLinkHelper).Controls.Add((Control)(object)fLicenseLinkTextBox);
            ((Control)fLicenseLinkHelper).Dock = DockStyle.Top;
            ((Control)fLicenseLinkHelper).Location = new System.Drawing.Point(123, 212);
            ((Control)fLicenseLinkHelper).Margin = new Padding(6, 3, 6, 3);
            ((Control)fLicenseLinkHelper).Name = "fLicenseLinkHelper";
            ((Control)fLicenseLinkHelper).Size = new System.Drawing.Size(294, 20);
            ((Control)fLicenseLinkHelper).TabIndex = 29;
            // 
            // fLicenseLinkTextBox
            // 
            ((Control)fLicenseLinkTextBox).Dock = DockStyle.Top;
            ((Control)fLicenseLinkTextBox).Location = new System.Drawing.Point(0, 0);
            ((Control)fLicenseLinkTextBox).Margin = new Padding(0);
            fLicenseLinkTextBox.MaxLength = 1024;
            ((Control)fLicenseLinkTextBox).Name = "fLicenseLinkTextBox";
            ((Control)fLicenseLinkTextBox).Size = new System.Drawing.Size(294, 20);
            ((Control)fLicenseLinkTextBox).TabIndex = 30;
            // 
            // fKryptonLabelLicenseLink
            // 
            ((Control)fKryptonLabelLicenseLink).Location = new System.Drawing.Point(6, 212);
            ((Control)fKryptonLabelLicenseLink).Margin = new Padding(6, 3, 6, 3);
            ((Control)fKryptonLabelLicenseLink).Name = "fKryptonLabelLicenseLink";
            ((Control)fKryptonLabelLicenseLink).Size = new System.Drawing.Size(75, 20);
            ((Control)fKryptonLabelLicenseLink).TabIndex = 28;
            fKryptonLabelLicenseLink.Values.Text = "License link:";
            // 
            // fLicenseHelper
            // 
            ((Control)fLicenseHelper).AutoSize = true;
            ((Control)fLicenseHelper).Controls.Add((Control)(object)fLicenseTextBox);
            ((Control)fLicenseHelper).Dock = DockStyle.Top;
            ((Control)fLicenseHelper).Location = new System.Drawing.Point(123, 186);
            ((Control)fLicenseHelper).Margin = new Padding(6, 3, 6, 3);
            ((Control)fLicenseHelper).Name = "fLicenseHelper";
            ((Control)fLicenseHelper).Size = new System.Drawing.Size(294, 20);
            ((Control)fLicenseHelper).TabIndex = 26;
            // 
            // fLicenseTextBox
            // 
            ((Control)fLicenseTextBox).Dock = DockStyle.Top;
            ((Control)fLicenseTextBox).Location = new System.Drawing.Point(0, 0);
            ((Control)fLicenseTextBox).Margin = new Padding(0);
            fLicenseTextBox.MaxLength = 1024;
            ((Control)fLicenseTextBox).Name = "fLicenseTextBox";
            ((Control)fLicenseTextBox).Size = new System.Drawing.Size(294, 20);
            ((Control)fLicenseTextBox).TabIndex = 27;
            // 
            // fKryptonLabelLicense
            // 
            ((Control)fKryptonLabelLicense).Location = new System.Drawing.Point(6, 186);
            ((Control)fKryptonLabelLicense).Margin = new Padding(6, 3, 6, 3);
            ((Control)fKryptonLabelLicense).Name = "fKryptonLabelLicense";
            ((Control)fKryptonLabelLicense).Size = new System.Drawing.Size(53, 20);
            ((Control)fKryptonLabelLicense).TabIndex = 25;
            fKryptonLabelLicense.Values.Text = "License:";
            // 
            // fAuthorWebsiteHelper
            // 
            ((Control)fAuthorWebsiteHelper).AutoSize = true;
            ((Control)fAuthorWebsiteHelper).Controls.Add((Control)(object)fAuthorWebsiteTextBox);
            ((Control)fAuthorWebsiteHelper).Dock = DockStyle.Top;
            ((Control)fAuthorWebsiteHelper).Location = new System.Drawing.Point(123, 160);
            ((Control)fAuthorWebsiteHelper).Margin = new Padding(6, 3, 6, 3);
            ((Control)fAuthorWebsiteHelper).Name = "fAuthorWebsiteHelper";
            ((Control)fAuthorWebsiteHelper).Size = new System.Drawing.Size(294, 20);
            ((Control)fAuthorWebsiteHelper).TabIndex = 23;
            // 
            // fAuthorWebsiteTextBox
            // 
            ((Control)fAuthorWebsiteTextBox).Dock = DockStyle.Top;
            ((Control)fAuthorWebsiteTextBox).Location = new System.Drawing.Point(0, 0);
            ((Control)fAuthorWebsiteTextBox).Margin = new Padding(0);
            fAuthorWebsiteTextBox.MaxLength = 1024;
            ((Control)fAuthorWebsiteTextBox).Name = "fAuthorWebsiteTextBox";
            ((Control)fAuthorWebsiteTextBox).Size = new System.Drawing.Size(294, 20);
            ((Control)fAuthorWebsiteTextBox).TabIndex = 24;
            // 
            // fKryptonLabelAuthorWebsite
            // 
            ((Control)fKryptonLabelAuthorWebsite).Location = new System.Drawing.Point(6, 160);
            ((Control)fKryptonLabelAuthorWebsite).Margin = new Padding(6, 3, 6, 3);
            ((Control)fKryptonLabelAuthorWebsite).Name = "fKryptonLabelAuthorWebsite";
            ((Control)fKryptonLabelAuthorWebsite).Size = new System.Drawing.Size(96, 20);
            ((Control)fKryptonLabelAuthorWebsite).TabIndex = 22;
            fKryptonLabelAuthorWebsite.Values.Text = "Author website:";
            // 
            // fAuthorHelper
            // 
            ((Control)fAuthorHelper).AutoSize = true;
            ((Control)fAuthorHelper).Controls.Add((Control)(object)fAuthorTextBox);
            ((Control)fAuthorHelper).Dock = DockStyle.Top;
            ((Control)fAuthorHelper).Location = new System.Drawing.Point(123, 134);
            ((Control)fAuthorHelper).Margin = new Padding(6, 3, 6, 3);
            ((Control)fAuthorHelper).Name = "fAuthorHelper";
            ((Control)fAuthorHelper).Size = new System.Drawing.Size(294, 20);
            ((Control)fAuthorHelper).TabIndex = 20;
            // 
            // fAuthorTextBox
            // 
            ((Control)fAuthorTextBox).Dock = DockStyle.Top;
            ((Control)fAuthorTextBox).Location = new System.Drawing.Point(0, 0);
            ((Control)fAuthorTextBox).Margin = new Padding(0);
            fAuthorTextBox.MaxLength = 256;
            ((Control)fAuthorTextBox).Name = "fAuthorTextBox";
            ((Control)fAuthorTextBox).Size = new System.Drawing.Size(294, 20);
            ((Control)fAuthorTextBox).TabIndex = 21;
            // 
            // fKryptonLabelAuthor
            // 
            ((Control)fKryptonLabelAuthor).Location = new System.Drawing.Point(6, 134);
            ((Control)fKryptonLabelAuthor).Margin = new Padding(6, 3, 6, 3);
            ((Control)fKryptonLabelAuthor).Name = "fKryptonLabelAuthor";
            ((Control)fKryptonLabelAuthor).Size = new System.Drawing.Size(51, 20);
            ((Control)fKryptonLabelAuthor).TabIndex = 19;
            fKryptonLabelAuthor.Values.Text = "Author:";
            // 
            // fCategorySlugHelper
            // 
            ((Control)fCategorySlugHelper).AutoSize = true;
            ((Control)fCategorySlugHelper).Controls.Add((Control)(object)fCategorySlugTextBox);
            ((Control)fCategorySlugHelper).Dock = DockStyle.Top;
            ((Control)fCategorySlugHelper).Location = new System.Drawing.Point(123, 108);
            ((Control)fCategorySlugHelper).Margin = new Padding(6, 3, 6, 3);
            ((Control)fCategorySlugHelper).Name = "fCategorySlugHelper";
            ((Control)fCategorySlugHelper).Size = new System.Drawing.Size(294, 20);
            ((Control)fCategorySlugHelper).TabIndex = 17;
            // 
            // fCategorySlugTextBox
            // 
            ((Control)fCategorySlugTextBox).Dock = DockStyle.Top;
            ((Control)fCategorySlugTextBox).Location = new System.Drawing.Point(0, 0);
            ((Control)fCategorySlugTextBox).Margin = new Padding(0);
            fCategorySlugTextBox.MaxLength = 128;
            ((Control)fCategorySlugTextBox).Name = "fCategorySlugTextBox";
            ((Control)fCategorySlugTextBox).Size = new System.Drawing.Size(294, 20);
            ((Control)fCategorySlugTextBox).TabIndex = 18;
            ((Control)fCategorySlugTextBox).TextChanged += delegate (object sender, EventArgs e)
            {
                var tb = sender as KryptonTextBox;
                if (tb != null)
                {
                    string text = tb.Text;
                    string newText = Regex.Replace(tb.Text, "[^a-zA-Z0-9_.-]", string.Empty);
                    if (text.Length != newText.Length)
                    {
                        int selectionStart = tb.SelectionStart - (text.Length - newText.Length);
                        tb.Text = newText;
                        tb.SelectionStart = Math.Max(0, selectionStart);
                    }
                }
            };
            // 
            // fKryptonLabelCategorySlug
            // 
            ((Control)fKryptonLabelCategorySlug).Location = new System.Drawing.Point(6, 108);
            ((Control)fKryptonLabelCategorySlug).Margin = new Padding(6, 3, 6, 3);
            ((Control)fKryptonLabelCategorySlug).Name = "fKryptonLabelCategorySlug";
            ((Control)fKryptonLabelCategorySlug).Size = new System.Drawing.Size(37, 20);
            ((Control)fKryptonLabelCategorySlug).TabIndex = 16;
            fKryptonLabelCategorySlug.Values.Text = "Slug:";
            // 
            // fSortKeyHelper
            // 
            ((Control)fSortKeyHelper).AutoSize = true;
            ((Control)fSortKeyHelper).Controls.Add((Control)(object)fSortKeyTextBox);
            ((Control)fSortKeyHelper).Dock = DockStyle.Top;
            ((Control)fSortKeyHelper).Location = new System.Drawing.Point(123, 82);
            ((Control)fSortKeyHelper).Margin = new Padding(6, 3, 6, 3);
            ((Control)fSortKeyHelper).Name = "fSortKeyHelper";
            ((Control)fSortKeyHelper).Size = new System.Drawing.Size(294, 20);
            ((Control)fSortKeyHelper).TabIndex = 14;
            // 
            // fSortKeyTextBox
            // 
            ((Control)fSortKeyTextBox).Dock = DockStyle.Top;
            ((Control)fSortKeyTextBox).Location = new System.Drawing.Point(0, 0);
            ((Control)fSortKeyTextBox).Margin = new Padding(0);
            fSortKeyTextBox.MaxLength = 128;
            ((Control)fSortKeyTextBox).Name = "fSortKeyTextBox";
            ((Control)fSortKeyTextBox).Size = new System.Drawing.Size(294, 20);
            ((Control)fSortKeyTextBox).TabIndex = 15;
            // 
            // fSortKeyPanel
            // 
            ((Control)fSortKeyPanel).AutoSize = true;
            fSortKeyPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ((Control)fSortKeyPanel).BackColor = System.Drawing.Color.Transparent;
            fSortKeyPanel.ColumnCount = 2;
            fSortKeyPanel.ColumnStyles.Add(new ColumnStyle());
            fSortKeyPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            fSortKeyPanel.Controls.Add((Control)(object)fSortKeyInfoPictureBox, 0, 0);
            fSortKeyPanel.Controls.Add((Control)(object)fKryptonLabelSortKey, 0, 0);
            ((Control)fSortKeyPanel).Dock = DockStyle.Top;
            fSortKeyPanel.Location = new System.Drawing.Point(0, 79);
            fSortKeyPanel.Margin = new Padding(0);
            ((Control)fSortKeyPanel).Name = "fSortKeyPanel";
            fSortKeyPanel.RowCount = 1;
            fSortKeyPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            ((Control)fSortKeyPanel).Size = new System.Drawing.Size(117, 26);
            ((Control)fSortKeyPanel).TabIndex = 14;
            // 
            // fSortKeyInfoPictureBox
            // 
            ((Control)fSortKeyInfoPictureBox).Cursor = Cursors.Default;
            ((Control)fSortKeyInfoPictureBox).Location = new System.Drawing.Point(69, 5);
            ((Control)fSortKeyInfoPictureBox).Margin = new Padding(0, 5, 3, 3);
            ((Control)fSortKeyInfoPictureBox).Name = "fSortKeyInfoPictureBox";
            ((Control)fSortKeyInfoPictureBox).Size = new System.Drawing.Size(16, 16);
            fSortKeyInfoPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            fSortKeyInfoPictureBox.TabIndex = 15;
            fSortKeyInfoPictureBox.TabStop = false;
            // 
            // fKryptonLabelSortKey
            // 
            ((Control)fKryptonLabelSortKey).Location = new System.Drawing.Point(6, 3);
            ((Control)fKryptonLabelSortKey).Margin = new Padding(6, 3, 6, 3);
            ((Control)fKryptonLabelSortKey).Name = "fKryptonLabelSortKey";
            ((Control)fKryptonLabelSortKey).Size = new System.Drawing.Size(57, 20);
            ((Control)fKryptonLabelSortKey).TabIndex = 14;
            fKryptonLabelSortKey.Values.Text = "Sort key:";
            // 
            // fSettingsHelper
            // 
            ((Control)fSettingsHelper).AutoSize = true;
            ((Control)fSettingsHelper).Controls.Add((Control)(object)fKryptonCheckBoxShowShapeNames);
            ((Control)fSettingsHelper).Dock = DockStyle.Top;
            ((Control)fSettingsHelper).Location = new System.Drawing.Point(123, 56);
            ((Control)fSettingsHelper).Margin = new Padding(6, 3, 6, 3);
            ((Control)fSettingsHelper).Name = "fSettingsHelper";
            ((Control)fSettingsHelper).Size = new System.Drawing.Size(294, 20);
            ((Control)fSettingsHelper).TabIndex = 11;
            // 
            // fKryptonCheckBoxShowShapeNames
            // 
            fKryptonCheckBoxShowShapeNames.Checked = true;
            fKryptonCheckBoxShowShapeNames.CheckState = CheckState.Checked;
            ((Control)fKryptonCheckBoxShowShapeNames).Dock = DockStyle.Top;
            ((Control)fKryptonCheckBoxShowShapeNames).Location = new System.Drawing.Point(0, 0);
            ((Control)fKryptonCheckBoxShowShapeNames).Margin = new Padding(0);
            ((Control)fKryptonCheckBoxShowShapeNames).Name = "fKryptonCheckBoxShowShapeNames";
            ((Control)fKryptonCheckBoxShowShapeNames).Size = new System.Drawing.Size(294, 20);
            ((Control)fKryptonCheckBoxShowShapeNames).TabIndex = 12;
            fKryptonCheckBoxShowShapeNames.Values.Text = "Show shape names";
            // 
            // fComboIconSizeHelper
            // 
            ((Control)fComboIconSizeHelper).AutoSize = true;
            ((Control)fComboIconSizeHelper).Controls.Add((Control)(object)fKryptonComboBoxShapeIconSize);
            ((Control)fComboIconSizeHelper).Dock = DockStyle.Top;
            ((Control)fComboIconSizeHelper).Location = new System.Drawing.Point(123, 29);
            ((Control)fComboIconSizeHelper).Margin = new Padding(6, 3, 6, 3);
            ((Control)fComboIconSizeHelper).Name = "fComboIconSizeHelper";
            ((Control)fComboIconSizeHelper).Size = new System.Drawing.Size(294, 21);
            ((Control)fComboIconSizeHelper).TabIndex = 8;
            // 
            // fKryptonComboBoxShapeIconSize
            // 
            ((Control)fKryptonComboBoxShapeIconSize).Dock = DockStyle.Top;
            fKryptonComboBoxShapeIconSize.DropDownStyle = ComboBoxStyle.DropDownList;
            fKryptonComboBoxShapeIconSize.DropDownWidth = 331;
            fKryptonComboBoxShapeIconSize.Items.AddRange(new object[] {
            "Small (16x16)",
            "Normal (32x32)",
            "Large (64x64)",
            "HiDPI (96x96)"});
            ((Control)fKryptonComboBoxShapeIconSize).Location = new System.Drawing.Point(0, 0);
            ((Control)fKryptonComboBoxShapeIconSize).Margin = new Padding(0);
            ((Control)fKryptonComboBoxShapeIconSize).Name = "fKryptonComboBoxShapeIconSize";
            ((Control)fKryptonComboBoxShapeIconSize).Size = new System.Drawing.Size(294, 21);
            fKryptonComboBoxShapeIconSize.StateCommon.Item.Content.ShortText.Prefix = PaletteTextHotkeyPrefix.None;
            ((Control)fKryptonComboBoxShapeIconSize).TabIndex = 9;
            // 
            // fKryptonLabelShapeIconSize
            // 
            ((Control)fKryptonLabelShapeIconSize).Location = new System.Drawing.Point(6, 29);
            ((Control)fKryptonLabelShapeIconSize).Margin = new Padding(6, 3, 6, 3);
            ((Control)fKryptonLabelShapeIconSize).Name = "fKryptonLabelShapeIconSize";
            ((Control)fKryptonLabelShapeIconSize).Size = new System.Drawing.Size(97, 20);
            ((Control)fKryptonLabelShapeIconSize).TabIndex = 7;
            fKryptonLabelShapeIconSize.Values.Text = "Shape icon size:";
            // 
            // fShapeLibraryNameHelper
            // 
            ((Control)fShapeLibraryNameHelper).AutoSize = true;
            ((Control)fShapeLibraryNameHelper).Controls.Add((Control)(object)fShapeLibraryNameTextBox);
            ((Control)fShapeLibraryNameHelper).Dock = DockStyle.Top;
            ((Control)fShapeLibraryNameHelper).Location = new System.Drawing.Point(123, 3);
            ((Control)fShapeLibraryNameHelper).Margin = new Padding(6, 3, 6, 3);
            ((Control)fShapeLibraryNameHelper).Name = "fShapeLibraryNameHelper";
            ((Control)fShapeLibraryNameHelper).Size = new System.Drawing.Size(294, 20);
            ((Control)fShapeLibraryNameHelper).TabIndex = 5;
            // 
            // fShapeLibraryNameTextBox
            // 
            ((Control)fShapeLibraryNameTextBox).Dock = DockStyle.Top;
            ((Control)fShapeLibraryNameTextBox).Location = new System.Drawing.Point(0, 0);
            ((Control)fShapeLibraryNameTextBox).Margin = new Padding(0);
            fShapeLibraryNameTextBox.MaxLength = 128;
            ((Control)fShapeLibraryNameTextBox).Name = "fShapeLibraryNameTextBox";
            ((Control)fShapeLibraryNameTextBox).Size = new System.Drawing.Size(294, 20);
            ((Control)fShapeLibraryNameTextBox).TabIndex = 6;
            ((Control)fShapeLibraryNameTextBox).TextChanged += new EventHandler(fShapeLibraryNameTextBox_TextChanged);
            // 
            // fKryptonLabelName
            // 
            ((Control)fKryptonLabelName).Location = new System.Drawing.Point(6, 3);
            ((Control)fKryptonLabelName).Margin = new Padding(6, 3, 6, 3);
            ((Control)fKryptonLabelName).Name = "fKryptonLabelName";
            ((Control)fKryptonLabelName).Size = new System.Drawing.Size(46, 20);
            ((Control)fKryptonLabelName).TabIndex = 4;
            fKryptonLabelName.Values.Text = "Name:";
            // 
            // fImageOpenFileDialog
            // 
            fImageOpenFileDialog.Filter = "Image files (jpg, png)|*.jpg;*.png";
            fImageOpenFileDialog.SupportMultiDottedExtensions = true;
            // 
            // CategorySettingsForm
            // 
            ((Form)this).AcceptButton = fKryptonButtonOk;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ((Form)this).CancelButton = fKryptonButtonCancel;
            ((Control)this).ClientSize = new System.Drawing.Size(449, 673);
            ((Control)this).Controls.Add((Control)(object)fKryptonPanel);
            ((Form)this).MaximizeBox = false;
            ((Form)this).MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(465, 39);
            ((Control)this).Name = "CategorySettingsForm";
            ((Form)this).ShowIcon = false;
            ((Form)this).ShowInTaskbar = false;
            base.SizeGripStyle = SizeGripStyle.Hide;
            base.StartPosition = FormStartPosition.CenterScreen;
            ((Control)this).Text = "Category Settings";
            ((System.ComponentModel.ISupportInitialize)fKryptonPanel).EndInit();
            ((Control)fKryptonPanel).ResumeLayout(false);
            ((Control)fKryptonPanel).PerformLayout();
            ((Control)fTablePanel).ResumeLayout(false);
            ((Control)fTablePanel).PerformLayout();
            ((Control)fButtonsPanel).ResumeLayout(false);
            ((Control)fButtonsPanel).PerformLayout();
            ((System.ComponentModel.ISupportInitialize)fSettingsGroup.Panel).EndInit();
            ((Control)fSettingsGroup.Panel).ResumeLayout(false);
            ((Control)fSettingsGroup.Panel).PerformLayout();
            ((System.ComponentModel.ISupportInitialize)fSettingsGroup).EndInit();
            ((Control)fSettingsGroup).ResumeLayout(false);
            ((Control)fSettingsTable).ResumeLayout(false);
            ((Control)fSettingsTable).PerformLayout();
            ((System.ComponentModel.ISupportInitialize)fScreenshotPictureBoxPanel.Panel).EndInit();
            ((Control)fScreenshotPictureBoxPanel.Panel).ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)fScreenshotPictureBoxPanel).EndInit();
            ((Control)fScreenshotPictureBoxPanel).ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)fScreenshotPictureBox).EndInit();
            ((System.ComponentModel.ISupportInitialize)fIconPictureBoxPanel.Panel).EndInit();
            ((Control)fIconPictureBoxPanel.Panel).ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)fIconPictureBoxPanel).EndInit();
            ((Control)fIconPictureBoxPanel).ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)fIconPictureBox).EndInit();
            ((Control)fCostDockHelper).ResumeLayout(false);
            ((Control)fTrialShapesPerCategoryHelper).ResumeLayout(false);
            ((Control)fIsFeaturedHelper).ResumeLayout(false);
            ((Control)fIsFeaturedHelper).PerformLayout();
            ((Control)fIsPublicHelper).ResumeLayout(false);
            ((Control)fIsPublicHelper).PerformLayout();
            ((Control)fPaymentRequiredHelper).ResumeLayout(false);
            ((Control)fPaymentRequiredHelper).PerformLayout();
            ((Control)fTagsHelper).ResumeLayout(false);
            ((Control)fTagsHelper).PerformLayout();
            ((Control)fDescriptionHelper).ResumeLayout(false);
            ((Control)fDescriptionHelper).PerformLayout();
            ((Control)fLicenseLinkHelper).ResumeLayout(false);
            ((Control)fLicenseLinkHelper).PerformLayout();
            ((Control)fLicenseHelper).ResumeLayout(false);
            ((Control)fLicenseHelper).PerformLayout();
            ((Control)fAuthorWebsiteHelper).ResumeLayout(false);
            ((Control)fAuthorWebsiteHelper).PerformLayout();
            ((Control)fAuthorHelper).ResumeLayout(false);
            ((Control)fAuthorHelper).PerformLayout();
            ((Control)fCategorySlugHelper).ResumeLayout(false);
            ((Control)fCategorySlugHelper).PerformLayout();
            ((Control)fSortKeyHelper).ResumeLayout(false);
            ((Control)fSortKeyHelper).PerformLayout();
            ((Control)fSortKeyPanel).ResumeLayout(false);
            ((Control)fSortKeyPanel).PerformLayout();
            ((System.ComponentModel.ISupportInitialize)fSortKeyInfoPictureBox).EndInit();
            ((Control)fSettingsHelper).ResumeLayout(false);
            ((Control)fSettingsHelper).PerformLayout();
            ((Control)fComboIconSizeHelper).ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)fKryptonComboBoxShapeIconSize).EndInit();
            ((Control)fShapeLibraryNameHelper).ResumeLayout(false);
            ((Control)fShapeLibraryNameHelper).PerformLayout();
            ((Control)this).ResumeLayout(false);
            ((Control)this).PerformLayout();
        }
    }
}
