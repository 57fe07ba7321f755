/*
 * WebBrowser.Source cannot be bound, so this attached property opens the bound address in the
 * browser it is set on (the help page shows the HelpUrl this way).
 */
namespace GarvoNix.WPF
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public static class WebBrowserNavigation
    {
        public static readonly DependencyProperty UrlProperty = DependencyProperty.RegisterAttached(
            "Url", typeof(string), typeof(WebBrowserNavigation), new PropertyMetadata(null, OnUrlChanged));

        public static string GetUrl(DependencyObject element)
        {
            return (string)element.GetValue(UrlProperty);
        }

        public static void SetUrl(DependencyObject element, string value)
        {
            element.SetValue(UrlProperty, value);
        }

        private static void OnUrlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var browser = d as WebBrowser;
            var url = e.NewValue as string;
            if (browser != null && !string.IsNullOrEmpty(url))
            {
                browser.Navigate(new Uri(url, UriKind.Absolute));
            }
        }
    }
}
