using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pro.DO.Transitions;
using Pro.UI.Components;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Presentation;
using ProPresenter.UI.Commands;
using ProPresenter.UI.Props;
using ProPresenter.UI.Thumbnails;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>
    /// The props window: the props, which are shown, and what can be done with them.
    /// No member names a WPF type: the tests load the class that implements it without WPF.
    /// </summary>
    public partial interface IPropsVM
    {
        ObservableCollection<SlideCue> SelectedItems { get; }

        IEnumerable<ArrangedCue> ActiveProps { get; }

        ssAPIOutput OutputController { get; }

        TransitionHandler TransitionHandler { get; }

        TransitionParameters SelectedTransition { get; set; }

        ICommand<SlideCue> TogglePropCommand { get; }

        ICommand<ShowSource> EditPropsCommand { get; }

        ICommand<DragDropCommandParameters<SlideCue, PresentationBase>> MoveToCommand { get; }

        ICommand<DropMediaCommandParameters> DropFilesCommand { get; }

        ICommand<DropMediaCommandParameters> DropMediaCueCommand { get; }
    }
}
