using System;
using System.Diagnostics;
using System.IO;

namespace Lantevex.QuataTor.Common
{
    /// <summary>
    /// Application names, folders, addresses and registry value names.
    /// </summary>
    public static class Consts
    {
        public static class DataSubFolders
        {
            public const string LocalShapeLibraries = "Libraries";
            public const string OnlineShapeLibraries = "Online";
            public const string DownloadShapeLibraries = "Downloads";
            public const string LogDirectory = "Logs";
            public const string Import = "Import";
            public const string ImportBackup = "Backup";
        }

        public const string AppName = "ShapeChef";
        public const string AppCopyrightYearMiddle = "2011";
        public const string AppCopyrightYearEnd = "2026";
        public const string AppRegistrySubKey = @"Software\Lantevex\ShapeChef";
        public const string GeneralDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        public const TraceLevel DefaultLogLevel = TraceLevel.Info;
        public const string QuataTorShapesFileName = "ShapeChefShapes";

        public static string AppVersion { get { return typeof(Consts).Assembly.GetName().Version.ToString(2); } }
        public static string UserAgent { get { return AppName + "/" + AppVersion; } }

        // Web pages opened in the browser
        public const string AccountUrl = "https://www.shapechef.com/account";
        public const string BuyLicenseUrl = "https://www.shapechef.com/buy";
        public const string UpgradeLicenseUrl = "https://www.shapechef.com/upgrade?name={0}&code={1}";
        public const string CheckForUpdatesUrl = "https://www.shapechef.com/download";
        public const string LostPasswordUrl = "https://www.shapechef.com/account/lost-password?email={0}";

        // Folders
        public static string DataDirectory { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Lantevex", AppName); } }
        public static string CacheDirectory { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Lantevex", AppName); } }
        public static string DocumentsDirectory { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), AppName); } }
        public static string LocalShapeLibrariesDirectory { get { return Path.Combine(DataDirectory, DataSubFolders.LocalShapeLibraries); } }
        public static string OnlineShapeLibrariesDirectory { get { return Path.Combine(CacheDirectory, DataSubFolders.OnlineShapeLibraries); } }
        public static string DownloadShapeLibrariesDirectory { get { return Path.Combine(CacheDirectory, DataSubFolders.DownloadShapeLibraries); } }
        public static string LogFileDirectory { get { return Path.Combine(DataDirectory, DataSubFolders.LogDirectory); } }
        public static string ImportDirectory { get { return Path.Combine(DocumentsDirectory, DataSubFolders.Import); } }
        public static string ImportBackupDirectory { get { return Path.Combine(ImportDirectory, DataSubFolders.ImportBackup); } }
        public static string AccountConfigFileName { get { return Path.Combine(DataDirectory, "accountconfig.cfg"); } }

        // Registry value names under AppRegistrySubKey
        public const string RegCheckForUpdates = "CheckForUpdates";
        public const string RegClientId = "ClientId";
        public const string RegDisableDataCache = "DisableDataCache";
        public const string RegDisablePreviewCache = "DisablePreviewCache";
        public const string RegDownloadPanelExpanded = "DownloadPanelExpanded";
        public const string RegDownloadPanelVisible = "DownloadPanelVisible";
        public const string RegDownloadShapes = "DownloadShapes";
        public const string RegInstallationDate = "InstallationDate";
        public const string RegLicenseCode = "LicenseCode";
        public const string RegLicenseName = "LicenseName";
        public const string RegLogLevel = "LogLevel";
        public const string RegOnlineShapeLibraries = "OnlineShapeLibraries";
        public const string RegOverwriteProofingLanguage = "OverwriteProofingLanguage";
        public const string RegTaskPaneDockPosition = "TaskPaneDockPosition";
        public const string RegTaskPaneHeight = "TaskPaneHeight";
        public const string RegTaskPaneVisible = "Visible";
        public const string RegTaskPaneWidth = "TaskPaneWidth";
        public const string RegWebApiUrl = "WebApiUrl";
    }
}
