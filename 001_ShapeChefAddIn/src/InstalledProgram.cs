/// <summary>
/// Holds the details of one PowerPoint add-in registration as plain fields with getter and setter
/// pairs, which ProgramRegistry fills from the registry and then logs. ToString renders all fields
/// as a tab-aligned, quoted block for diagnostics.
/// </summary>
sealed class InstalledProgram {
	private string keyName;
	private string progId;
	private string displayName;
	private string publisher;
	/// <summary>
	/// Holds the add-in's LoadBehavior value as read from the registry, or 0 when that value is
	/// absent.
	/// </summary>
	private int registryDword;
	/// <summary>
	/// True when the entry came from the current-user hive, false when it came from local machine.
	/// </summary>
	private bool currentUser;
	private string uninstallString;

	public InstalledProgram() { }

	public string GetKeyName() { return keyName; }
	public void SetKeyName(string value) { keyName = value; }

	public string GetProgId() { return progId; }
	public void SetProgId(string value) { progId = value; }

	public string GetDisplayName() { return displayName; }
	public void SetDisplayName(string value) { displayName = value; }

	public string GetPublisher() { return publisher; }
	public void SetPublisher(string value) { publisher = value; }

	public int GetRegistryDword() { return registryDword; }
	public void SetRegistryDword(int value) { registryDword = value; }

	public bool IsCurrentUser() { return currentUser; }
	public void SetCurrentUser(bool value) { currentUser = value; }

	public string GetUninstallString() { return uninstallString; }
	public void SetUninstallString(string value) { uninstallString = value; }

	/// <summary>
	/// Builds seven labelled lines, one per field in declaration order, each value in double
	/// quotes; the last line has no trailing newline so callers can append their own.
	/// </summary>
	public override string ToString() {
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.AppendLine(string.Format("BundleUpgradeCode :\t\"{0}\"", this.GetKeyName()));
		sb.AppendLine(string.Format("BundleProviderKey :\t\"{0}\"", this.GetProgId()));
		sb.AppendLine(string.Format("DisplayVersion    :\t\"{0}\"", this.GetDisplayName()));
		sb.AppendLine(string.Format("DisplayName       :\t\"{0}\"", this.GetPublisher()));
		sb.AppendLine(string.Format("BundleVersion     :\t\"{0}\"", this.GetRegistryDword()));
		sb.AppendLine(string.Format("IsMachineInstall  :\t\"{0}\"", this.IsCurrentUser()));
		sb.Append(string.Format("Uninstaller       :\t\"{0}\"", this.GetUninstallString()));
		return sb.ToString();
	}
}
