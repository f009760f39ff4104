namespace Lyrpack2010
{
    using Lyrpack2010.Controls.Primitives;

    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public sealed partial class AboutWindow : WindowBaseControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AboutWindow"/> class.
        /// </summary>
        public AboutWindow()
        {
            // The window has no logic of its own; its content and behaviour come from the XAML and
            // the shared window base.
            InitializeComponent();
        }

        #endregion        
    }
}
