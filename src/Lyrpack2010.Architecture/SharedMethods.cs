/*
 * Process, network and registry helpers. They start a program and optionally wait for its exit
 * code, test connectivity by resolving known host names, probe write access under
 * HKEY_LOCAL_MACHINE, and relaunch the application's own executable either normally or through the
 * runas verb.
 */
using System;

using System.IO;
using System.Net;
using System.Security.Principal;
using System.Diagnostics;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Interop;
using System.Management;
using System.Security;

using Microsoft.Win32;

namespace Lyrpack2010.Architecture
{
	public static class SharedMethods
	{
		public static bool TryRunProcess(String fileName, bool hiddenWindow, out int exitCode)
		{
			// Stays -1 when the process cannot be started or throws.
			exitCode = -1;
			
			Process p = new Process();
			ProcessStartInfo info = new ProcessStartInfo(fileName);
			info.WindowStyle = hiddenWindow ? ProcessWindowStyle.Hidden : ProcessWindowStyle.Normal;
			p.StartInfo = info;

			try
			{
				if (p.Start())
				{
					// Blocks the calling thread until the child exits, with no timeout.
					p.WaitForExit();
					exitCode = p.ExitCode;
					return true;
				}
			}
			catch
			{
			}
			finally
			{
				p.Dispose();
			}
			
			return false;
		}

		public static bool TryStartProcess(String fileName)
		{
			Process p = new Process();
			ProcessStartInfo info = new ProcessStartInfo(fileName);
			p.StartInfo = info;

			try
			{
				if (p.Start())
				{
					return true;
				}
			}
			catch
			{
			}
			finally
			{
				// Disposing the Process object only releases its handle, and the started program
				// keeps running.
				p.Dispose();
			}

			return false;
		}

		public static bool HasInternetConnection()
		{
			String[] testHostArr = new String[]
			{
				"www.google.com",
				"www.microsoft.com"
			};

			foreach(String testHost in testHostArr)
			{
				try
				{
					// Any successful DNS lookup of either host counts as connected, and false
					// comes only after both fail. This tests name resolution, not a real
					// connection.
					IPHostEntry ip = Dns.GetHostEntry(testHost);
					if (ip != null)
					{
						return true;
					}
				}
				catch
				{
				}
			}

			return false;
		}

		public static bool HasRegistryWriteAccess()
		{
			try
			{
				Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\Cysafen2010\\Lyrpack2010", "RegistryWriteTest", "RegistryWriteTestValue");
				// The test value is written and then overwritten with an empty string, so the
				// value name stays in the key. Without write rights to that hive the first call
				// throws and the method returns false.
				Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\Cysafen2010\\Lyrpack2010", "RegistryWriteTest", String.Empty);
				return true;
			}
			catch
			{
			}

			return false;
		}

		public static bool ReRunAsRegularUser()
		{
			Process p = new Process()
			{
				StartInfo = { FileName = Path.Combine(SharedStrings.StartupFolder, "Lyrpack2010.exe") }
			};
			// Exceptions from Start are not caught here and reach the caller.
			return p.Start();
		}

		public static bool ReRunAsElevatedUser()
		{
			Process p = new Process()
			{
				StartInfo = { UseShellExecute = true, FileName = Path.Combine(SharedStrings.StartupFolder, "Lyrpack2010.exe"), Verb = "runas" }
			};
			return p.Start();
		}
	}
}
