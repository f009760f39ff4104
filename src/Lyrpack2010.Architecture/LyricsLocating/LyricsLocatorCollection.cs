/*
 * Holds the lyrics locator plug-ins loaded from the locators path and keeps an optional Dispatcher
 * for raising events. It finds a locator by provider name and orders LocalLocator after the
 * others.
 */
using System;

using System.Linq;
using System.Windows.Threading;

using Lyrpack2010.Architecture.PlugIn;
using Lyrpack2010.Architecture.LyricsLocating.BuiltInLyricsLocator;

namespace Lyrpack2010.Architecture.LyricsLocating
{
	public class LyricsLocatorCollection : PlugInCollection<LyricsLocatorBase>
	{
		public LyricsLocatorCollection()
			: base()
		{
		}

		public LyricsLocatorCollection(Dispatcher dispatcher)
			: this()
		{
			// This is the only place Dispatcher is set, so after the parameterless constructor it
			// stays null and LyricsLocator raises its events on the calling thread.
			Dispatcher = dispatcher;
		}


		public Dispatcher Dispatcher { get; private set; }


		public override String AssemblySource
		{
			get { return SharedStrings.LyricsLocatorsFullPath; }
		}

		public LyricsLocatorBase this[String provider]
		{
			get
			{
				// Returns null when no locator has this provider and the first one when several
				// do.
				return this.FirstOrDefault(item => item.Provider == provider);
			}
		}


		protected override int Sort(Type a, Type b)
		{
			// Under the usual comparison sign convention, LocalLocator sorts after every other
			// type, and all other pairs compare equal.
			if (a == typeof(LocalLocator))
			{
				return 1;
			}
			else if (b == typeof(LocalLocator))
			{
				return -1;
			}
			else
			{
				return 0;
			}
		}
	}
}
