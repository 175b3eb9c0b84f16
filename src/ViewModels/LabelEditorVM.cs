/*
 * Holds the name typed for a label and, on save, hands it trimmed, with a colour code, to
 * whichever interactor was set last. ShowPopover builds a small popup with a text box and an OK
 * button once, binds it to this object, and reopens it at each new target with the text cleared.
 * Saving is enabled only while the text has non-blank content and an interactor is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Pro.Common.Components;
using Pro.UI.Components;
using ProPresenter.DO.Label;

namespace ProPresenter.ViewModels
{
    /// <summary>The popover that names a new slide or group label; its interactor puts the label to use.</summary>
    public class LabelEditorVM : NotifyPropertyChangedBase
    {
        private string _text = string.Empty;
        private Popup _popup;

        public LabelEditorVM()
        {
        }

        public LabelEditorVM(ILabelInteractor interactor)
        {
            Interactor = interactor;
        }

        public ILabelInteractor Interactor { get; private set; }

        /// <summary>Starts over for a newly selected target.</summary>
        public void Reload() => Text = string.Empty;

        public string Text
        {
            get => _text;
            // Null is stored as an empty string, so the blank check and the Trim in OnSaveCommand
            // never see null.
            set => SetValue(nameof(Text), ref _text, value ?? string.Empty);
        }

        /// <summary>
        /// Defaults to opaque white in ARGB form.
        /// </summary>
        public string ColorCode { get; set; } = "#FFFFFFFF";

        public ICommand SaveCommand => new RelayCommand(OnSaveCommand, () => !string.IsNullOrWhiteSpace(Text) && Interactor != null);

        public void ShowPopover(FrameworkElement target, ILabelInteractor interactor)
        {
            Interactor = interactor;
            Text = string.Empty;
            if (_popup == null)
            {
                var box = new TextBox();
                // PropertyChanged pushes each keystroke into Text, so Text already holds what was
                // typed when OK is pressed.
                box.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding(nameof(Text)) { UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
                var save = new Button { Content = "OK", IsDefault = true };
                save.SetBinding(Button.CommandProperty, new System.Windows.Data.Binding(nameof(SaveCommand)));
                var panel = new StackPanel { DataContext = this };
                panel.Children.Add(box);
                panel.Children.Add(save);
                // StaysOpen false lets a click outside the popup close it without saving.
                _popup = new Popup { Child = panel, StaysOpen = false };
            }
            _popup.PlacementTarget = target;
            _popup.IsOpen = true;
        }

        private void OnSaveCommand()
        {
            // The interactor gets the trimmed text; for example, "  Chorus " is applied as
            // "Chorus".
            Interactor.Apply(Text.Trim(), ColorCode);
            if (_popup != null)
            {
                _popup.IsOpen = false;
            }
        }
    }
}
