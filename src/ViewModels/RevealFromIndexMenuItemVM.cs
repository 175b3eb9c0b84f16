using System.Windows.Input;
using Pro.Common.Components;

namespace ProPresenter.ViewModels
{
    /// <summary>A menu item that picks the text part a reveal starts from.</summary>
    public class RevealFromIndexMenuItemVM : NotifyPropertyChangedBase
    {
        private bool _isChecked;

        public ICommand Command { get; set; }

        public string Header { get; set; }

        public int Index { get; set; }

        public bool IsChecked
        {
            get => _isChecked;
            set => SetValue(ref _isChecked, value, nameof(IsChecked));
        }
    }
}
