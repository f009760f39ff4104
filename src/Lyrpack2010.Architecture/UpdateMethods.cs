/*
 * Self-update in three steps against the update service. It compares the installed version from
 * the registry with the server's latest version, downloads the installer bytes to a fixed file in
 * the update folder, and launches that file. Each step reports success as a bool, and the first
 * two swallow every exception.
 */
using System;

using System.IO;
using System.Diagnostics;

using Microsoft.Win32;

using Lyrpack2010.Architecture.Lyrpack2010UpdateSvc;

namespace Lyrpack2010.Architecture
{
	public static class UpdateMethods
	{
		public static bool TryGetIsUpdateAvailable()
		{
			try
			{
				using (UpdateSvcClient client = new UpdateSvcClient())
				{
					object value = Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Cysafen2010\\Lyrpack2010", "VersionNumber", String.Empty);
					String currentVersionStr = value == null ? String.Empty : (value as String);
					Version currentVersion = new Version(currentVersionStr);

					String serverVersionStr = client.GetLatestUpdateVersion();
					Version serverVersion = new Version(serverVersionStr);

					if (serverVersion > currentVersion)
					{
						return true;
					}
				}
			}
			catch
			{
			}

			return false;
		}

		public static bool TryDownloadLatestUpdate()
		{
			try
			{
				using (UpdateSvcClient client = new UpdateSvcClient())
				{
					String installerPath = Path.Combine(SharedStrings.UpdateFileStoragePath, "Lyrpack2010Update.exe");

					byte[] updateFile = client.GetLatestUpdate();
					// A null payload counts as no update. The folder is created on demand, and any
					// earlier installer file is overwritten.
					if (updateFile != null)
					{
						if (!Directory.Exists(SharedStrings.UpdateFileStoragePath))
						{
							Directory.CreateDirectory(SharedStrings.UpdateFileStoragePath);
						}

						File.WriteAllBytes(installerPath, updateFile);

						return true;
					}
				}
			}
			catch
			{
			}
			
			return false;
		}

		public static bool TryStartInstallLatestUpdate()
		{
			String installerPath = Path.Combine(SharedStrings.UpdateFileStoragePath, "Lyrpack2010Update.exe");

			// Only launches the file written by TryDownloadLatestUpdate and does not wait for it.
			// Exceptions from Start are not caught here.
			if (File.Exists(installerPath))
			{
				ProcessStartInfo info = new ProcessStartInfo(installerPath);
				Process p = new Process()
				{
					StartInfo = info
				};

				if (p.Start())
				{
					return true;
				}
			}

			return false;
		}
	}
}
