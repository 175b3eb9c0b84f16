using System.Windows.Input;
using Pro.Common.Components;
using Pro.UI.Components;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.ViewModels.Editor
{
    /// <summary>Edits one shape of the slide on its own, over the canvas; open while it holds a shape.</summary>
    public class OverlayEditorVM : NotifyPropertyChangedBase
    {
        private ClosedBezierPath _element;

        public ClosedBezierPath Element
        {
            get => _element;
            set
            {
                if (SetValue(ref _element, value, nameof(Element)))
                {
                    OnPropertyChanged(nameof(IsOpen));
                }
            }
        }

        public bool IsOpen => Element != null;

        public ICommand CloseCommand => new RelayCommand(OnCloseCommand);

        private void OnCloseCommand()
        {
            Element = null;
        }
    }
}
