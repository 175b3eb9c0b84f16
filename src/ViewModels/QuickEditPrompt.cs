/*
 * Shows one tool window, built on the first Show, listing a multi-line text box for each item of
 * the view model's TextElements, bound to that item's Text. Closing only hides the window, so
 * later Show calls reuse it at the new position.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Pro.Common.Mathematics;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    /// <summary>The quick edit window: a text box per text element of the slide, over the thumbnail.</summary>
    public class QuickEditPrompt : IQuickEditPrompt
    {
        private readonly object _vm;
        private Window _window;

        public QuickEditPrompt(object vm)
        {
            _vm = vm;
        }

        public void Show(Vector2<double> position)
        {
            if (_window == null)
            {
                var items = new ItemsControl { ItemTemplate = new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(TextBox)) } };
                // PropertyChanged writes every keystroke to the element's Text.
                items.ItemTemplate.VisualTree.SetBinding(TextBox.TextProperty, new Binding("Text") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                items.ItemTemplate.VisualTree.SetValue(TextBox.AcceptsReturnProperty, true);
                items.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("TextElements"));
                _window = new Window { Content = items, SizeToContent = SizeToContent.WidthAndHeight, WindowStyle = WindowStyle.ToolWindow, DataContext = _vm };
                _window.Closing += (s, e) =>
                {
                    // Cancels the close and hides instead, so the window object survives for the
                    // next Show.
                    e.Cancel = true;
                    _window.Hide();
                };
            }
            // Placed in device-independent screen units before Show, so the window appears at the
            // requested point.
            _window.Left = position.X;
            _window.Top = position.Y;
            _window.Show();
        }

        public void Hide()
        {
            _window?.Hide();
        }
    }
}
