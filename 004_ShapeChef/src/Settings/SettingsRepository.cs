/*
 * Reads and writes the add-in's settings as values under one application subkey in the Windows
 * registry. Nearly every setting comes only from the current user's hive. The three visibility
 * flags also check the local machine hive, and either hive can switch them off. Each method opens
 * its key inside a using block and catches every exception, logging it and returning a fallback,
 * so a missing key, a wrong value type or a denied access never reaches the caller. Values written
 * by the save methods use the same names and encodings that the matching readers expect.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Lantevex.QuataTor.Common;
using Lantevex.QuataTor.Common.Model.Settings;
using Lantevex.QuataTor.Common.Utilities.Logging;

namespace Lantevex.QuataTor.Data.Settings
{
    public class SettingsRepository : ISettingsRepository
    {
        /// <summary>
        /// Opens the user key writable, which DeleteValue needs, and removes the value named by
        /// RegDownloadPanelVisible; passing false means a value that is already gone is not an
        /// error, so this can run on every start.
        /// </summary>
        public void UpgradeOldSettings()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(Consts.AppRegistrySubKey, true))
                {
                    if (key != null)
                    {
                        key.DeleteValue(Consts.RegDownloadPanelVisible, false);
                    }
                    else
                    {
                        Logger.Verbose("Registry '{0}' not found!", Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not upgrade old settings", ex);
            }
        }

        /// <summary>
        /// Returns null when the key or the value is missing, because GetValue without a default
        /// yields null and casting null to string is allowed. A value stored with a non-string type
        /// makes the cast throw, which is logged and also ends in null.
        /// </summary>
        public string GetClientId()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        return (string)key.GetValue(Consts.RegClientId);
                    }
                    else
                    {
                        Logger.Verbose("Registry '{0}' not found!", Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not read client id", ex);
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetClientId but for the web API value. Only the current user hive is
        /// read, so a machine-wide value is not seen here.
        /// </summary>
        public string GetWebApiUrl()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        return (string)key.GetValue(Consts.RegWebApiUrl);
                    }
                    else
                    {
                        Logger.Verbose("Registry '{0}' not found!", Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not read web api url", ex);
            }
            return null;
        }

        /// <summary>
        /// CreateSubKey opens the key writable and creates it first if it does not exist yet, so
        /// the first write on a fresh profile succeeds.
        /// </summary>
        public void SetClientId(string clientId)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        key.SetValue(Consts.RegClientId, clientId);
                    }
                    else
                    {
                        Logger.Error("Registry '{0}' not writeable!", Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not write client id", ex);
            }
        }

        /// <summary>
        /// Result is the AND of the user and machine values, each treated as true when absent.
        /// Example: user value 1 and machine value 0 gives true then false, so the result is false.
        /// A user value of 0 returns false without reading the machine hive at all.
        /// </summary>
        public bool GetIsCheckForUpdatesVisible()
        {
            var visible = true;
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(Consts.AppRegistrySubKey))
                {
                    //Check per user settings
                    if (key != null)
                    {
                        // Convert.ToBoolean treats any non-zero DWORD as true and accepts the
                        // strings "True" or "False". A string such as "1" throws, the catch logs
                        // it, and visible keeps its starting true with the machine check skipped.
                        visible = Convert.ToBoolean(key.GetValue(Consts.RegCheckForUpdates, true));
                    }
                    else
                    {
                        Logger.Verbose("Registry '{0}' not found!", Consts.AppRegistrySubKey);
                    }
                }

                //Check machine settings, if not disabled by now
                if (visible)
                {
                    using (var key = Registry.LocalMachine.OpenSubKey(Consts.AppRegistrySubKey))
                    {
                        if (key != null)
                        {
                            visible = Convert.ToBoolean(key.GetValue(Consts.RegCheckForUpdates, true));
                        }
                        else
                        {
                            Logger.Verbose("Registry '{0}' not found!", Consts.AppRegistrySubKey);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not read 'CheckForUpdates' visibility", ex);
            }
            return visible;
        }

        /// <summary>
        /// Same two-hive rule as GetIsCheckForUpdatesVisible, applied to the online shape libraries
        /// value: absent in both hives means true, and 0 in either hive means false.
        /// </summary>
        public bool GetOnlineShapeLibrariesVisible()
        {
            var visible = true;
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(Consts.AppRegistrySubKey))
                {
                    //Check per user settings
                    if (key != null)
                    {
                        visible = Convert.ToBoolean(key.GetValue(Consts.RegOnlineShapeLibraries, true));
                    }
                    else
                    {
                        Logger.Verbose("Registry '{0}' not found!", Consts.AppRegistrySubKey);
                    }
                }

                //Check machine settings, if not disabled by now
                if (visible)
                {
                    using (var key = Registry.LocalMachine.OpenSubKey(Consts.AppRegistrySubKey))
                    {
                        if (key != null)
                        {
                            visible = Convert.ToBoolean(key.GetValue(Consts.RegOnlineShapeLibraries, true));
                        }
                        else
                        {
                            Logger.Verbose("Registry '{0}' not found!", Consts.AppRegistrySubKey);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not read 'OnlineShapeLibraries' visibility", ex);
            }
            return visible;
        }

        /// <summary>
        /// Same two-hive rule again for the download shapes value, with true as the result when
        /// neither hive holds it.
        /// </summary>
        public bool GetDownloadShapesVisible()
        {
            var visible = true;
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(Consts.AppRegistrySubKey))
                {
                    //Check per user settings
                    if (key != null)
                    {
                        visible = Convert.ToBoolean(key.GetValue(Consts.RegDownloadShapes, true));
                    }
                    else
                    {
                        Logger.Verbose("Registry '{0}' not found!", Consts.AppRegistrySubKey);
                    }
                }

                //Check machine settings, if not disabled by now
                if (visible)
                {
                    using (var key = Registry.LocalMachine.OpenSubKey(Consts.AppRegistrySubKey))
                    {
                        if (key != null)
                        {
                            visible = Convert.ToBoolean(key.GetValue(Consts.RegDownloadShapes, true));
                        }
                        else
                        {
                            Logger.Verbose("Registry '{0}' not found!", Consts.AppRegistrySubKey);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not read 'DownloadShapes' visibility", ex);
            }
            return visible;
        }

        /// <summary>
        /// Unlike the visibility flags, this flag and the two cache flags after it default to false
        /// and are read only from the current user hive.
        /// </summary>
        public bool GetOverwriteProofingLanguage()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        return Convert.ToBoolean(key.GetValue(Consts.RegOverwriteProofingLanguage, false));
                    }
                    else
                    {
                        Logger.Verbose("Registry '{0}' not found!", Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not read 'Overwrite Proofing Language'", ex);
            }
            return false;
        }

        /// <summary>
        /// Returns false when the key or value is missing or cannot be converted, so the preview
        /// cache stays on unless the user value is non-zero.
        /// </summary>
        public bool GetDisablePreviewCache()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        return Convert.ToBoolean(key.GetValue(Consts.RegDisablePreviewCache, false));
                    }
                    else
                    {
                        Logger.Verbose("Registry '{0}' not found!", Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not read 'Disable Preview Cache'", ex);
            }
            return false;
        }

        /// <summary>
        /// Same pattern as GetDisablePreviewCache for the data cache value.
        /// </summary>
        public bool GetDisableDataCache()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        return Convert.ToBoolean(key.GetValue(Consts.RegDisableDataCache, false));
                    }
                    else
                    {
                        Logger.Verbose("Registry '{0}' not found!", Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not read 'Disable Data Cache'", ex);
            }
            return false;
        }

        public TraceLevel GetLogLevel()
        {
            // Starts from the default level, so any failure below leaves Consts.DefaultLogLevel as
            // the result.
            var logLevel = Consts.DefaultLogLevel;
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        // The default is passed as a boxed int so the unboxing cast works when the
                        // value is absent. A value stored as a string cannot be unboxed to int,
                        // throws, and the outer catch keeps the default level.
                        var value = (int)key.GetValue(Consts.RegLogLevel, (int)logLevel);
                        try
                        {
                            logLevel = (TraceLevel)value;
                        }
                        catch (Exception)
                        {
                            Logger.Error("Invalid LogLevel");
                        }
                    }
                    else
                    {
                        Logger.Verbose("Registry '{0}' not found!", Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not read 'LogLevel'", ex);
            }
            return logLevel;
        }

        /// <summary>
        /// Reads pane geometry and state from the user hive. Each field is read on its own; if one
        /// throws, the fields already assigned keep their read values and the rest keep whatever
        /// TaskPaneSettings starts with.
        /// </summary>
        public TaskPaneSettings GetTaskPaneSettings()
        {
            var result = new TaskPaneSettings();

            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        // Booleans are stored as DWORD 0 or 1 by SaveTaskPaneSettings; the default
                        // 1 makes a missing value read as visible.
                        result.Visible = Convert.ToBoolean(key.GetValue(Consts.RegTaskPaneVisible, 1));
                        // Clamps the width to the range 50 to 1500, defaulting to 350. Example: a
                        // stored 2000 gives Min(2000,1500)=1500, and a stored 10 gives
                        // Max(10,50)=50.
                        result.Width = Math.Max(Math.Min(Convert.ToInt32(key.GetValue(Consts.RegTaskPaneWidth, 350)), 1500), 50);
                        // Height uses the same 50 to 1500 clamp with a default of 300.
                        result.Height = Math.Max(Math.Min(Convert.ToInt32(key.GetValue(Consts.RegTaskPaneHeight, 300)), 1500), 50);
                        // The stored DWORD is unboxed straight to the enum, so any integer is
                        // accepted, and a missing value falls back to Right.
                        result.DockPosition = (TaskPaneDockPosition)key.GetValue(Consts.RegTaskPaneDockPosition, (int)TaskPaneDockPosition.Right);
                        // Defaults to expanded when the value has never been saved.
                        result.DownloadPanelExpanded = Convert.ToBoolean(key.GetValue(Consts.RegDownloadPanelExpanded, 1));
                    }
                    else
                    {
                        Logger.Verbose("Registry '{0}' not found!", Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not read TaskpanelSettings", ex);
            }
            return result;
        }

        /// <summary>
        /// Writes every pane field in one key; the bool fields go through Convert.ToInt32 so they
        /// are stored as 0 or 1, matching how GetTaskPaneSettings reads them back. Width and height
        /// are written unclamped, and the clamp is applied on the next read.
        /// </summary>
        public void SaveTaskPaneSettings(TaskPaneSettings taskPaneSettings)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        key.SetValue(Consts.RegTaskPaneVisible, Convert.ToInt32(taskPaneSettings.Visible));
                        key.SetValue(Consts.RegTaskPaneWidth, taskPaneSettings.Width);
                        key.SetValue(Consts.RegTaskPaneHeight, taskPaneSettings.Height);
                        key.SetValue(Consts.RegTaskPaneDockPosition, (int)taskPaneSettings.DockPosition);
                        key.SetValue(Consts.RegDownloadPanelExpanded, Convert.ToInt32(taskPaneSettings.DownloadPanelExpanded));
                    }
                    else
                    {
                        Logger.Error("Registry '{0}' not writeable!", Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not write TaskpanelSettings", ex);
            }
        }

        /// <summary>
        /// Returns the name as Key and the code as Value, with empty strings for anything missing,
        /// so callers never receive null from an absent value.
        /// </summary>
        public KeyValuePair<string, string> GetLicenseDetails()
        {
            var name = string.Empty;
            var code = string.Empty;
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        // A value stored with a non-string type throws here and is logged; the
                        // name or code left unread stays empty.
                        name = (string)key.GetValue(Consts.RegLicenseName, string.Empty);
                        code = (string)key.GetValue(Consts.RegLicenseCode, string.Empty);
                    }
                    else
                    {
                        Logger.Verbose("Registry '{0}' not found!", Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not read license details", ex);
            }
            return new KeyValuePair<string, string>(name, code);
        }

        /// <summary>
        /// Each of the two values is handled on its own: null or empty deletes it, anything else
        /// stores it. Saving an empty name with a non-empty code therefore clears only the name,
        /// and GetLicenseDetails then reads it back as an empty string.
        /// </summary>
        public void SaveLicenseDetails(string licenseName, string licenseCode)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        if (string.IsNullOrEmpty(licenseName))
                        {
                            key.DeleteValue(Consts.RegLicenseName, false);
                        }
                        else
                        {
                            key.SetValue(Consts.RegLicenseName, licenseName);
                        }

                        if (string.IsNullOrEmpty(licenseCode))
                        {
                            key.DeleteValue(Consts.RegLicenseCode, false);
                        }
                        else
                        {
                            key.SetValue(Consts.RegLicenseCode, licenseCode);
                        }
                    }
                    else
                    {
                        Logger.Error("Registry '{0}' not writeable!", Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not write license details", ex);
            }
        }

        /// <summary>
        /// Falls through to DateTime.UtcNow when the key or value is missing, empty, or fails to
        /// parse. That time is not written back, so until SetInstallationDate is called each call
        /// can return a different time.
        /// </summary>
        public DateTime GetInstallationDate()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        var dateRaw = (string)key.GetValue(Consts.RegInstallationDate, string.Empty);
                        if (!string.IsNullOrEmpty(dateRaw))
                        {
                            // Parsing uses the same format string and invariant culture that
                            // SetInstallationDate writes with, so a stored value round-trips
                            // whatever the user's regional settings are. A value in any other
                            // format throws FormatException and ends in UtcNow.
                            return DateTime.ParseExact(dateRaw, Consts.GeneralDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                    else
                    {
                        Logger.Verbose("Registry '{0}' not found!", Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not read InstallationDate", ex);
            }
            return DateTime.UtcNow;
        }

        /// <summary>
        /// Stores the date as text, not as a registry date type, using the shared format string and
        /// invariant culture so GetInstallationDate can parse it exactly.
        /// </summary>
        public void SetInstallationDate(DateTime installationDate)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        key.SetValue(Consts.RegInstallationDate, installationDate.ToString(Consts.GeneralDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        Logger.Error("Registry '{0}' not writeable!", Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not write InstallationDate", ex);
            }
        }
    }
}
