using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Lyrpack2010.Controls
{
    /// <summary>
    /// A control for displaying the lyrics of a media item.
    /// </summary>
    public sealed partial class LyricsDisplay
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="LyricsDisplay"/> class.
        /// </summary>
        public
        LyricsDisplay()
        {
            // Loads the TextBlock named LyricsText that the main window writes lyrics into.
            this.InitializeComponent();
        }
        #endregion


        #region Event handlers
        /// <summary>
        /// Move the current window if the left mouse button is pressed.
        /// </summary>
        private void
        OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so clicks with other buttons do
            // nothing.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var window =
                    Lyrpack2010.Controls.Primitives.WindowBaseControl.
                    FindWindow(this);

                // When no hosting window is found, the click is ignored instead of dragging.
                if (window != null)
                {
                    window.DragMove();
                }
            }
        }
        #endregion
    }
}
