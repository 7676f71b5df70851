using System.Collections.Generic;

namespace Lantevex.QuataTor.AddIn
{
    /// <summary>
    /// Texts of the obfuscated string ids used by <see cref="AddinModule"/>.
    /// The designer ribbon ids carry the design-time segment "QuataTor", which the constructor's
    /// ReplaceIdSegments("QuataTor", "ShapeChef") turns into the shipped ids (adxRibbonTab_ShapeChef, ...).
    /// </summary>
    internal static class StringResolver
    {
        private static readonly Dictionary<int, string> Texts = new Dictionary<int, string>
        {
            // Constructor
            { 681392287, "ShapeChef.ShapeLibraryTaskPane" }, // = [ProgId] of ShapeLibraryTaskPaneContainer
            { 681392224, "ShapeChef 2 For PowerPoint by Alex Berger" },
            { 681392172, "QuataTor" },  // design-time name: old id segment, designer tab/group caption and AddinName
            { 681392130, "ShapeChef" }, // new id segment
            { 681390365, "_" },

            // Designer: task pane, tab, groups, buttons
            { 681392626, "ShapeChef.ShapeLibraryTaskPane" },
            { 681392597, "ShapeChef 2" },
            { 681392562, "adxRibbonTab_QuataTor" },
            { 681392558, "Shapes" },
            { 681392541, "adxRibbonGroup_QuataTor_Object" },
            { 681392482, "Show Shapes" },
            { 681392474, "adxRibbonToggleButton_QuataTor_ShowShapes" },
            { 681392442, "imageList1.ImageStream" },
            { 681392400, "ShapeChef.png" },
            { 681392392, "Add Shape Library" },
            { 681392875, "adxRibbonButton_QuataTor_AddShapeLibrary1" },
            { 681392844, "Library" },
            { 681392800, "adxRibbonGroup_QuataTor_Object2" },
            { 681392774, "Add Shape" },
            { 681392758, "adxRibbonButton_QuataTor_AddShape1" },
            { 681392720, "Download Shapes" },
            { 681392714, "adxRibbonButton_QuataTor_DownloadShapes" },
            { 681392686, "Import Shapes" },
            { 681392642, "adxRibbonButton_QuataTor_AddShapeLibrary2" },
            { 681393120, "Add User" },
            { 681393107, "adxRibbonButton_QuataTor_AddShape3" },
            { 681393100, "Manage" },
            { 681393080, "adxRibbonGroup_QuataTor_Manage" },
            { 681393047, "Code Editor" },
            { 681393039, "adxRibbonButton_QuataTor_CodeEditor" },
            { 681392977, "Smart Resize" },
            { 681392973, "adxRibbonButton_QuataTor_SmartResize" },
            { 681392916, "Show Shape Size" },
            { 681392910, "adxRibbonButton_QuataTor_ShowShapeSize" },
            { 681393389, "License" },
            { 681393373, "adxRibbonGroup_QuataTor_Account" },
            { 681393340, "Buy License" },
            { 681393303, "adxRibbonButton_QuataTor_Starter1" },
            { 681393292, "Upgrade License" },
            { 681393250, "adxRibbonButton_QuataTor_Upgrade" },
            { 681393218, "Enter License Code" },
            { 681393211, "adxRibbonButton_QuataTor_Activation" },
            { 681393177, "adxRibbonGroup_QuataTor_Application" },
            { 681393654, "My Account" },
            { 681393639, "adxRibbonButton_QuataTor_Account" },
            { 681393600, "adxRibbonSeparator_QuataTor_Application" },
            { 681393593, "Check For Updates" },
            { 681393553, "adxRibbonButton_QuataTor_CheckForUpdates" },
            { 681393530, "About" },
            { 681393510, "adxRibbonButton_QuataTor_AboutApplication" },
            { 681393501, "Test" },
            { 681393481, "adxRibbonGroup_QuataTor_Test" },
            { 681393444, "Stress Test" },
            { 681393434, "adxRibbonButton_QuataTor_StressTest" },

            // Designer: context menu (Add-in Express context menu names of the PowerPoint shape menus)
            { 681393914, "PowerPoint.ContextMenuShape" },
            { 681393880, "PowerPoint.ContextMenuShapeFreeform" },
            { 681393825, "PowerPoint.ContextMenuShapeConnector" },
            { 681393800, "PowerPoint.ContextMenuPicture" },
            { 681393750, "PowerPoint.ContextMenuObjectsGroup" },
            { 681393725, "PowerPoint.ContextMenuFrame" },
            { 681393665, "PowerPoint.ContextMenuTextEdit" },
            { 681394128, "PowerPoint.ContextMenuTable" },
            { 681394106, "ShapeChef" },
            { 681394082, "adxRibbonMenuSeparator_QuataTor_ContextMenu" },
            { 681394050, "Add Shape" },
            { 681394045, "adxRibbonButton_QuataTor_AddShapeContext1" },
            { 681394015, "adxRibbonMenuSeparator_QuataTor_ContextMenu2" },
            { 681393983, "ShapeChef 2 For PowerPoint by Alex Berger" },

            // Task pane lookup and disposal
            { 681390312, "Error while getting the task pane of the active window." },
            { 681390267, "Disposing the add-in module." },

            // RegisterControlTreatAsForClsid
            { 681390234, "Registering '{0}' .NET {1} {2}..." },
            { 681390135, "B" },
            { 681390143, "Executing elevated process" },
            { 681390108, @"CLSID\" },
            { 681390089, "InprocServer32" },
            { 681390562, "RuntimeVersion" },
            { 681390551, "Elevated registry operation error" },
            { 681390484, "No admin rights" },
            { 681390435, @"Software\Classes\CLSID\" },
            { 681390429, "Caught exception while performing registry operation" },

            // UpdateResourcesLanguage: {0} of Strings.ImportShapesButtonTooltip
            { 681390341, ".pmst, .sbsx" },

            // Task pane state, log files, lookups
            { 681390836, "Restoring the task pane state." },
            { 681390793, "Error while trying to create log file directory." },
            { 681390726, "ShapeChef.install.log" }, // log of the registration (FileMode.Create)
            { 681390740, "ShapeChef.log" },         // normal log (FileMode.Append)
            { 681390717, "Error while finding the task pane instances." },
            { 681390666, "Error while finding the task pane containers." },
            { 681390617, "Error while finding the task pane container of a window." },

            // Theme
            { 681391087, "Setting theme '{0}'." },
            { 681391054, "Error while setting the theme." },
            { 681391016, @"Software\Microsoft\Office\{0}.0\Common" },
            { 681390965, "UI Theme" },
            { 681390948, @"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize" },
            { 681390891, "AppsUseLightTheme" },
            { 681390851, "Theme" },
            { 681390863, "Error while reading the Office theme." },

            // Shape libraries
            { 681392374, "Error while loading the online shape libraries." },
            { 681392331, "Error while loading the shape libraries." },

            // Start, shutdown, errors
            { 681391276, "Registering {0} {1} on {2} with .NET {3}" },
            { 681391231, "{0} {1} for {2} {3} ({4}bit) for {5} with .NET {6}, Active Directory user: {7}" },
            { 681391319, "Assembly '{0}' loaded." },
            { 681391301, "ShapeChef.UI" },
            { 681391147, "License activated: {0}" },
            { 681391106, "Add-in startup complete." },
            { 681391610, "OnApplicationThreadException" },
            { 681391556, "OnApplicationUnhandleException" },
            { 681389020, "Unhandled add-in error" },
            { 681388394, "Add-in begin shutdown." },
            { 681388358, "Add-in finalize." },

            // Task pane events
            { 681391535, "Task pane creation cancelled for window {0}." },
            { 681391447, "Creating task pane for window {0}." },
            { 681391385, "Error before creating the task pane." },
            { 681391833, "Task pane created." },
            { 681391776, "Showing task pane has been cancelled." },
            { 681391754, "Error before showing the task pane." },
            { 681391684, "Error after showing the task pane." },
            { 681391617, "Task pane destroyed." },

            // PowerPoint events
            { 681388066, "Error while getting the window handle on window activation." },
            { 681388524, "Error while getting the window handle on window deactivation." },
            { 681388971, "Invalid request" },
            { 681388912, "Could not determine whether the slide show runs full screen." },
            { 681392087, "Error while changing the task pane dock position." },
            { 681392020, "PowerPoint application not available." },
            { 681391947, "Task pane visibility changed without a custom task pane." },
            { 681391890, "Task pane visibility changed to {0}." },
            { 681388277, "Error while getting the window handle of the task pane." },
            { 681388195, "Task pane visibility changed in an inactive window." },
            { 681388134, "Error while changing the task pane visibility." },
            { 681388444, "Office color scheme changed to '{0}'" },

            // Ribbon button handlers
            { 681388315, "No task pane available to add an online shape library." },
            { 681388765, "No task pane available to add a shape." },
            { 681388703, "No task pane available to download shapes." },
            { 681388637, "No task pane available to import shapes." },
            { 681388547, "No task pane available to add a user." },
        };

        public static string ResolveString(int id)
        {
            if (Texts.TryGetValue(id, out string text))
            {
                return text;
            }
            throw new KeyNotFoundException("Unknown string id " + id + ".");
        }
    }
}
