using System;
using System.Threading;
using Lyrpack2010.Architecture;

namespace Lyrpack2010.Loader {
	class Program {
		static Mutex Mutex;

		static void Main() {
			NativeWrappers.ChangeWindowVisibility(Console.Title, false);

			try {
				if (CreateInstanceMutex()) {
					SharedMethods.TryStartProcess("Lyrpack2010.exe");
					ReleaseInstanceMutex();
				}
			} catch {
			}
		}

		static bool CreateInstanceMutex() {
			bool created;
			Mutex = new Mutex(true, "Lyrpack2010.Loader", out created);
			if (!created)
				ReleaseInstanceMutex();
			return created;
		}

		static void ReleaseInstanceMutex() {
			if (Mutex != null)
				Mutex.Close();
		}
	}
}
