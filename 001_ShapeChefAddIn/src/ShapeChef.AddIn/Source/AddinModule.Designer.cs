namespace Lantevex.ShapeChef.AddIn
{
    partial class AddinModule
    {
        AddinExpress.MSO.ADXTaskPane adxTaskPane1;
        AddinExpress.MSO.ADXRibbonTab adxRibbonTab1;
        AddinExpress.MSO.ADXRibbonGroup adxRibbonGroup1;
        AddinExpress.MSO.ADXRibbonButton adxButtonShowShapes;
        AddinExpress.MSO.ADXRibbonGroup adxRibbonGroup2;
        AddinExpress.MSO.ADXRibbonButton adxButtonBuyNow;
        AddinExpress.MSO.ADXRibbonGroup adxRibbonGroup3;
        AddinExpress.MSO.ADXRibbonButton adxButtonAccount;
        AddinExpress.MSO.ADXRibbonButton adxButtonEnterLicense;
        AddinExpress.MSO.ADXRibbonButton adxButtonCheckForUpdates;
        AddinExpress.MSO.ADXRibbonButton adxButtonAbout;
        AddinExpress.MSO.ADXRibbonGroup adxRibbonGroup4;
        AddinExpress.MSO.ADXRibbonButton adxButtonAddShapeLibrary;
        AddinExpress.MSO.ADXRibbonButton adxButtonAddShape;
        AddinExpress.MSO.ADXRibbonButton adxButtonImportShapes;
        AddinExpress.MSO.ADXRibbonButton adxButtonAddUser;
        AddinExpress.MSO.ADXRibbonContextMenu adxRibbonContextMenu1;
        AddinExpress.MSO.ADXRibbonMenuSeparator adxRibbonMenuSeparator1;
        AddinExpress.MSO.ADXRibbonButton adxButton1;
        AddinExpress.MSO.ADXRibbonMenuSeparator adxRibbonMenuSeparator2;
        private System.Windows.Forms.ImageList imageList1;
        AddinExpress.MSO.ADXPowerPointAppEvents adxPowerPointEvents1;
        AddinExpress.MSO.ADXRibbonSeparator adxRibbonSeparator1;
        private System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Add-in Express Designer
        // It can be modified using the Add-in Express Designer.
        // DO NOT MODIFY its contents with the code editor.
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
            this.adxTaskPane1 = new AddinExpress.MSO.ADXTaskPane(this.components);
            this.adxRibbonTab1 = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.adxRibbonGroup1 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxButtonShowShapes = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.adxButtonAddShapeLibrary = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonGroup4 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxButtonImportShapes = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxButtonAddUser = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxButtonAddShape = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonGroup3 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxButtonBuyNow = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxButtonEnterLicense = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonGroup2 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxButtonAccount = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonSeparator1 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.adxButtonCheckForUpdates = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxButtonAbout = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxPowerPointEvents1 = new AddinExpress.MSO.ADXPowerPointAppEvents(this.components);
            this.adxRibbonContextMenu1 = new AddinExpress.MSO.ADXRibbonContextMenu(this.components);
            this.adxRibbonMenuSeparator1 = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.adxButton1 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonMenuSeparator2 = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            // 
            // ADXTaskPane1
            // 
            this.adxTaskPane1.ControlProgID = "ShapeChef.AddIn.TaskPane.TaskPaneContainer";
            this.adxTaskPane1.Height = 600;
            this.adxTaskPane1.OutlookWindows = AddinExpress.MSO.ADXCTPOutlookWindow.axCTPOutlookWindowsNone;
            this.adxTaskPane1.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaPowerPoint;
            this.adxTaskPane1.Title = "ShapeChef 2";
            this.adxTaskPane1.Width = 320;
            this.adxTaskPane1.DockPositionStateChange += new AddinExpress.MSO.ADXCustomTaskPane_EventHandler(this.adxTaskPane1_DockPositionStateChange);
            this.adxTaskPane1.VisibleStateChange += new AddinExpress.MSO.ADXCustomTaskPane_EventHandler(this.adxTaskPane1_VisibleStateChange);
            // 
            // adxRibbonTab1
            // 
            this.adxRibbonTab1.Caption = "ShapeChef";
            this.adxRibbonTab1.Controls.Add(this.adxRibbonGroup1);
            this.adxRibbonTab1.Controls.Add(this.adxRibbonGroup4);
            this.adxRibbonTab1.Controls.Add(this.adxRibbonGroup3);
            this.adxRibbonTab1.Controls.Add(this.adxRibbonGroup2);
            this.adxRibbonTab1.Id = "adxRibbonTab_ShapeChef";
            this.adxRibbonTab1.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            // 
            // adxRibbonGroup1
            // 
            this.adxRibbonGroup1.Caption = "Object";
            this.adxRibbonGroup1.Controls.Add(this.adxButtonShowShapes);
            this.adxRibbonGroup1.Controls.Add(this.adxButtonAddShapeLibrary);
            this.adxRibbonGroup1.Id = "adxRibbonGroup_ShapeChef_Object";
            this.adxRibbonGroup1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup1.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            // 
            // adxButtonShowShapes
            // 
            this.adxButtonShowShapes.Caption = "Show Shapes";
            this.adxButtonShowShapes.Id = "adxRibbonToggleButton_ShapeChef_ShowShapes";
            this.adxButtonShowShapes.Image = 0;
            this.adxButtonShowShapes.ImageList = this.imageList1;
            this.adxButtonShowShapes.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxButtonShowShapes.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            this.adxButtonShowShapes.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.adxButtonShowShapes.ToggleButton = true;
            this.adxButtonShowShapes.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxButtonShowShapes_OnClick);
            this.adxButtonShowShapes.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxButtonShowShapes_PropertyChanging);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "ShapeChef.png");
            // 
            // adxButtonAddShapeLibrary
            // 
            this.adxButtonAddShapeLibrary.Caption = "Add Shape Library";
            this.adxButtonAddShapeLibrary.Id = "adxRibbonButton_ShapeChef_AddShapeLibrary1";
            this.adxButtonAddShapeLibrary.Image = 0;
            this.adxButtonAddShapeLibrary.ImageList = this.imageList1;
            this.adxButtonAddShapeLibrary.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxButtonAddShapeLibrary.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            this.adxButtonAddShapeLibrary.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.adxButtonAddShapeLibrary.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxButtonAddShapeLibrary_OnClick);
            this.adxButtonAddShapeLibrary.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxButtonAddShapeLibrary_PropertyChanging);
            // 
            // adxRibbonGroup4
            // 
            this.adxRibbonGroup4.Caption = "@adxRibbonGroup_ShapeChef_Object/Caption";
            this.adxRibbonGroup4.Controls.Add(this.adxButtonAddShape);
            this.adxRibbonGroup4.Controls.Add(this.adxButtonImportShapes);
            this.adxRibbonGroup4.Controls.Add(this.adxButtonAddUser);
            this.adxRibbonGroup4.Id = "adxRibbonGroup_ShapeChef_Object2";
            this.adxRibbonGroup4.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup4.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            // 
            // adxButtonImportShapes
            // 
            this.adxButtonImportShapes.Caption = "TP - Import Shapes";
            this.adxButtonImportShapes.Enabled = false;
            this.adxButtonImportShapes.Id = "adxRibbonButton_ShapeChef_AddShapeLibrary2";
            this.adxButtonImportShapes.Image = 0;
            this.adxButtonImportShapes.ImageList = this.imageList1;
            this.adxButtonImportShapes.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxButtonImportShapes.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            this.adxButtonImportShapes.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.adxButtonImportShapes.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxButtonImportShapes_OnClick);
            this.adxButtonImportShapes.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxButtonImportShapes_PropertyChanging);
            // 
            // adxButtonAddUser
            // 
            this.adxButtonAddUser.Caption = "TP - Add User";
            this.adxButtonAddUser.Enabled = false;
            this.adxButtonAddUser.Id = "adxRibbonButton_ShapeChef_AddShape3";
            this.adxButtonAddUser.Image = 0;
            this.adxButtonAddUser.ImageList = this.imageList1;
            this.adxButtonAddUser.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxButtonAddUser.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            this.adxButtonAddUser.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.adxButtonAddUser.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxButtonAddUser_OnClick);
            this.adxButtonAddUser.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxButtonAddUser_PropertyChanging);
            // 
            // adxButtonAddShape
            // 
            this.adxButtonAddShape.Caption = "TP - Add Shape";
            this.adxButtonAddShape.Id = "adxRibbonButton_ShapeChef_AddShape1";
            this.adxButtonAddShape.Image = 0;
            this.adxButtonAddShape.ImageList = this.imageList1;
            this.adxButtonAddShape.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxButtonAddShape.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            this.adxButtonAddShape.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.adxButtonAddShape.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxButtonAddShape_OnClick);
            this.adxButtonAddShape.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxButtonAddShape_PropertyChanging);
            // 
            // adxRibbonGroup3
            // 
            this.adxRibbonGroup3.Caption = "Account";
            this.adxRibbonGroup3.Controls.Add(this.adxButtonBuyNow);
            this.adxRibbonGroup3.Controls.Add(this.adxButtonEnterLicense);
            this.adxRibbonGroup3.Id = "adxRibbonGroup_ShapeChef_Account";
            this.adxRibbonGroup3.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup3.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            // 
            // adxButtonBuyNow
            // 
            this.adxButtonBuyNow.Caption = "Buy License";
            this.adxButtonBuyNow.Id = "adxRibbonButton_ShapeChef_Starter1";
            this.adxButtonBuyNow.Image = 0;
            this.adxButtonBuyNow.ImageList = this.imageList1;
            this.adxButtonBuyNow.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxButtonBuyNow.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            this.adxButtonBuyNow.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.adxButtonBuyNow.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxButtonBuyNow_OnClick);
            this.adxButtonBuyNow.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxButtonBuyNow_PropertyChanging);
            // 
            // adxButtonEnterLicense
            // 
            this.adxButtonEnterLicense.Caption = "Enter License Code";
            this.adxButtonEnterLicense.Id = "adxRibbonButton_ShapeChef_Activation";
            this.adxButtonEnterLicense.Image = 0;
            this.adxButtonEnterLicense.ImageList = this.imageList1;
            this.adxButtonEnterLicense.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxButtonEnterLicense.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            this.adxButtonEnterLicense.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.adxButtonEnterLicense.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxButtonEnterLicense_OnClick);
            this.adxButtonEnterLicense.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxButtonEnterLicense_PropertyChanging);
            // 
            // adxRibbonGroup2
            // 
            this.adxRibbonGroup2.Caption = "ShapeChef";
            this.adxRibbonGroup2.Controls.Add(this.adxButtonAccount);
            this.adxRibbonGroup2.Controls.Add(this.adxRibbonSeparator1);
            this.adxRibbonGroup2.Controls.Add(this.adxButtonCheckForUpdates);
            this.adxRibbonGroup2.Controls.Add(this.adxButtonAbout);
            this.adxRibbonGroup2.Id = "adxRibbonGroup_ShapeChef_Application";
            this.adxRibbonGroup2.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup2.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            // 
            // adxButtonAccount
            // 
            this.adxButtonAccount.Caption = "ShapeChef/ABO Account";
            this.adxButtonAccount.Id = "adxRibbonButton_ShapeChef_Account";
            this.adxButtonAccount.Image = 0;
            this.adxButtonAccount.ImageList = this.imageList1;
            this.adxButtonAccount.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxButtonAccount.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            this.adxButtonAccount.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.adxButtonAccount.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxButtonAccount_OnClick);
            this.adxButtonAccount.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxButtonAccount_PropertyChanging);
            // 
            // adxRibbonSeparator1
            // 
            this.adxRibbonSeparator1.Id = "adxRibbonSeparator_ShapeChef_Application";
            this.adxRibbonSeparator1.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            // 
            // adxButtonCheckForUpdates
            // 
            this.adxButtonCheckForUpdates.Caption = "Check For Updates";
            this.adxButtonCheckForUpdates.Id = "adxRibbonButton_ShapeChef_CheckForUpdates";
            this.adxButtonCheckForUpdates.Image = 0;
            this.adxButtonCheckForUpdates.ImageList = this.imageList1;
            this.adxButtonCheckForUpdates.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxButtonCheckForUpdates.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            this.adxButtonCheckForUpdates.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.adxButtonCheckForUpdates.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxButtonCheckForUpdates_OnClick);
            this.adxButtonCheckForUpdates.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxButtonCheckForUpdates_PropertyChanging);
            // 
            // adxButtonAbout
            // 
            this.adxButtonAbout.Caption = "About ShapeChef 2 For PowerPoint";
            this.adxButtonAbout.Id = "adxRibbonButton_ShapeChef_AboutApplication";
            this.adxButtonAbout.Image = 0;
            this.adxButtonAbout.ImageList = this.imageList1;
            this.adxButtonAbout.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxButtonAbout.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            this.adxButtonAbout.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.adxButtonAbout.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxButtonAbout_OnClick);
            this.adxButtonAbout.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxButtonAbout_PropertyChanging);
            // 
            // adxPowerPointEvents1
            // 
            this.adxPowerPointEvents1.WindowActivate += new AddinExpress.MSO.ADXHostWindow_EventHandler(this.adxPowerPointEvents1_WindowActivate);
            this.adxPowerPointEvents1.WindowDeactivate += new AddinExpress.MSO.ADXHostWindow_EventHandler(this.adxPowerPointEvents1_WindowDeactivate);
            // 
            // adxRibbonContextMenu1
            // 
            this.adxRibbonContextMenu1.ContextMenuNames.AddRange(new string[] {
            "adxRibbon_ShapeChef_BackgroundShape",
            "adxRibbon_ShapeChef_Caption",
            "adxRibbon_ShapeChef_DragCaption",
            "adxRibbon_ShapeChef_DragNotes",
            "adxRibbon_ShapeChef_Notes",
            "adxRibbon_ShapeChef_Placeholder",
            "adxRibbon_ShapeChef_PlaceholderText",
            "adxRibbon_ShapeChef_TextFrame"});
            this.adxRibbonContextMenu1.Controls.Add(this.adxRibbonMenuSeparator1);
            this.adxRibbonContextMenu1.Controls.Add(this.adxButton1);
            this.adxRibbonContextMenu1.Controls.Add(this.adxRibbonMenuSeparator2);
            this.adxRibbonContextMenu1.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            // 
            // adxRibbonMenuSeparator1
            // 
            this.adxRibbonMenuSeparator1.Caption = "@adxRibbonGroup_ShapeChef_Object/Caption";
            this.adxRibbonMenuSeparator1.Id = "adxRibbonMenuSeparator_ShapeChef_ContextMenu";
            this.adxRibbonMenuSeparator1.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            // 
            // adxButton1
            // 
            this.adxButton1.Caption = "Add Shape";
            this.adxButton1.Id = "adxRibbonButton_ShapeChef_AddShapeContext1";
            this.adxButton1.Image = 0;
            this.adxButton1.ImageList = this.imageList1;
            this.adxButton1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxButton1.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            this.adxButton1.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxButtonAddShape_OnClick);
            this.adxButton1.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxButton1_PropertyChanging);
            // 
            // adxRibbonMenuSeparator2
            // 
            this.adxRibbonMenuSeparator2.Caption = "@adxRibbonGroup_ShapeChef_Object/Caption";
            this.adxRibbonMenuSeparator2.Id = "adxRibbonMenuSeparator_ShapeChef_ContextMenu2";
            this.adxRibbonMenuSeparator2.Ribbons = AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            // 
            // AddinModule
            // 
            this.AddinName = "ShapeChef";
            this.Description = "ShapeChef 2 For PowerPoint by Alex Berger";
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaPowerPoint;
            this.TaskPanes.Add(this.adxTaskPane1);
            AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinInitialize);
            AddinFinalize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinFinalize);
            OnError += new AddinExpress.MSO.ADXError_EventHandler(this.AddinModule_OnError);
            OnTaskPaneBeforeCreate += new AddinExpress.MSO.ADXTaskPaneBeforeCreate_EventHandler(this.AddinModule_OnTaskPaneBeforeCreate);
            OnTaskPaneAfterCreate += new AddinExpress.MSO.ADXTaskPaneAfterCreate_EventHandler(this.AddinModule_OnTaskPaneAfterCreate);
            OnTaskPaneBeforeShow += new AddinExpress.MSO.ADXTaskPaneBeforeShow_EventHandler(this.AddinModule_OnTaskPaneBeforeShow);
            OnTaskPaneAfterShow += new AddinExpress.MSO.ADXTaskPaneAfterShow_EventHandler(this.AddinModule_OnTaskPaneAfterShow);
            OnTaskPaneBeforeDestroy += new AddinExpress.MSO.ADXTaskPaneBeforeDestroy_EventHandler(this.AddinModule_OnTaskPaneBeforeDestroy);
            OfficeColorSchemeChanged += new AddinExpress.MSO.OfficeColorSchemeChanged_EventHandler(this.AddinModule_OfficeColorSchemeChanged);

        }
    }
}
