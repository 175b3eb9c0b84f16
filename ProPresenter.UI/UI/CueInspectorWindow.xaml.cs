using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using Pro.Interprocess;
using Pro.UI.Utility;
using ProPresenter.UI.ViewModels.CueInspector;

namespace ProPresenter.UI
{
    /// <summary>The media inspector: its preview render view lives while it shows; closing clears the inspector and hides it.</summary>
    public partial class CueInspectorWindow : Window
    {
        private readonly Guid _previewID = Guid.NewGuid();

        public CueInspectorWindow(ICueInspectorVM viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            IsVisibleChanged += (s, e) =>
            {
                if (IsVisible)
                {
                    viewModel.LoadCIOutputCommand.Execute(new CreateRenderViewParameters { ScreenID = _previewID, Handle = new WindowInteropHelper(this).EnsureHandle() });
                }
                else
                {
                    viewModel.UnloadCIOutputCommand.Execute(new DestroyRenderViewParameters { ScreenID = _previewID });
                }
            };
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            ((ICueInspectorVM)DataContext).CloseCICommand.Invoke();
            Hide();
        }
    }
}
