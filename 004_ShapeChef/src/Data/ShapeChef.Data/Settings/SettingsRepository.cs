/*
 * Reads and writes per-user values (client id, task pane layout, license name and code, trial
 * start) kept under one registry subkey of HKEY_CURRENT_USER. Each getter opens the subkey
 * read-only with OpenSubKey and falls back to a default when the key or value is absent or reading
 * throws. Each setter uses CreateSubKey, which opens the key writable and creates it if needed.
 * Every exception is caught and logged, so callers never see registry failures. No state is kept
 * between calls: each method opens and disposes its own key handle.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Lantevex.ShapeChef.Common;
using Lantevex.ShapeChef.Common.Model.Settings;
using Lantevex.ShapeChef.Common.Utilities;
using Lantevex.ShapeChef.Common.Utilities.Logging;

namespace Lantevex.ShapeChef.Data.Settings
{
    /// <summary>
    /// Provides a repository of settings data.
    /// </summary>
    public class SettingsRepository : ISettingsRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsRepository"/> class.
        /// </summary>
        public SettingsRepository()
        {
        }

        /// <summary>
        /// Returns the client application id (so that in a multi customer environment we can determine
        /// which client made the request).
        /// </summary>
        /// <returns>The client application id.</returns>
        public string GetClientId()
        {
            // Stays null when the subkey or the value is missing, or when reading throws.
            string clientId = null;

            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ShapeChef.Common.Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        // The cast throws if the value was stored as a non-string kind such as a
                        // DWORD. The catch below logs it and clientId stays null.
                        clientId = (string)key.GetValue("ClientId", null);
                    }
                    else
                    {
                        Logger.Verbose(@"Registry sub key ""{0}"" was not found.", ShapeChef.Common.Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(@"Failed to read client id value in registry.", ex);
            }

            return clientId;
        }

        /// <summary>
        /// Persists the client application id (so that in a multi customer environment we can determine
        /// which client made the request).
        /// </summary>
        /// <param name="clientId">The client application id.</param>
        public void SetClientId(string clientId)
        {
            try
            {
                // CreateSubKey opens the key for writing, creating it when absent. That is why the
                // setters, unlike the getters, log a missing key as an error.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ShapeChef.Common.Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        // A null clientId makes SetValue throw ArgumentNullException. It is caught
                        // and logged, and any existing value is left unchanged.
                        key.SetValue("ClientId", clientId);
                    }
                    else
                    {
                        Logger.Error(@"Requested registry sub key ""{0}"" could not be accessed.", ShapeChef.Common.Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(@"Failed to write client id value in registry.", ex);
            }
        }

        /// <summary>
        /// Returns UI settings for the ShapeChef task pane.
        /// </summary>
        /// <returns>UI settings for the ShapeChef task paine.</returns>
        public TaskPaneSettings GetTaskPaneSettings()
        {
            // Starts from the TaskPaneSettings constructor defaults. If reading throws partway
            // through, the fields already read keep their registry values and the rest keep those
            // defaults.
            TaskPaneSettings taskPaneSettings = new TaskPaneSettings();
            
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ShapeChef.Common.Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        // Visible is stored as 1 or 0 by SaveTaskPaneSettings. A missing value
                        // defaults to 1, which Convert.ToBoolean turns into true.
                        taskPaneSettings.Visible = Convert.ToBoolean(key.GetValue(@"Visible", 1));
                        // Clamps the stored width to 50..1000. For example, a stored 2000 gives
                        // 1000, a stored 20 gives 50, and a missing value gives 350.
                        taskPaneSettings.Width = Math.Max(Math.Min(Convert.ToInt32(key.GetValue(@"Width", 350)), 1000), 50);
                        taskPaneSettings.Height = Math.Max(Math.Min(Convert.ToInt32(key.GetValue(@"Height", 300)), 1000), 50);
                        // Unboxing to the enum works only when the stored value is a boxed int, as
                        // a DWORD reads back; any other kind throws and is logged. Integers
                        // outside the enum's defined members are not rejected.
                        taskPaneSettings.DockPosition = (TaskPaneDockPosition)key.GetValue(@"DockPosition", (int)TaskPaneDockPosition.Right);
                    }
                    else
                    {
                        Logger.Verbose(@"Registry sub key ""{0}"" was not found.", ShapeChef.Common.Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(@"Failed to read task pane settings in registry.", ex);
            }

            return taskPaneSettings;
        }

        /// <summary>
        /// Persists the UI settings for the ShapeChef task pane.
        /// </summary>
        /// <param name="taskPaneSettings">UI settings for the ShapeChef task pane.</param>
        public void SaveTaskPaneSettings(TaskPaneSettings taskPaneSettings)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ShapeChef.Common.Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        // Visible is written as an int so the value round-trips through
                        // Convert.ToBoolean on read.
                        key.SetValue("Visible", Convert.ToInt32(taskPaneSettings.Visible));
                        // Width and Height are written unclamped; the 50..1000 range is applied
                        // only in GetTaskPaneSettings.
                        key.SetValue("Width", taskPaneSettings.Width);
                        key.SetValue("Height", taskPaneSettings.Height);
                        key.SetValue("DockPosition", (int)taskPaneSettings.DockPosition);
                    }
                    else
                    {
                        Logger.Error(@"Requested registry sub key ""{0}"" could not be accessed.", ShapeChef.Common.Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(@"Failed to save task pane settings in registry.", ex);
            }
        }

        /// <summary>
        /// Returns the license registration details (if any).
        /// </summary>
        /// <returns>Details of the license registration or a default license with unregistered values.</returns>
        public KeyValuePair<string, string> GetLicenseDetails()
        {
            // Empty strings are returned when no registration is stored, which callers can treat
            // as unregistered.
            string licenseName = string.Empty;
            string licenseCode = string.Empty;

            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ShapeChef.Common.Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        // A value stored as a non-string kind makes this cast throw. The catch
                        // keeps both strings empty, or keeps the name if only the code fails.
                        licenseName = (string)key.GetValue("LicenseName", string.Empty);
                        licenseCode = (string)key.GetValue("LicenseCode", string.Empty);
                    }
                    else
                    {
                        Logger.Verbose(@"Registry sub key ""{0}"" was not found.", ShapeChef.Common.Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(@"Failed to read license registration details in registry.", ex);
            }

            // Key carries the license name and Value the license code, matching the argument order
            // of SaveLicenseDetails.
            return new KeyValuePair<string, string>(licenseName, licenseCode);
        }

        /// <summary>
        /// Persists the license registration details.
        /// </summary>
        /// <param name="licenseName">The name of the license holder.</param>
        /// <param name="licenseCode">The license code.</param>
        public void SaveLicenseDetails(string licenseName, string licenseCode)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ShapeChef.Common.Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        // A null or empty name deletes the value instead of storing an empty
                        // string. Passing false to DeleteValue means a missing value raises no
                        // error. A later read then yields string.Empty through the GetValue
                        // default, so both paths read back the same.
                        if (string.IsNullOrEmpty(licenseName))
                        {
                            key.DeleteValue("LicenseName", false);
                        }
                        else
                        {
                            key.SetValue("LicenseName", licenseName);
                        }

                        // The code is handled independently of the name, so one can be cleared
                        // while the other is kept.
                        if (string.IsNullOrEmpty(licenseCode))
                        {
                            key.DeleteValue("LicenseCode", false);
                        }
                        else
                        {
                            key.SetValue("LicenseCode", licenseCode);
                        }
                    }
                    else
                    {
                        Logger.Error(@"Requested registry sub key ""{0}"" could not be accessed.", ShapeChef.Common.Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(@"Failed to save license registration details in registry.", ex);
            }
        }

        /// <summary>
        /// Returns the start time of the trial, or the default value if not present
        /// </summary>
        /// <returns>The trial start date.</returns>
        public T GetTrialStart<T>()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ShapeChef.Common.Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        // GetValue returns default(T) when the value is missing. Otherwise the
                        // cast needs the stored object's runtime type to be exactly T. A mismatch
                        // throws, is logged below, and default(T) is returned.
                        return (T)key.GetValue("TrialStart", default(T));
                    }
                    else
                    {
                        // A missing subkey means no trial has been recorded, so this is only
                        // verbose and the method falls through to default(T).
                        Logger.Verbose(@"Registry sub key ""{0}"" was not found.", ShapeChef.Common.Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(@"Failed to read trial start time in registry.", ex);
            }

            // Reached only when the subkey is missing or an exception was caught.
            return default(T);
        }

        /// <summary>
        /// Persist the start time of the trial.
        /// </summary>
        /// <param name="trialStart">The start date of the trial.</param>
        public void SetTrialStart<T>(T trialStart)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ShapeChef.Common.Consts.AppRegistrySubKey))
                {
                    if (key != null)
                    {
                        // SetValue(string, object) picks the registry kind from the runtime type.
                        // An int becomes a DWORD and a string a string value, while other types
                        // are stored as their string form. This affects which T GetTrialStart can
                        // read back.
                        key.SetValue("TrialStart", trialStart);
                    }
                    else
                    {
                        Logger.Error(@"Requested registry sub key ""{0}"" could not be accessed.", ShapeChef.Common.Consts.AppRegistrySubKey);
                    }
                }
            }
            catch (Exception ex)
            {
                // As with the other setters, a write failure is only logged, so callers cannot
                // tell whether the trial start was persisted.
                Logger.Error(@"Failed to save trial start time in the registry.", ex);
            }
        }
    }
}
