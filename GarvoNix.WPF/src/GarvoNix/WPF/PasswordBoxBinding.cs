/*
 * PasswordBox keeps its password out of data binding; this attached property carries it to and
 * from a view model property, so the sign-in page can bind the password like any other field.
 */
namespace GarvoNix.WPF
{
    using System.Windows;
    using System.Windows.Controls;

    public static class PasswordBoxBinding
    {
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached(
            "Password", typeof(string), typeof(PasswordBoxBinding),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged));

        private static readonly DependencyProperty IsAttachedProperty = DependencyProperty.RegisterAttached(
            "IsAttached", typeof(bool), typeof(PasswordBoxBinding), new PropertyMetadata(false));

        public static string GetPassword(DependencyObject element)
        {
            return (string)element.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject element, string value)
        {
            element.SetValue(PasswordProperty, value);
        }

        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = d as PasswordBox;
            if (box == null)
            {
                return;
            }

            if (!(bool)box.GetValue(IsAttachedProperty))
            {
                box.SetValue(IsAttachedProperty, true);
                box.PasswordChanged += (s, args) => SetPassword(box, box.Password);
            }

            var password = (string)e.NewValue ?? string.Empty;
            if (box.Password != password)
            {
                box.Password = password;
            }
        }
    }
}
