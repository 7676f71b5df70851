/*
 * Lists the PowerPoint add-ins registered under the current-user and local-machine hives and can
 * write them to the verbose log. GetInstalledPrograms opens each hive's Addins key in turn and
 * passes it to EnumerateAddInsFromRegistry, which turns each subkey into an InstalledProgram.
 * Failures at the hive, listing and per-add-in levels are logged as warnings and skipped, so the
 * result can be partial or empty without the methods throwing for registry errors.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;

static class ProgramRegistry {
	public static IList<InstalledProgram> GetInstalledPrograms() {
		List<InstalledProgram> programs = new List<InstalledProgram>();

		// Current-user entries come first in the list, then local-machine ones; an add-in
		// registered in both hives appears twice.
		try {
			using (Microsoft.Win32.RegistryKey userKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\PowerPoint\Addins", false)) {
				if (userKey != null) {
					programs.AddRange(EnumerateAddInsFromRegistry(userKey, true));
				}
			}
		} catch (Exception ex) {
			Lantevex.QuataTor.Common.Utilities.Logging.Logger.Warn("Unable to locate/check Office Registry key for Current User", ex);
		}

		try {
			using (Microsoft.Win32.RegistryKey machineKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Office\PowerPoint\Addins", false)) {
				if (machineKey != null) {
					programs.AddRange(EnumerateAddInsFromRegistry(machineKey, false));
				}
			}
		} catch (Exception ex) {
			Lantevex.QuataTor.Common.Utilities.Logging.Logger.Warn("Unable to locate/check Office Registry key for Local Machine", ex);
		}

		return programs;
	}

	public static void LogInstalledPrograms() {
		// Returns before touching the registry unless the logger is set to Verbose or a more
		// detailed level.
		if (Lantevex.QuataTor.Common.Utilities.Logging.Logger.LogLevel < Lantevex.QuataTor.Common.Utilities.Logging.LogLevel.Verbose) {
			return;
		}

		IList<InstalledProgram> programs = GetInstalledPrograms();

		if (programs.Count > 0) {
			foreach (InstalledProgram program in programs) {
				Lantevex.QuataTor.Common.Utilities.Logging.Logger.Verbose("Detected Add-In Info: {0} | {1} | {2} | {3}", program.GetKeyName(), program.GetDisplayName(), program.GetRegistryDword(), program.IsCurrentUser());
			}
		} else {
			Lantevex.QuataTor.Common.Utilities.Logging.Logger.Verbose("Detected NO Add-In Information");
		}
	}

	private static IList<InstalledProgram> EnumerateAddInsFromRegistry(Microsoft.Win32.RegistryKey parentKey, bool isCurrentUser) {
		if (parentKey == null) throw new ArgumentNullException();

		List<InstalledProgram> result = new List<InstalledProgram>();

		try {
			string[] subKeyNames = parentKey.GetSubKeyNames();

			foreach (string subKeyName in subKeyNames) {
				InstalledProgram program = new InstalledProgram();
				program.SetKeyName(subKeyName);
				program.SetCurrentUser(isCurrentUser);

				// Any exception here, such as a LoadBehavior value stored as a non-DWORD type
				// failing the Int32 cast, drops only this add-in.
				try {
					using (Microsoft.Win32.RegistryKey addInKey = parentKey.OpenSubKey(subKeyName, false)) {
						if (addInKey != null) {
							program.SetDisplayName((string)addInKey.GetValue("FriendlyName", string.Empty));
							program.SetPublisher((string)addInKey.GetValue("Description", string.Empty));
							program.SetRegistryDword((Int32)addInKey.GetValue("LoadBehavior", 0));
							program.SetUninstallString((string)addInKey.GetValue("Manifest", string.Empty));
						} else {
							// A subkey that vanished or can't be opened is skipped without being
							// added.
							continue;
						}
					}

					// Without a Manifest value, the uninstall string falls back to a COM lookup:
					// the default value of the key name's CLSID subkey in HKCR gives a class ID,
					// and the default value of that ID under HKCR's CLSID key is stored instead. A
					// missing key or empty value at any step leaves the add-in out of the result
					// entirely.
					if (String.IsNullOrEmpty(program.GetUninstallString())) {
						using (Microsoft.Win32.RegistryKey classKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(String.Format(@"{0}\CLSID", program.GetKeyName()), false)) {
							if (classKey == null) continue;

							program.SetProgId((string)classKey.GetValue(string.Empty, string.Empty));
							if (String.IsNullOrEmpty(program.GetProgId())) continue;

							using (Microsoft.Win32.RegistryKey clsidKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(string.Format(@"CLSID\{0}", program.GetProgId()))) {
								if (clsidKey == null) continue;

								program.SetUninstallString((string)clsidKey.GetValue(string.Empty, string.Empty));
							}
						}
					}

					// Reached only when a Manifest value exists or the class lookup succeeded.
					result.Add(program);
				} catch (Exception ex) {
					Lantevex.QuataTor.Common.Utilities.Logging.Logger.Warn("Unable to retrieve add-in details", ex);
				}
			}
		} catch (Exception ex) {
			Lantevex.QuataTor.Common.Utilities.Logging.Logger.Warn("Unable to list Add-Ins from Registry", ex);
		}

		return result;
	}
}
