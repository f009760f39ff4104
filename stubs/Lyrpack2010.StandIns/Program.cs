// Starts one of the stand-ins for the services this machine cannot reach, until it is stopped.
using System;
using System.Threading;

namespace Lyrpack2010.StandIns
{
	static class Program
	{
		static int Main(String[] args)
		{
			if (args.Length == 2 && args[0] == "registration")
			{
				RegistrationSvcStandIn.Open(args[1]);
			}
			else if (args.Length == 4 && args[0] == "update")
			{
				UpdateSvcStandIn.Open(args[1], args[2], args[3]);
			}
			else if (args.Length == 3 && args[0] == "lyrics")
			{
				LyricsSiteStandIn.Start(int.Parse(args[1]), args[2]);
			}
			else
			{
				Console.WriteLine("usage: Lyrpack2010.StandIns.exe registration ADDRESS");
				Console.WriteLine("       Lyrpack2010.StandIns.exe update ADDRESS VERSION INSTALLER_FILE");
				Console.WriteLine("       Lyrpack2010.StandIns.exe lyrics PORT PAGES_FOLDER");
				return 1;
			}

			Console.WriteLine("Running; stop with Ctrl+C.");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
