using System;
using System.Drawing;

namespace Lantevex.QuataTor.UI.Resources
{
    /// <summary>
    /// Images and icons of the UI. The original artwork is not available: each image is a blank (transparent)
    /// placeholder of the original size; the getters scale it by the given DPI scale factor.
    /// </summary>
    internal static class Resources
    {
        // Ribbon icons (AddinModule)
        public static Image GetIconAboutLarge(float scale) { return Blank(32, 32, scale); }
        public static Image GetIconAccountLarge(float scale) { return Blank(32, 32, scale); }
        public static Image GetIconAddLarge(float scale) { return Blank(32, 32, scale); }
        public static Image GetIconAddShapeLibraryLarge(float scale) { return Blank(32, 32, scale); }
        public static Image GetIconAddUserLarge(float scale) { return Blank(32, 32, scale); }
        public static Image GetIconBuyLarge(float scale) { return Blank(32, 32, scale); }
        public static Image GetIconCheckForUpdatesLarge(float scale) { return Blank(32, 32, scale); }
        public static Image GetIconCodeEditorLarge(float scale) { return Blank(32, 32, scale); }
        public static Image GetIconConfigSmartResizeLarge(float scale) { return Blank(32, 32, scale); }
        public static Image GetIconDownloadLarge(float scale) { return Blank(32, 32, scale); }
        public static Image GetIconEnterCodeLarge(float scale) { return Blank(32, 32, scale); }
        public static Image GetIconImportShapesLarge(float scale) { return Blank(32, 32, scale); }
        public static Image GetIconShowShapeSizeLarge(float scale) { return Blank(32, 32, scale); }
        public static Image GetIconShowShapesLarge(float scale) { return Blank(32, 32, scale); }
        public static Image GetIconStressTestLarge(float scale) { return Blank(32, 32, scale); }
        public static Image GetIconAppLogoLarge(float scale) { return Blank(32, 32, scale); }

        // Menu, button and link images
        public static Image GetIconAddSmall(float scale) { return Blank(16, 16, scale); }
        public static Image GetIconRemoveSmall(float scale) { return Blank(16, 16, scale); }
        public static Image bti(float scale) { return Blank(16, 16, scale); }
        public static Image GetIconSettings(float scale) { return Blank(16, 16, scale); }
        public static Image ControlCancelSmall(float scale) { return Blank(16, 16, scale); }
        public static Image AbortIcon(float scale) { return Blank(16, 16, scale); }
        public static Image Abort(float scale) { return Blank(16, 16, scale); }
        public static Image DuplicateCategoryFromShapeLibrary(float scale) { return Blank(16, 16, scale); }
        public static Image Exclamation(float scale) { return Blank(16, 16, scale); }
        public static Image InfoIcon(float scale) { return Blank(16, 16, scale); }
        public static Image StatusInformation36X32(float scale) { return Blank(36, 32, scale); }
        public static Image WebLink(float scale) { return Blank(16, 16, scale); }
        public static Image GetWebpageLinkImage(float scale) { return Blank(16, 16, scale); }
        public static Image GetImage(float scale) { return Blank(16, 16, scale); }
        public static Image GetImage1(float scale) { return Blank(16, 16, scale); }
        public static Image GetImage2(float scale) { return Blank(16, 16, scale); }
        public static Image GetSearchImage(float scale) { return Blank(16, 16, scale); }
        public static Image GetClearImage(float scale) { return Blank(16, 16, scale); }
        public static Image GetLabelImage(float scale) { return Blank(16, 16, scale); }
        public static Image GetActionButtonImage(float scale) { return Blank(16, 16, scale); }
        public static Image ProductImageToShapeLibrary(float scale) { return Blank(32, 32, scale); }

        // Fixed-size images of the ShapeChef copies joined into the main version (ProgressForm, ShapeLibraryTaskPane)
        public static Image abort_24 { get { return Blank(24, 24, 1f); } }
        public static Image Delete { get { return Blank(16, 16, 1f); } }
        public static Image Download { get { return Blank(16, 16, 1f); } }
        public static Image NavigatorNext { get { return Blank(16, 16, 1f); } }
        public static Image NavigatorPrevious { get { return Blank(16, 16, 1f); } }

        // A new 32 bpp ARGB bitmap is fully transparent.
        private static Image Blank(int width, int height, float scale)
        {
            return new Bitmap(Math.Max(1, (int)Math.Round(width * scale)), Math.Max(1, (int)Math.Round(height * scale)));
        }
    }
}
