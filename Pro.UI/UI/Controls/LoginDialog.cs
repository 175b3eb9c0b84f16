using System;
using System.Windows;
using System.Windows.Controls;
using Pro.Common.OAuth;

namespace Pro.UI.Controls
{
    /// <summary>The sign-in page of an online service: closes once the service accepts the account.</summary>
    public class LoginDialog : Window
    {
        private readonly TextBox _user = new TextBox { Margin = new Thickness(4) };
        private readonly PasswordBox _password = new PasswordBox { Margin = new Thickness(4) };
        private readonly TextBlock _error = new TextBlock { Margin = new Thickness(4) };

        /// <param name="cacheFolder">Where the page keeps its cookies.</param>
        public LoginDialog(string cacheFolder)
        {
            CacheFolder = cacheFolder;
            Title = "Sign In";
            var button = new Button { Content = "Sign In", IsDefault = true, Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right };
            button.Click += (s, e) => OnSignIn();
            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = "Email" });
            panel.Children.Add(_user);
            panel.Children.Add(new TextBlock { Text = "Password" });
            panel.Children.Add(_password);
            panel.Children.Add(_error);
            panel.Children.Add(button);
            Content = panel;
        }

        public string CacheFolder { get; }

        public IOAuthConsumer Consumer { get; set; }

        private void OnSignIn()
        {
            if (Consumer.Authorize(_user.Text, _password.Password))
            {
                AuthorizationSuccess?.Invoke();
                Close();
            }
            else
            {
                _error.Text = "The email or password is not right.";
            }
        }
    
        /// <summary>The name under which the page keeps the service's session.</summary>
        public string CacheSession { get; set; }

        public event Action AuthorizationSuccess;

        /// <summary>A cookie of the signed-in session, and when it expires; null when there is none.</summary>
        public string GetCookieValue(string domain, string name, out DateTime? expiration)
        {
            expiration = null;
            return (Consumer as ISessionCookies)?.GetCookie(domain, name, out expiration);
        }

        /// <summary>Whether the page may go on to an address; the sign-in stops at one it refuses.</summary>
        public System.Func<string, bool> CanContinueBrowseUrl { get; set; }
    }
}
