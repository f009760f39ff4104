using Lyrpack2010.Architecture;

namespace Lyrpack2010.UpdateInitiator {
	/// <summary>
	/// Run by the update window, which reads the exit code: -1 no update or no check, -2 the
	/// download failed, -3 the installer did not start, 0 the installer started.
	/// </summary>
	class Program {
		static int Main() {
			if (!UpdateMethods.TryGetIsUpdateAvailable())
				return -1;
			if (!UpdateMethods.TryDownloadLatestUpdate())
				return -2;

			try {
				if (!UpdateMethods.TryStartInstallLatestUpdate())
					return -3;
			} catch {
				return -3;
			}
			return 0;
		}
	}
}
