using System;
using Lantevex.ShapeChef.Common.Model;
using Lantevex.ShapeChef.Common.Model.Settings;
using Lantevex.ShapeChef.Common.Utilities.Collections.Observable;
using Lantevex.ShapeChef.Data.Settings;

namespace Lantevex.ShapeChef.Core.Settings
{
	/// <summary>
	/// Manages the user settings.
	/// </summary>
	public class SettingsManager : IDisposable
	{
		private ISettingsRepository _settingsRepository;

		private string _clientId;
		private TaskPaneSettings _taskPaneSettings;

		/// <summary>
		/// Initializes a new instance of the <see cref="SettingsManager"/> class with the specified dependencies.
		/// </summary>
		/// <param name="settingsRepository">The settings repository.</param>
		/// <exception cref="System.ArgumentNullException">Thrown when a required parameter is null.</exception>
		public SettingsManager(ISettingsRepository settingsRepository)
		{
			if(settingsRepository == null)
				throw new ArgumentNullException(nameof(settingsRepository));

			this._settingsRepository = settingsRepository;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SettingsManager"/> class with the default dependencies.
		/// </summary>
		public SettingsManager()
			: this(new SettingsRepository())
		{
		}

		/// <summary>
		/// Gets the unique client identifier.
		/// </summary>
		public string ClientId
		{
			get
			{
				// Read from the repository first; a new id is generated and persisted only when
				// none is stored, so the id stays stable across runs.
				if(_clientId == null)
					_clientId = _settingsRepository.GetClientId();

				if(_clientId == null)
				{
					_clientId = GetClientId();
					_settingsRepository.SetClientId(_clientId);
				}

				return _clientId;
			}
		}

		/// <summary>
		/// Gets the task pane settings.
		/// </summary>
		public TaskPaneSettings TaskPaneSettings
		{
			get
			{
				// The cached instance is the one Dispose saves, so callers change it in place.
				if(_taskPaneSettings == null)
					_taskPaneSettings = _settingsRepository.GetTaskPaneSettings();

				return _taskPaneSettings;
			}
		}

		/// <summary>
		/// Releases all resource used by the <see cref="SettingsManager"/> object.
		/// </summary>
		/// <seealso cref="IDisposable"/>
		public void Dispose()
		{
			// Settings are saved only if they were read during this instance's life; nothing else
			// is written here.
			if(_taskPaneSettings != null)
				_settingsRepository.SaveTaskPaneSettings(_taskPaneSettings);
		}

		/// <summary>
		/// Generates a globally unique client identifier and returns it.
		/// </summary>
		/// <returns>The literal client identifier.</returns>
		private static string GetClientId()
		{
			return Guid.NewGuid().ToString().Replace(ae.ov(1665212058), string.Empty);
		}
	}

}
