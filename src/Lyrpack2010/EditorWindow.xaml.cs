namespace Lyrpack2010
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using Lyrpack2010.Architecture.LyricsLocating;
    using Lyrpack2010.Architecture.LyricsLocating.BuiltInLyricsLocator;
    using Lyrpack2010.Architecture.PlayerWatching;
    using Lyrpack2010.Controls.Primitives;

    /// <summary>
    /// Interaction logic for EditorWindow.xaml
    /// </summary>
    public sealed partial class EditorWindow : WindowBaseControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EditorWindow"/> class.
        /// </summary>
        public EditorWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EditorWindow"/> class.
        /// </summary>
        /// <param name="player">The player.</param>
        /// <param name="lyrics">The lyrics.</param>
        public EditorWindow(PlayerItem player, LyricsItem lyrics) : this(player)
        {
            // A null lyrics item is replaced by a new one marked valid, so the placeholder text is
            // shown as ordinary lyrics and the window is not forced topmost.
            if (lyrics == null)
            {
                lyrics = new LyricsItem();
                lyrics.HasValidLyrics = true;
                lyrics.Lyrics = "Enter lyrics and save.";
            }

            // Saving writes into this same object, so the caller sees the edited text and local
            // flag on the item it passed in.
            this.CurrentLyricsItem = lyrics;

            if (this.CurrentLyricsItem.HasValidLyrics)
            {
                this.LyricsView.LyricsText.Text = this.CurrentLyricsItem.Lyrics;
            }
            else
            {
                // Invalid lyrics are not shown; the box gets instructions instead, and saving will
                // overwrite the item's lyrics with whatever the box then holds.
                this.LyricsView.LyricsText.Text =
                    "Copy and paste the lyrics " + Environment.NewLine +
                    "shown by your browser into" + Environment.NewLine +
                    "this box and save.";
                
                // Force invalid lyrics, ie new lyrics, to the top until dealt with
                this.Topmost = true; 
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EditorWindow"/> class.
        /// </summary>
        /// <param name="player">The player.</param>
        private EditorWindow(PlayerItem player) : this()
        {
            // With a null player the title stays at its default and CurrentPlayerItem stays null,
            // so a later save would fail and fall into the retry prompt.
            if (player != null)
            {
                this.CurrentPlayerItem = player;

                // Both Author and Title are read from CurrentItem, so the player's CurrentItem
                // must not be null here.
                this.Title =
                    String.Format(
                        CultureInfo.CurrentCulture,
                        "{0} - {1}",
                        player.CurrentItem.Author,
                        player.CurrentItem.Title);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the current player item.
        /// </summary>
        /// <value>
        /// The current player item.
        /// </value>
        public PlayerItem CurrentPlayerItem { get; private set; }

        /// <summary>
        /// Gets or sets the current lyrics item.
        /// </summary>
        /// <value>
        /// The current lyrics item.
        /// </value>
        public LyricsItem CurrentLyricsItem { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Method that handles the Save And Return event.
        /// </summary>
        /// <param name="sender">The control raising the event.</param>
        /// <param name="e">The events args.</param>
        private void OnSaveAndReturnClicked(object sender, RoutedEventArgs e)
        {
            this.SaveChanges();
        }

        /// <summary>
        /// Saves the changes.
        /// </summary>
        private void SaveChanges()
        {
            bool cancelled = false;

            // Kept so that a Cancel can restore the item's text; the item is changed in place
            // before the save is attempted.
            var oldLyrics = this.CurrentLyricsItem.Lyrics;

            this.CurrentLyricsItem.Lyrics = this.LyricsView.LyricsText.Text;

            // Loops only while the user answers Yes to a retry; a success, a No or a Cancel each
            // leave through the break below.
            while (true)
            {
                try
                {
                    LocalLocator local = new LocalLocator();
                    
                    this.CurrentLyricsItem.LyricsAreLocal =
                        local.SaveLyrics(this.CurrentPlayerItem.CurrentItem, this.CurrentLyricsItem);
                }
                catch (Exception)
                {
                    MessageBoxResult result =
                        MessageBox.Show(
                            this,
                            "A problem occured saving lyrics, do you wish to retry?",
                            "Save Lyrics Error",
                            MessageBoxButton.YesNoCancel);

                    // Yes retries the save with the same text; No falls through to the break and
                    // still closes with a true dialog result, keeping the edited text even though
                    // the save failed.
                    if (result == MessageBoxResult.Yes)
                    {
                        continue;
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        // Cancel restores the old text and leaves the dialog result unset, so the
                        // window stays open for more editing.
                        this.CurrentLyricsItem.Lyrics = oldLyrics;

                        cancelled = true;
                    }
                }

                break;
            }

            if (!cancelled)
            {
                // Setting DialogResult closes the window, which only works when it was opened with
                // ShowDialog.
                this.DialogResult = true;
            }
        }

        #endregion
    }
}
