using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Lyrpack2010.Architecture.PlugIn;
using Lyrpack2010.Architecture.ThreadBase;

namespace Lyrpack2010.Architecture.PlayerWatching
{
	/// <summary>
	/// Loads the player watchers and reports each song that differs from the last one reported,
	/// seen through a watcher's own event or by probing the watchers every second (iTunes has no
	/// event, and a player may start after the watching did).
	/// </summary>
	public class PlayerWatcher : PlugInCollection<PlayerWatcherBase>
	{
		private readonly object propReportLock = new object();
		private readonly ProbingThread propProbingThread;
		private MediaItem propLastReported;
		private MediaItem propLastProbed;
		private bool propIsWatching;

		public PlayerWatcher(Dispatcher dispatcher)
			: base()
		{
			Dispatcher = dispatcher;
			propProbingThread = new ProbingThread(this);
			propProbingThread.PollComplete += OnProbeComplete;
		}


		public event Action<PlayerWatcherBase, PlayerItem> PlayerMediaChanged;


		public Dispatcher Dispatcher { get; private set; }

		public override String AssemblySource
		{
			get { return SharedStrings.PlayerWatchersFullPath; }
		}


		public void StartWatching()
		{
			propIsWatching = true;

			foreach (PlayerWatcherBase watcher in this)
			{
				watcher.MediaChanged += OnMediaChanged;
				watcher.StartWatcher();
			}

			propProbingThread.StartPolling();
		}

		/// <summary>
		/// After this no report is raised, not even by a probe that was already running.
		/// </summary>
		public void StopWatching()
		{
			lock (propReportLock)
			{
				propIsWatching = false;
			}

			propProbingThread.StopPolling();

			foreach (PlayerWatcherBase watcher in this)
			{
				watcher.StopWatcher();
				watcher.MediaChanged -= OnMediaChanged;
			}
		}

		public override void Dispose()
		{
			StopWatching();
			propProbingThread.Dispose();

			base.Dispose();
		}


		/// <summary>
		/// A probe reports only a change it saw itself, so that a probe which read the player just
		/// before a change cannot bring back the song that a watcher's own event has replaced.
		/// </summary>
		private void OnProbeComplete(KeyValuePair<PlayerWatcherBase, PlayerItem> probe)
		{
			lock (propReportLock)
			{
				if (IsSameSong(propLastProbed, probe.Value.CurrentItem))
				{
					return;
				}

				propLastProbed = probe.Value.CurrentItem;
			}

			OnMediaChanged(probe.Key, probe.Value);
		}

		private void OnMediaChanged(PlayerWatcherBase watcher, PlayerItem item)
		{
			if (item == null || item.CurrentItem == null)
			{
				return;
			}

			lock (propReportLock)
			{
				if (!propIsWatching || IsSameSong(propLastReported, item.CurrentItem))
				{
					return;
				}

				propLastReported = item.CurrentItem;
			}

			if (PlayerMediaChanged != null)
			{
				if (Dispatcher == null)
				{
					PlayerMediaChanged(watcher, item);
				}
				else
				{
					Dispatcher.BeginInvoke(DispatcherPriority.Normal, PlayerMediaChanged, watcher, item);
				}
			}
		}


		private static bool IsSameSong(MediaItem a, MediaItem b)
		{
			return a != null && b != null && a.Author == b.Author && a.Title == b.Title;
		}


		/// <summary>
		/// Probes the watchers in turn; the first running player gives the result.
		/// </summary>
		private sealed class ProbingThread : PollingThread<KeyValuePair<PlayerWatcherBase, PlayerItem>>
		{
			private readonly PlayerWatcher propWatchers;

			public ProbingThread(PlayerWatcher watchers)
				: base()
			{
				propWatchers = watchers;
				PollingInterval = TimeSpan.FromSeconds(1);
			}

			protected override TimeSpan PollingInterval { get; set; }

			protected override bool PollingMethod(out KeyValuePair<PlayerWatcherBase, PlayerItem> result)
			{
				foreach (PlayerWatcherBase watcher in propWatchers)
				{
					PlayerItem item = watcher.ProbeWatcher();
					if (item != null)
					{
						result = new KeyValuePair<PlayerWatcherBase, PlayerItem>(watcher, item);
						return true;
					}
				}

				result = default(KeyValuePair<PlayerWatcherBase, PlayerItem>);
				return false;
			}
		}
	}
}
