using System;
using Lantevex.ShapeChef.Common.Model.Licensing;
using Lantevex.ShapeChef.Data.Settings;
using System.Globalization;
using Lantevex.ShapeChef.Common.Utilities;
using Lantevex.ShapeChef.Common.Utilities.Logging;

namespace Lantevex.ShapeChef.Core.Licensing
{
	/// <summary>
	/// Manages the application licensing lifecycle.
	/// </summary>
	public class AppLicenseManager : IAppLicenseManager
	{
		private ISettingsRepository _settingsRepository;
		private IAppLicenseDetails _licenseDetails;
		private bool _loadedLicenseDetailsFromDisk;

		/// <summary>
		/// Null until TrialDaysLeft is first read, then cached for the lifetime of this instance.
		/// </summary>
		private byte? _trialDaysLeft = null;

		/// <summary>
		/// Occurs when the license state changes.
		/// </summary>
		public event EventHandler LicenseStateChanged;

		/// <summary>
		/// Initializes a new instance of the <see cref="AppLicenseManager"/> class with the specified dependencies.
		/// </summary>
		/// <param name="settingsRepository">The settings repository to save the license details in.</param>
		/// <exception cref="System.ArgumentNullException">Thrown when a required parameter is null.</exception>
		public AppLicenseManager(ISettingsRepository settingsRepository)
		{
			if(settingsRepository == null)
				throw new ArgumentNullException(nameof(settingsRepository));

			_settingsRepository = settingsRepository;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AppLicenseManager"/> class with the default dependencies.
		/// </summary>
		public AppLicenseManager()
			: this(new SettingsRepository())
		{
		}

		/// <summary>
		/// Gets the amount of days left in trial mode.
		/// </summary>
		public byte TrialDaysLeft
		{
			get
			{
				// The first read may write a new trial start date to the settings.
				if(!_trialDaysLeft.HasValue)
					ValidateTrialStart();
				return _trialDaysLeft.Value;
			}
		}

		/// <summary>
		/// Gets the application license state.
		/// </summary>
		public AppLicenseState LicenseState
		{
			get
			{
				// An unexpired license takes precedence over the trial. Reading LicenseDetails
				// here loads it from disk on first use.
				if(LicenseDetails != null && !LicenseDetails.IsExpired)
					return AppLicenseState.FullLicense;
				else if(TrialDaysLeft > 0)
					return AppLicenseState.Trial;
				return AppLicenseState.TrialExpired;
			}
		}

		/// <summary>
		/// Gets the current application license details.
		/// </summary>
		public IAppLicenseDetails LicenseDetails
		{
			get
			{
				// Loaded from disk once; after that it changes only through
				// SetLicenseDetails(licenseDetails).
				if(!_loadedLicenseDetailsFromDisk)
				{
					SetLicenseDetails();
					_loadedLicenseDetailsFromDisk = true;
				}

				return _licenseDetails;
			}
		}

		/// <summary>
		/// Sets the application license details.
		/// </summary>
		/// <param name="licenseDetails">The license details.</param>
		private void SetLicenseDetails(IAppLicenseDetails licenseDetails)
		{
			// Reference comparison; the same object never raises the event.
			if(licenseDetails == _licenseDetails)
				return;

			// Reading the state here also triggers the first disk load, so the new value assigned
			// next is not overwritten by it.
			var oldState = LicenseState;
			_licenseDetails = licenseDetails;

			if(LicenseState != oldState)
				OnLicenseStateChanged();
		}

		/// <summary>
		/// Tries to activate the given application license.
		/// </summary>
		/// <param name="licenseName">The license name.</param>
		/// <param name="licenseCode">The license code.</param>
		/// <returns>true if the license was activated; otherwise false.</returns>
		public bool ActivateFullVersion(string licenseName, string licenseCode)
		{
			if(licenseName == null)
				throw new ArgumentNullException(nameof(licenseName));

			if(licenseCode == null)
				throw new ArgumentNullException(nameof(licenseCode));

			// Create returns null for a pair it rejects; in that case details are cleared and
			// nothing is saved. A valid but expired license is saved, yet the method returns
			// false.
			var licenseDetails = AppLicenseDetails.Create(licenseName, licenseCode);

			if(licenseDetails != null)
			{
				SetLicenseDetails(licenseDetails);
				SaveLicenseDetails(licenseName, licenseCode);

				return LicenseState == AppLicenseState.FullLicense;
			}

			SetLicenseDetails(null);
			return false;
		}

		/// <summary>
		/// Deactivates the active process license.
		/// </summary>
		public void Deactivate()
		{
			if(LicenseDetails != null)
			{
				SetLicenseDetails(null);
				// Empty values are stored rather than removed; on load, empty values mean no
				// license.
				SaveLicenseDetails(string.Empty, string.Empty);
			}
		}

		/// <summary>
		/// Raises the <see cref="AppLicenseManager.LicenseStateChanged"/> event.
		/// </summary>
		protected void OnLicenseStateChanged()
		{
			if(LicenseStateChanged != null)
				LicenseStateChanged(this, EventArgs.Empty);
		}

		private void SetLicenseDetails()
		{
			var settings = _settingsRepository.GetLicenseDetails();

			// Both values must be present, or the stored license is treated as absent.
			if(!string.IsNullOrEmpty(settings.Key) && !string.IsNullOrEmpty(settings.Value))
			{
				var licenseName = string.Empty;
				var licenseCode = string.Empty;

				try
				{
					// use a magic number to simply scramble the values in the settings
					licenseName = settings.Key.Base64Decode().XorEncrypt((byte)0x2A);
					licenseCode = settings.Value.Base64Decode().XorEncrypt((byte)0x2A);
				}
				catch(FormatException ex)
				{
					Logger.Error(ae.ov(1665212141), ex);
				}

				this._licenseDetails = AppLicenseDetails.Create(licenseName, licenseCode);
			}
			else
				this._licenseDetails = null;
		}

		private void SaveLicenseDetails(string licenseName, string licenseCode)
		{
			licenseName = licenseName.TrimNull();
			licenseCode = licenseCode.TrimNull();

			// use a magic number to simply scramble the values in the settings
			licenseName = licenseName.XorEncrypt((byte)0x2A).Base64Encode();
			licenseCode = licenseCode.XorEncrypt((byte)0x2A).Base64Encode();

			_settingsRepository.SaveLicenseDetails(licenseName, licenseCode);
		}

		private void ValidateTrialStart()
		{
			var settingsValue = this._settingsRepository.GetTrialStart<string>();

			if(!string.IsNullOrEmpty(settingsValue))
			{
				// use a magic number to simply scramble the values in the settings
				try
				{
					settingsValue = settingsValue.Base64Decode();
					settingsValue = settingsValue.XorEncrypt((byte)0x61);

					var value = DateTime.ParseExact(settingsValue, ae.ov(1665212114), CultureInfo.InvariantCulture);
					// Remaining days are 30 minus the whole UTC days since the start. Example:
					// started 10 days ago gives 20. A start more than 30 days ago or in the future
					// gives 0, which also keeps the byte cast in range.
					var days = 30 - (int)(DateTime.UtcNow.Date - value).TotalDays;

					_trialDaysLeft = (byte)(days < 0 || days > 30 ? 0 : days);
				}
				catch(Exception ex)
				{
					Logger.Error(ae.ov(1665212099), ex);
					_trialDaysLeft = (byte)0;
				}
			}
			else
			{
				// With no stored start, today's UTC date becomes the start and the full 30 days
				// apply.
				var value = DateTime.UtcNow.Date;

				// use a magic number to simply scramble the values in the settings
				settingsValue = value.ToString(ae.ov(1665212114), CultureInfo.InvariantCulture);
				settingsValue = settingsValue.XorEncrypt((byte)0x61);
				settingsValue = settingsValue.Base64Encode();

				this._settingsRepository.SetTrialStart(settingsValue);

				_trialDaysLeft = 30;
			}
		}
	}

}
