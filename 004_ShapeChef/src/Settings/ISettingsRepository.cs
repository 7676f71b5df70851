/*
 * Settings contract: visibility and cache flags, the web API URL and the log level are only read,
 * while client id, task pane settings, license details and installation date can be read and
 * written. UpgradeOldSettings is a separate step with no result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Lantevex.QuataTor.Common.Model.Settings;


namespace Lantevex.QuataTor.Data.Settings
{
    public interface ISettingsRepository
    {
        #region Methods (16) 

  void UpgradeOldSettings();
  string GetClientId();
  void SetClientId(string clientId);
  string GetWebApiUrl();
  bool GetIsCheckForUpdatesVisible();
  bool GetOnlineShapeLibrariesVisible();
  bool GetDownloadShapesVisible();
  bool GetOverwriteProofingLanguage();
  bool GetDisablePreviewCache();
  bool GetDisableDataCache();
  TraceLevel GetLogLevel();
  TaskPaneSettings GetTaskPaneSettings();
  void SaveTaskPaneSettings(TaskPaneSettings taskPaneSettings);
  /// <summary>
  /// License details come back as one key-value pair, while SaveLicenseDetails takes the name and
  /// code as two strings.
  /// </summary>
  KeyValuePair<string, string> GetLicenseDetails();
  void SaveLicenseDetails(string licenseName, string licenseCode);
  DateTime GetInstallationDate();
  void SetInstallationDate(DateTime installationDate);

        #endregion Methods 
    }
}
