/*
 * Extends the WPF separator with its own default style key and an IsInitializing flag that only
 * the class can set.
 */
using System.Windows;

namespace Lyrpack2010.Controls.Primitives
{
    public class Separator : System.Windows.Controls.Separator
    {
        public static readonly DependencyProperty IsInitializingProperty;

        static Separator()
        {
            IsInitializingProperty = DependencyProperty.Register("IsInitializing", typeof(bool), typeof(Separator));
            // Default style lookup uses this derived type's key, not the base separator's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Separator), new FrameworkPropertyMetadata(typeof(Separator)));
        }

        public Separator()
            : base()
        {
            // The flag goes to true and back to false here, so a constructed separator reports
            // false.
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
