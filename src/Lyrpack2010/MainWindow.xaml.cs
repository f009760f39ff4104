using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Lyrpack2010
{
    using Lyrpack2010.Architecture.LyricsLocating;
    using Lyrpack2010.Architecture.PlayerWatching;
    using Lyrpack2010.Controls.Menus;
    using Lyrpack2010.Controls.Primitives;

    /// <summary>
    /// The main window for the application.
    /// </summary>
    public sealed partial class MainWindow :
        WindowBaseControl
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindow"/> class.
        /// </summary>
        public
        MainWindow()
        {
            // Loads the menus and the lyrics view; they are only usable from OnInitialized on.
            this.InitializeComponent();
        }
        #endregion


        #region Static fields and properties
        /// <summary>
        /// Gets or sets the current player item. If the app is currently
        /// playing a song this obviously indicates that song. If no song is
        /// currently playing, this indicates the last song that was played.
        /// If the app has recently been loaded and no song has played yet
        /// this will default to null.
        /// </summary>
        internal static PlayerItem
        CurrentPlayerItem { get; set; }

        /// <summary>
        /// Gets or sets the current lyrics item.
        /// </summary>
        internal static LyricsItem
        CurrentLyricsItem { get; set; }
        #endregion


        #region Instance properties
        /// <summary>
        /// Gets or sets the media player watcher.
        /// </summary>
        private PlayerWatcher
        PlayerWatcher { get; set; }

        /// <summary>
        /// Gets or sets the lyrics locator.
        /// </summary>
        private LyricsLocator
        LyricsLocator { get; set; }
        #endregion


        #region Event handlers
        /// <summary>
        /// Runs once the window's XAML has loaded, so LyricsView and the menus exist here. Until a
        /// song plays, the placeholder text below stays shown.
        /// </summary>
        private void
        OnInitialized(object sender, EventArgs e)
        {
            this.LyricsView.LyricsText.Text =
                "No current or last played media found.\r\nPlay a song!";

            // Create the PlayerWatcher and register for the one event we
            // need to listen to.
            this.PlayerWatcher = new PlayerWatcher(this.Dispatcher);
            // Handlers are attached before StartWatching so the first media change reported is not
            // missed.
            this.PlayerWatcher.PlayerMediaChanged +=
                new Action<PlayerWatcherBase, PlayerItem>(
                    this.OnPlayerMediaChanged);


            // Create the LyricsLocator and attach to its two events.
            this.LyricsLocator = new LyricsLocator(this.Dispatcher);
            // Both handlers update controls directly.
            this.LyricsLocator.LyricsFound += this.OnLyricsFound;
            this.LyricsLocator.LyricsSearchComplete += this.OnLyricsSearchComplete;

            // Watching starts last, once the locator and every handler are in place.
            this.PlayerWatcher.StartWatching();
        }

        private void
        OnClosing(object sender, CancelEventArgs e)
        {
            // A freshly built delegate still removes the original, because delegates compare equal
            // by target and method.
            this.PlayerWatcher.PlayerMediaChanged -=
                new Action<PlayerWatcherBase, PlayerItem>(
                    this.OnPlayerMediaChanged);

            this.PlayerWatcher.StopWatching();

            this.LyricsLocator.LyricsFound -= this.OnLyricsFound;
            this.LyricsLocator.LyricsSearchComplete -= this.OnLyricsSearchComplete;

            // Stops any search still running so no result arrives after the window has closed.
            this.LyricsLocator.StopLocating();
        }

        private void
        OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so other buttons are ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void
        OnOpenLyricsEditorSelected()
        {
            // Passing null makes the editor open on the current lyrics, if any.
            this.OpenLyricsEditor(null);
        }

        private void
        OnSelectDifferentLyricsSubItemSelected(object sender, RoutedEventArgs e)
        {
            // The sender is a lyrics sub-item whose parent is its provider menu.
            var item =
                this.FindLyricsFromMenuItem(sender as MenuItem);

            this.OpenLyricsEditor(item);
        }

        /// <summary>
        /// This is the event handler for when the media player media has
        /// changed. The watcher has already determined that the media has
        /// indeed changed and passes up the new media item to us. We can then
        /// do whatever we need to with the information.
        /// </summary>
        private void
        OnPlayerMediaChanged(PlayerWatcherBase watcher, PlayerItem item)
        {
            // Clear the current lyrics
            CurrentLyricsItem = null;
            // The lyrics are cleared first so ShowLyrics never shows the previous song's lyrics
            // with the new title.
            CurrentPlayerItem = item;

            // Stops the old search before a new one starts, so results for the previous song do
            // not land in the fresh menus.
            this.LyricsLocator.StopLocating();
            this.ClearLyricsMenus();
            this.ChangeWindowTitle();

            // With no song, nothing is searched and ShowLyrics falls through to a "no lyrics"
            // message.
            if (CurrentPlayerItem != null && CurrentPlayerItem.CurrentItem != null)
            {
                this.LyricsLocator.StartLocating(item.CurrentItem);
            }

            // Runs after StartLocating so the searching state, when set, is what the user sees.
            this.ShowLyrics();
        }

        private void
        OnLyricsFound(SynchronizedCollection<LyricsItem> results)
        {
            // Results exist, so the Select Lyrics menu that ClearLyricsMenus disabled is turned
            // back on.
            if (!this.EditMenu.SelectLyricsMenuItem.IsEnabled)
            {
                this.EditMenu.SelectLyricsMenuItem.IsEnabled = true;
            }

            foreach (var item in results)
            {
                // Local lyrics replace the displayed text at once; other results only go into the
                // provider menus for the user to pick.
                if (item.LyricsAreLocal && item != CurrentLyricsItem)
                {
                    CurrentLyricsItem = item;
                    this.ShowLyrics();
                }
                else
                {
                    // Each batch holds all of that provider's results so far; the ones already
                    // listed in its menu are skipped by CreateLyricsMenuItem.
                    var providerMenu =
                        this.FindLyricsProviderMenuItem(item.Provider);

                    if (providerMenu == null)
                    {
                        providerMenu =
                            this.CreateLyricsProviderMenuItem(item);
                    }

                    this.CreateLyricsMenuItem(providerMenu, item);
                }
            }
        }

        /// <summary>
        /// This is the event handler for the lyrics locating to indicate that
        /// all locations are finished. Since we get the LyricsFound event for
        /// each item we don't really have to do anything here. But we can.
        /// </summary>
        private void
        OnLyricsSearchComplete(SynchronizedCollection<LyricsItem> results)
        {
            // Use this to determine if we found no lyrics.
            this.ShowLyrics();
        }
        #endregion


        #region Implementation
        /// <summary>
        /// Change the title of the main window to reflect the current media.
        /// </summary>
        private void
        ChangeWindowTitle()
        {
            // With no song this gives the title "Unknown - Unknown".
            var artist = "Unknown";
            var title = "Unknown";

            if (CurrentPlayerItem != null && CurrentPlayerItem.CurrentItem != null)
            {
                artist = CurrentPlayerItem.CurrentItem.Author;
                title = CurrentPlayerItem.CurrentItem.Title;
            }

            this.Title =
                String.Format(
                    CultureInfo.CurrentCulture,
                    "{0} - {1}", artist, title);
        }

        /// <summary>
        /// Displays the lyrics (or not) depending on the current lyrics.
        /// </summary>
        private void
        ShowLyrics()
        {
            // Order of precedence: chosen lyrics, then searching, then cached results to pick
            // from, then a pointer to the editor.
            if (CurrentLyricsItem != null)
            {
                this.LyricsView.LyricsText.Text = CurrentLyricsItem.Lyrics;
            }
            else if (this.LyricsLocator.IsSearching)
            {
                this.LyricsView.LyricsText.Text = "Searching for lyrics.";
            }
            else if (this.LyricsLocator.LyricsCache.Count > 0)
            {
                this.LyricsView.LyricsText.Text =
                    String.Format(
                        "{0}{1}{2}",
                        "No local lyrics available.",
                        Environment.NewLine,
                        "(Use the Edit menu to select lyrics)");
            }
            else
            {
                this.LyricsView.LyricsText.Text =
                    String.Format(
                        "{0}{1}{2}",
                        "No local lyrics available.",
                        Environment.NewLine,
                        "(Use the Edit menu to open the editor)");
            }

            // Re-enables the editor item that ClearLyricsMenus turned off on each media change.
            this.EditMenu.OpenLyricsEditorMenuItem.IsEnabled = true;

            this.ResizeWindowToFitLyrics();
        }

        private MenuItem
        FindLyricsProviderMenuItem(string provider)
        {
            // Provider menus are matched by their header text, which holds the provider name.
            foreach (MenuItem item in this.EditMenu.SelectLyricsMenuItem.Items)
            {
                if (item.Header.ToString() == provider)
                {
                    return item;
                }
            }

            return null;
        }

        private MenuItem
        CreateLyricsProviderMenuItem(LyricsItem item)
        {
            var providerMenu = new MenuItem();

            providerMenu.Header = item.Provider;

            this.EditMenu.SelectLyricsMenuItem.Items.Add(providerMenu);

            return providerMenu;
        }

        private void
        CreateLyricsMenuItem(MenuItem providerMenu, LyricsItem item)
        {
            // Make sure no items are the same.
            foreach (MenuItem menu in providerMenu.Items)
            {
                // The header holds the full lyrics text, so identical lyrics from one provider
                // appear once.
                if (menu.Header.ToString() == item.Lyrics)
                {
                    return;
                }
            }

            var menuItem = new MenuItem();

            // FindLyricsFromMenuItem looks the lyrics up again by this exact text, so the header
            // must stay the unaltered lyrics.
            menuItem.Header = item.Lyrics;
            menuItem.HorizontalAlignment = HorizontalAlignment.Center;
            menuItem.Click += this.OnSelectDifferentLyricsSubItemSelected;

            providerMenu.Items.Add(menuItem);
        }

        private void
        ClearLyricsMenus()
        {
            // Both items stay disabled until ShowLyrics or OnLyricsFound turns them back on.
            this.EditMenu.OpenLyricsEditorMenuItem.IsEnabled = false;
            this.EditMenu.SelectLyricsMenuItem.IsEnabled = false;
            this.EditMenu.SelectLyricsMenuItem.Items.Clear();
        }

        private void
        OpenLyricsEditor(LyricsItem item)
        {
            PlayerItem playerItem = null;
            LyricsItem lyricsItem = null;

            if (CurrentPlayerItem != null)
            {
                // The editor works on clones, so the current items stay untouched unless the user
                // confirms.
                playerItem = CurrentPlayerItem.Clone();
            }

            if (item == null)
            {
                if (CurrentLyricsItem != null)
                {
                    lyricsItem = CurrentLyricsItem.Clone();
                }
            }
            else
            {
                lyricsItem = item.Clone();
            }

            var editorWindow = new EditorWindow(playerItem, lyricsItem);

            editorWindow.WindowStartupLocation =
                WindowStartupLocation.CenterOwner;

            // ShowDialog returns null or false when the editor is closed without confirming.
            var result = editorWindow.ShowDialog();

            // Update the current lyrics if the user pressed okay on the editor
            if (result.HasValue && result.Value)
            {
                // On confirm the edited clones become the current player and lyrics items.
                CurrentPlayerItem = playerItem;
                CurrentLyricsItem = lyricsItem;
                this.ShowLyrics();
            }
        }

        private LyricsItem
        FindLyricsFromMenuItem(MenuItem menuItem)
        {
            // The sub-item's parent must be a provider menu, whose header is the provider name.
            var providerMenu = menuItem.Parent as MenuItem;
            var provider = providerMenu.Header.ToString();
            var lyrics = menuItem.Header.ToString();

            return this.LyricsLocator.LyricsCache.Find(provider, lyrics);
        }

        /// <summary>
        /// We don't want to resize the window to fit the lyrics anymore. Maybe
        /// down the road make this an option. Pass on this for now.
        /// </summary>
        private void
        ResizeWindowToFitLyrics()
        {
            
        }
        #endregion
    }
}
