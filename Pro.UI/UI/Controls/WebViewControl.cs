/*
 * Shows a page's address and a Continue button. Clicking the button passes Url to WebPages.Submit
 * and raises NavigationFinished with the address that call returns. Setting Url updates the shown
 * address.
 */
using System.Windows;
using System.Windows.Controls;
using Stubs.Services;

namespace Pro.UI.Controls
{
    /// <summary>
    /// Gets the control that finished and the address its page led to.
    /// </summary>
    public delegate void NavigationFinishedHandler(WebViewControl sender, string url);

    /// <summary>Shows a web page; its Continue button submits the page, as its own button would.</summary>
    public class WebViewControl : ContentControl
    {
        private readonly TextBlock _address = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(8) };
        private string _url;

        public WebViewControl()
        {
            var button = new Button { Content = "Continue", Margin = new Thickness(8), HorizontalAlignment = HorizontalAlignment.Right };
            // Submit runs on every click, even when Url was never set.
            button.Click += (s, e) => NavigationFinished?.Invoke(this, WebPages.Submit(Url));
            var panel = new StackPanel();
            panel.Children.Add(_address);
            panel.Children.Add(button);
            Content = panel;
        }

        /// <summary>Raised with the address the page led to.</summary>
        public event NavigationFinishedHandler NavigationFinished;

        public string Url
        {
            get => _url;
            set
            {
                // The field and the shown text are set together, so the address on screen is the
                // one Continue submits.
                _url = value;
                _address.Text = value;
            }
        }
    }
}
