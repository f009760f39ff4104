using System;

namespace Lyrpack2010.Architecture.PlayerWatching
{
	public class MediaItem
	{
		public String Album { get; set; }

		public String Author { get; set; }

		public String Title { get; set; }

		public String File { get; set; }
	}
}
