using System.Windows;

namespace Lyrpack2010.Controls.Menus
{
    using Lyrpack2010.Controls.Primitives;

    /// <summary>
    /// The Help menu that contains the About, Update and Deregister items.
    /// </summary>
    public sealed partial class HelpMenu :
        MenuItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HelpMenu"/> class.
        /// </summary>
        public
        HelpMenu()
        {
            // Loads the About, Update and Deregister items declared in the XAML and wires their
            // handlers.
            this.InitializeComponent();
        }

        /// <summary>
        /// Display the about window.
        /// </summary>
        private void
        OnAboutSelected(object sender, RoutedEventArgs e)
        {
            var window = new AboutWindow();

            // Modal: blocks until the About window closes.
            window.ShowDialog();
        }

        /// <summary>
        /// Display the update window.
        /// </summary>
        private void
        OnUpdateSelected(object sender, RoutedEventArgs e)
        {
            var window = new UpdateWindow();

            // Modal: blocks until the Update window closes.
            window.ShowDialog();
        }
        /// <summary>
        /// Display the deregister window.
        /// </summary>
        private void
        OnDeregisterSelected(object sender, RoutedEventArgs e)
        {
            var window = new DeregisterWindow();

            // Modal: blocks until the Deregister window closes.
            window.ShowDialog();
        }
    }
}
