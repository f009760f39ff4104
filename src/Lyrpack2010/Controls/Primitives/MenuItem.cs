/*
 * Extends the WPF menu item with its own default style key and an IsInitializing flag that only
 * the class can set.
 */
using System.Windows;

namespace Lyrpack2010.Controls.Primitives
{
    public class MenuItem : System.Windows.Controls.MenuItem
    {
        public static readonly DependencyProperty IsInitializingProperty;

        static MenuItem()
        {
            IsInitializingProperty = DependencyProperty.Register("IsInitializing", typeof(bool), typeof(MenuItem));
            // Default style lookup uses this derived type's key, not the base menu item's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MenuItem), new FrameworkPropertyMetadata(typeof(MenuItem)));
        }

        public MenuItem()
            : base()
        {
            // The flag is pulsed true and then false, so after construction it reads false.
            this.IsInitializing = true;
            this.IsInitializing = false;
        }

        public bool IsInitializing
        {
            get { return (bool) this.GetValue(IsInitializingProperty); }
            private set { this.SetValue(IsInitializingProperty, value); }
        }
    }
}
