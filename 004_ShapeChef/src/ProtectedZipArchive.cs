/*
 * Keeps a password-protected zip archive on disk and tracks its file path under the lock returned
 * by GetUserState, raising a change event when the path changes. Writes, deletes, renames and
 * extractions first run a probe shared by the whole process: it writes a temporary
 * password-protected zip beside the archive and reads back its first bytes. The result is cached,
 * and when the probe sets it to true the operation throws instead of proceeding. Archives are
 * opened with UTF-8 entry names where needed, Zip64 where needed and the password held by the base
 * class.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Ionic.Zip;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Data.Common.Archive;

internal sealed class ProtectedZipArchive : ZipArchive, IArchive, IFileSystem
{
	public ProtectedZipArchive(string fileName, string password = null)
		: this((object)null, fileName, password)
	{
	}

	public ProtectedZipArchive(object userState, string fileName, string password = null)
		: base(userState, password)
	{
		if (fileName == null)
		{
			throw new ArgumentNullException("fileName");
		}
		_fileName = fileName;
	}

	private string _fileName = string.Empty;

	/// <summary>
	/// Shared by all instances: null means not probed yet or the last probe threw; true makes every
	/// guarded operation throw.
	/// </summary>
	private static SynchronizedValue<bool?> _isDrmSupported = new SynchronizedValue<bool?>(null);

	private event EventHandler FileNameChanged;

	public void AddChangedListener(EventHandler handler)
	{
		FileNameChanged += handler;
	}

	public void RemoveChangedListener(EventHandler handler)
	{
		FileNameChanged -= handler;
	}

	public string GetArchiveFileName()
	{
		lock (GetUserState())
		{
			return _fileName;
		}
	}

	internal void UpdateFilePath(string value)
	{
		lock (GetUserState())
		{
			// Setting the same path does nothing and raises no event.
			if (!(value != _fileName))
			{
				return;
			}
			_fileName = value;
		}
		// The event is raised after the lock is released, unlike SetArchiveFileName, which raises
		// it while holding the lock.
		OnChanged();
	}

	public void SetArchiveFileName(string name)
	{
		lock (GetUserState())
		{
			bool flag = false;
			// An open archive is closed before its file is moved, and Flush is called afterwards
			// only if it had been open.
			if (IsOpen)
			{
				Close(null);
				flag = true;
			}
			// If File.Move throws, for example because the target exists, _fileName keeps the old
			// path and an archive that was open stays closed.
			File.Move(_fileName, name);
			_fileName = name;
			if (flag)
			{
				Flush();
			}
			OnChanged();
		}
	}

	public void Delete()
	{
		lock (GetUserState())
		{
			// The stored path is kept after deletion, so GetArchiveFileName still returns it.
			Close(null);
			File.Delete(_fileName);
		}
	}

	public override void WriteFile(string virtualPath, Stream content)
	{
		EnsureDrmSupport(Path.GetDirectoryName(_fileName));
		base.WriteFile(virtualPath, content);
	}

	public override void DeleteFile(string virtualPath)
	{
		EnsureDrmSupport(Path.GetDirectoryName(_fileName));
		base.DeleteFile(virtualPath);
	}

	public override void Extract(string virtualPath, string directoryName)
	{
		EnsureDrmSupport(Path.GetDirectoryName(_fileName));
		base.Extract(virtualPath, directoryName);
	}

	public override void Extract(string virtualPath, string directoryName, IFileSystem source = null, ProgressDelegate onProgress = null)
	{
		// Sources of other IFileSystem types skip the probe; for a ProtectedZipArchive source, the
		// probe runs in that source's folder instead of this one's.
		if (source == null || source is ProtectedZipArchive)
		{
			EnsureDrmSupport(Path.GetDirectoryName((source == null) ? _fileName : ((ProtectedZipArchive)source)._fileName));
		}
		base.Extract(virtualPath, directoryName, source, onProgress);
	}

	public override void DeleteDirectory(string virtualPath)
	{
		EnsureDrmSupport(Path.GetDirectoryName(_fileName));
		base.DeleteDirectory(virtualPath);
	}

	public override void RenameFile(string sourcePath, string destinationPath)
	{
		// An empty sourcePath copies the whole archive file to destinationPath, overwriting it,
		// while this instance keeps its own path and raises no event.
		if (string.IsNullOrEmpty(sourcePath))
		{
			lock (GetUserState())
			{
				bool flag = false;
				if (IsOpen)
				{
					Close(null);
					flag = true;
				}
				File.Copy(_fileName, destinationPath, overwrite: true);
				if (flag)
				{
					Flush();
				}
			}
		}
		else
		{
			EnsureDrmSupport(Path.GetDirectoryName(_fileName));
			base.RenameFile(sourcePath, destinationPath);
		}
	}

	protected override ZipFile OpenZip()
	{
		// A ParallelDeflateThreshold of -1 turns off parallel compression in the zip library.
		return new ZipFile(_fileName)
		{
			AlternateEncodingUsage = ZipOption.AsNecessary,
			AlternateEncoding = global::System.Text.Encoding.UTF8,
			ParallelDeflateThreshold = -1L,
			UseZip64WhenSaving = Zip64Option.AsNecessary,
			Password = Password
		};
	}

	protected void OnChanged()
	{
		this.FileNameChanged?.Invoke(this, EventArgs.Empty);
	}

	private static void EnsureDrmSupport(string folderName)
	{
		// The lock ensures that concurrent callers wait for one probe rather than each running
		// their own.
		lock (_isDrmSupported.LockToken)
		{
			if (!_isDrmSupported.Value.HasValue)
			{
				try
				{
					string text = Utils.GenerateRandomFileName(folderName, ".zip");
					try
					{
						using (ZipFile zipFile = new ZipFile(text))
						{
							zipFile.ParallelDeflateThreshold = -1L;
							zipFile.Password = "$#drm_check#$";
							zipFile.UpdateEntry("$#drm_check#$", "");
							zipFile.Save();
						}
						using (FileStream fileStream = new FileStream(text, FileMode.Open, FileAccess.Read))
						{
							byte[] array = new byte[25];
							// The flag becomes true only if all 25 bytes could be read and their
							// UTF-8 text equals the marker string.
							_isDrmSupported.Value = (fileStream.Read(array, 0, array.Length) == array.Length && global::System.Text.Encoding.UTF8.GetString(array) == "$#drm_check#$");
						}
						Logger.Verbose("DRM support {0}", _isDrmSupported.Value.GetValueOrDefault() ? string.Empty : "not");
					}
					finally
					{
						// The temporary zip is removed whether or not the probe succeeded.
						if (File.Exists(text))
						{
							File.Delete(text);
						}
					}
				}
				catch (Exception exception)
				{
					// The error is only logged: the value stays null, so the next call probes
					// again and this operation proceeds.
					Logger.Error("An unexpected error occurred while detecting DRM support", exception);
				}
			}
			// A null or false value lets the caller's operation continue.
			if (_isDrmSupported.Value == true)
			{
				throw new FasooDrmException();
			}
		}
	}
}
