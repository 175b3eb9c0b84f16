using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pro.UI.DialogService
{
    public partial class MessageDialog : Window
    {
        public DefaultButtons? Result { get; private set; }

        public MessageDialog(string title, string message, IEnumerable<(string Label, DefaultButtons Value)> buttons, DefaultButtons defaultButton)
        {
            InitializeComponent();
            Title = title;
            TitleText.Text = title;
            MessageText.Text = message;
            foreach (var (label, value) in buttons)
            {
                var button = new Button { Content = label, MinWidth = 80, Margin = new Thickness(8, 0, 0, 0), IsDefault = value == defaultButton };
                button.Click += (s, e) =>
                {
                    Result = value;
                    DialogResult = true;
                };
                ButtonPanel.Children.Add(button);
            }
        }
    }
}
