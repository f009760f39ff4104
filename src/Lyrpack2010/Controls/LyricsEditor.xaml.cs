namespace Lyrpack2010.Controls
{
    /// <summary>
    /// Interaction logic for LyricsEditor.xaml
    /// </summary>
    public sealed partial class LyricsEditor
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LyricsEditor"/> class.
        /// </summary>
        public LyricsEditor()
        {
            // Builds the text box from the XAML, so LyricsText is null until this call has run.
            InitializeComponent();
        }

        #endregion
    }
}
