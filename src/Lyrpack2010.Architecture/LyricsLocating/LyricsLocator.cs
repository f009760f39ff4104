using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using Lyrpack2010.Architecture.PlayerWatching;

namespace Lyrpack2010.Architecture.LyricsLocating
{
	/// <summary>
	/// Runs each locator of the collection in turn on one background thread. Results are reported
	/// through events, which go through the Dispatcher when one was given.
	/// </summary>
	public class LyricsLocator : LyricsLocatorCollection
	{

		public LyricsLocator()
			: base()
		{
		}

		public LyricsLocator(Dispatcher dispatcher)
			: base(dispatcher)
		{
		}


		public event Action LyricsSearchStarted;

		public event Action LyricsSearchAborted;

		public event Action<SynchronizedCollection<LyricsItem>> LyricsSearchComplete;

		public event Action<SynchronizedCollection<LyricsItem>> LyricsFound;


		public bool IsSearching { get; private set; }
		private bool propAbortPending;

		private Thread propLocatorThread;

		private readonly LyricsCollection propLyricsCache = new LyricsCollection();
		public LyricsCollection LyricsCache
		{
			get { return propLyricsCache; }
		}
		

		/// <summary>
		/// Each call creates a new thread. A search that is already running is not stopped here, so
		/// call StopLocating first.
		/// </summary>
		public void StartLocating(MediaItem media)
		{
			IsSearching = true;
			propAbortPending = false;

			ParameterizedThreadStart entryPoint = new ParameterizedThreadStart(FindLyrics);
			propLocatorThread = new Thread(entryPoint);
			propLocatorThread.Start(media);
		}

		public void StopLocating()
		{
			// FindLyrics also reads this flag between locators. When it sees it, it raises the
			// aborted event itself.
			propAbortPending = true;
			if (propLocatorThread != null && propLocatorThread.IsAlive)
			{
				propLocatorThread.Abort();
				IsSearching = false;
				// The cache is cleared so listeners never see partial results from an aborted
				// search.
				propLyricsCache.Clear();
				RaiseLyricsSearchAbortedEvent();
			}
		}


		public override void Dispose()
		{
			// The search thread is stopped before the base collection is disposed.
			StopLocating();
			GC.SuppressFinalize(this);

			base.Dispose();
		}


		private void FindLyrics(Object media)
		{
			propLyricsCache.Clear();
			RaiseLyricsSearchStartedEvent();

			SynchronizedCollection<LyricsItem> lyricsReferenceList = new SynchronizedCollection<LyricsItem>();
			foreach (LyricsLocatorBase currentLocator in this)
			{
				if (propAbortPending == true)
				{
					IsSearching = false;
					propAbortPending = false;
					RaiseLyricsSearchAbortedEvent();
					return;
				}

				// skip searching on those locator that requires internet connection
				// if there is no internet connection available
				if(currentLocator.RequiresInternet == true && SharedMethods.HasInternetConnection() == false)
				{
					continue;
				}

				// One list instance is reused for every locator. LyricsFound gets it after every
				// item, so handlers see only the current locator's items so far and must copy them
				// to keep them.
				lyricsReferenceList.Clear();
				// Actually start the searching.
				foreach(LyricsItem lyricsItem in currentLocator.TryFindLyrics(media as MediaItem))
				{
					lyricsReferenceList.Add(lyricsItem);

					RaiseLyricsFoundEvent(lyricsReferenceList);
				}
				// The cache gathers the items of all locators, and it is the cache that
				// LyricsSearchComplete receives.
				propLyricsCache.AddRange(lyricsReferenceList);
			}
			IsSearching = false;

			RaiseLyricsSearchCompleteEvent(propLyricsCache);
		}

		/// <summary>
		/// Request the Dispatcher to raise an event on the UI thread by
		/// using the Dispatcher's Invoke() method. This will provide thread
		/// safety for the results.
		/// </summary>
		private void RaiseLyricsSearchStartedEvent()
		{
			if (LyricsSearchStarted != null)
			{
				if (Dispatcher == null)
				{
					LyricsSearchStarted();
				}
				else
				{
					// Invoke blocks the search thread until the handlers have finished on the
					// Dispatcher thread.
					Dispatcher.Invoke((Delegate)LyricsSearchStarted);
				}
			}

		}

		/// <summary>
		/// Request the Dispatcher to raise an event on the UI thread by
		/// using the Dispatcher's Invoke() method. This will provide thread
		/// safety for the results.
		/// </summary>
		private void RaiseLyricsSearchCompleteEvent(SynchronizedCollection<LyricsItem> lyricsList)
		{
			if (LyricsSearchComplete != null)
			{
				if (Dispatcher == null)
				{
					LyricsSearchComplete(lyricsList);
				}
				else
				{
					Dispatcher.Invoke(LyricsSearchComplete, lyricsList);
				}
			}

		}

		/// <summary>
		/// Request the Dispatcher to raise an event on the UI thread by
		/// using the Dispatcher's Invoke() method. This will provide thread
		/// safety for the results.
		/// </summary>
		private void RaiseLyricsFoundEvent(SynchronizedCollection<LyricsItem> lyricsList)
		{
			if (LyricsFound != null)
			{
				if (Dispatcher == null)
				{
					LyricsFound(lyricsList);
				}
				else
				{
					Dispatcher.Invoke(LyricsFound, lyricsList);
				}
			}

		}

		/// <summary>
		/// Request the Dispatcher to raise an event on the UI thread by
		/// using the Dispatcher's BeginInvoke() method.
		/// </summary>
		private void RaiseLyricsSearchAbortedEvent()
		{
			if (LyricsSearchAborted != null)
			{
				if (Dispatcher == null)
				{
					LyricsSearchAborted();
				}
				else
				{
					// Unlike the other events, this one is queued without waiting, so the caller
					// continues before the handlers run.
					Dispatcher.BeginInvoke(LyricsSearchAborted);
				}
			}
		}
	}
}
