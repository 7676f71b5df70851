/*
 * Exposes application settings read from an ISettingsRepository. Most values are loaded on first
 * access and then cached for the lifetime of the instance, so later changes in the repository are
 * not seen. The three visibility flags are the exception and are read again on every access. The
 * client id is created and stored on first need, and task pane settings that were loaded are
 * written back on Dispose, so callers change that object in place and must dispose the manager to
 * persist it.
 */
using Lantevex.QuataTor.Common.Abstractions.Settings;
using Lantevex.QuataTor.Common.Model.Settings;
using Lantevex.QuataTor.Data.Settings;
using System;
using System.Diagnostics;

namespace Lantevex.QuataTor.Core.Settings
{
    public class SettingsManager : IDisposable
    {
        public SettingsManager(ISettingsRepository settingsRepository)
        {
            if (settingsRepository == null)
            {
                throw new ArgumentNullException("settingsRepository");
            }

            _settingsRepository = settingsRepository;
        }

        /// <summary>
        /// This path also upgrades old stored settings. The injecting constructor does not.
        /// </summary>
        public SettingsManager() : this(new SettingsRepository())
        {
            _settingsRepository.UpgradeOldSettings();
        }

        private ISettingsRepository _settingsRepository;

        private string _clientId;

        /// <summary>
        /// The id is looked up once and, if the repository has none, generated and saved
        /// immediately, so later instances read the same value.
        /// </summary>
        public string ClientId 
        {
            get
            {
                if (_clientId == null)
                {
                    _clientId = _settingsRepository.GetClientId();
                }
                if (_clientId == null)
                {
                    _clientId = GenerateNewClientId();
                    _settingsRepository.SetClientId(_clientId);
                }
                return _clientId;
            }
        }

        public bool IsCheckForUpdatesVisible
        {
            get { return _settingsRepository.GetIsCheckForUpdatesVisible(); }
        }

        public bool IsOnlineShapeLibraryFeatureEnabled
        {
            get { return _settingsRepository.GetOnlineShapeLibrariesVisible(); }
        }

        public bool IsDownloadShapesVisible
        {
            get { return _settingsRepository.GetDownloadShapesVisible(); }
        }

        private bool? _overwriteProofingLanguage;

        public bool OverwriteProofingLanguage
        {
            get 
            {
                if (!_overwriteProofingLanguage.HasValue)
                {
                    _overwriteProofingLanguage = _settingsRepository.GetOverwriteProofingLanguage();
                }
                return _overwriteProofingLanguage.Value; 
            }
        }

        private bool? _disablePreviewCache;

        public bool DisablePreviewCache
        {
            get 
            {
                if (!_disablePreviewCache.HasValue)
                {
                    _disablePreviewCache = _settingsRepository.GetDisablePreviewCache();
                }
                return _disablePreviewCache.Value;
            }
        }

        private bool? _disableDataCache;

        public bool DisableDataCache
        {
            get
            {
                if (!_disableDataCache.HasValue)
                {
                    _disableDataCache = _settingsRepository.GetDisableDataCache();
                }
                return _disableDataCache.Value;
            }
        }

        private TraceLevel? _logLevel;

        public TraceLevel LogLevel
        {
            get
            {
                if (!_logLevel.HasValue)
                {
                    _logLevel = _settingsRepository.GetLogLevel();
                }
                return _logLevel.Value;
            }
        }

        private TaskPaneSettings _taskPaneSettings;

        public TaskPaneSettings TaskPaneSettings
        {
            get
            {
                if (_taskPaneSettings == null)
                {
                    _taskPaneSettings = _settingsRepository.GetTaskPaneSettings();
                }
                return _taskPaneSettings;
            }
        }

        private DateTime? _installationDate;

        public DateTime InstallationDate
        {
            get
            {
                if (!_installationDate.HasValue)
                {
                    _installationDate = _settingsRepository.GetInstallationDate();
                }
                return _installationDate.Value;
            }
            set
            {
                // Compares against the cached nullable value. Before any read the cache is null,
                // so the first set always writes to the repository.
                if (value == _installationDate)
                {
                    return;
                }

                _settingsRepository.SetInstallationDate(value);
                _installationDate = value;
            }
        }

        public int TrialShapesTotal
        {
            // 8 shapes are available for 180 days after the installation date and none afterwards.
            // For example, an install 100 days ago gives 8, and one 200 days ago gives 0.
            get { return InstallationDate.AddDays(180) < DateTime.UtcNow ? 0 : 8; }
        }

        public int TrialShapesPerCategory
        {
            get { return InstallationDate.AddDays(180) < DateTime.UtcNow ? 0 : 4; }
        }

        /// <summary>
        /// Saves only if TaskPaneSettings was read, so an unused manager writes nothing.
        /// </summary>
        public void Dispose()
        {
            if (_taskPaneSettings != null)
            {
                _settingsRepository.SaveTaskPaneSettings(_taskPaneSettings);
            }
        }

        #region Helper

        /// <summary>
        /// A GUID without hyphens, giving 32 hexadecimal characters.
        /// </summary>
        private static string GenerateNewClientId()
        {
            return Guid.NewGuid().ToString().Replace("-", string.Empty);
        }

        #endregion
    }
}
