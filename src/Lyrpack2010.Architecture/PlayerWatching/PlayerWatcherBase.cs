using System;
using System.Diagnostics;

namespace Lyrpack2010.Architecture.PlayerWatching
{
	/// <summary>
	/// Watches one media player for its current song.
	/// </summary>
	public abstract class PlayerWatcherBase : IDisposable
	{
		public abstract event Action<PlayerWatcherBase, PlayerItem> MediaChanged;

		/// <summary>
		/// The player's executable name without extension.
		/// </summary>
		public abstract String PlayerProcessName { get; }

		public abstract String PlayerProcessDescription { get; }

		public abstract String PlayerName { get; }

		/// <summary>
		/// The player's current song, or null when the player is not running.
		/// </summary>
		public abstract PlayerItem ProbeWatcher();

		public virtual void StartWatcher()
		{
		}

		public virtual void StopWatcher()
		{
		}

		public bool IsPlayerRunning()
		{
			Process[] processes = Process.GetProcessesByName(PlayerProcessName);

			foreach (Process process in processes)
			{
				process.Dispose();
			}

			return processes.Length > 0;
		}

		/// <summary>
		/// The watchers' Dispose(bool) calls this, so it must not call Dispose(bool) back.
		/// </summary>
		public virtual void Dispose()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}
}
