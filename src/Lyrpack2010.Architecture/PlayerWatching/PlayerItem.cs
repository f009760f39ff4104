using System;

namespace Lyrpack2010.Architecture.PlayerWatching
{
	/// <summary>
	/// The song a player has and when it was seen.
	/// </summary>
	public class PlayerItem
	{
		public MediaItem CurrentItem { get; set; }

		public DateTime AcquisitionTime { get; set; }

		/// <summary>
		/// A copy whose MediaItem is copied too.
		/// </summary>
		public PlayerItem Clone()
		{
			PlayerItem clone = new PlayerItem();
			clone.AcquisitionTime = AcquisitionTime;

			if (CurrentItem != null)
			{
				clone.CurrentItem = new MediaItem()
				{
					Album = CurrentItem.Album,
					Author = CurrentItem.Author,
					Title = CurrentItem.Title,
					File = CurrentItem.File
				};
			}

			return clone;
		}
	}
}
