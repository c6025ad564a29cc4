using System.Windows;

namespace ElviDexMVVM
{
    /// <summary>
    /// Holds an integer set in XAML (e.g. a validation rule's limit) as a dependency property, so
    /// it can also be bound.
    /// </summary>
    public class IntegerDependencyObjectWrapper : DependencyObject
    {
        public static readonly DependencyProperty IntegerProperty =
            DependencyProperty.Register(nameof(Integer), typeof(int), typeof(IntegerDependencyObjectWrapper), new PropertyMetadata(0));

        public int Integer
        {
            get { return (int)GetValue(IntegerProperty); }
            set { SetValue(IntegerProperty, value); }
        }
    }
}
