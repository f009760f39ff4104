using System;
using System.Windows;
using System.Windows.Shell;

namespace Lyrpack2010.Controls.Menus
{
    using Lyrpack2010.Controls.Primitives;

    /// <summary>
    /// The Edit menu that contains the Open Lyrics Editor and Select Lyrics
    /// items.
    /// </summary>
    public sealed partial class EditMenu :
        MenuItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditMenu"/> class.
        /// </summary>
        public
        EditMenu()
        {
            // Loads the editor and Select Lyrics items that MainWindow enables, disables and
            // fills.
            this.InitializeComponent();
        }

        #region Events
        /// <summary>
        /// A public event for parents to listen to when the parent menu
        /// item is selected.
        /// </summary>
        public event
        Action
        OpenLyricsEditorSelected;
        #endregion


        /// <summary>
        /// Open the lyrics editor.
        /// </summary>
        private void
        OnOpenLyricsEditorSelected(object sender, RoutedEventArgs e)
        {
            // The event is null when nothing has subscribed, so raising it without this check
            // would throw NullReferenceException.
            if (this.OpenLyricsEditorSelected != null)
            {
                this.OpenLyricsEditorSelected();
            }
        }
    }
}
