/*
 * Exposes the stage screens, the available layouts and the map from screens to layouts, with both
 * single and multiple screen selection. The message is edited through StageMessage and shown or
 * hidden by parameterless commands, and MessageShown reports the current state.
 * ChangeLayoutCommand takes a StageCueAssignmentParameter, and two more commands open screen
 * configuration and layout editing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Pro.UI.Components;
using ProPresenter.DO.Cues;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.UI.Stage;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The stage window: the stage message, and the layout each stage screen shows.</summary>
    public partial interface IStageVM
    {
        StageScreenArrangementCollection StageScreens { get; }

        IEnumerable<SlideCue> StageLayouts { get; }

        StageScreenLayoutMap ScreenLayoutMap { get; }

        ScreenArrangementBase SelectedItem { get; set; }

        ObservableCollection<ScreenArrangementBase> SelectedItems { get; }

        string StageMessage { get; set; }

        bool MessageShown { get; }

        ICommand ShowMessageCommand { get; }

        ICommand HideMessageCommand { get; }

        ICommand<StageCueAssignmentParameter> ChangeLayoutCommand { get; }

        ICommand ConfigureScreensCommand { get; }

        ICommand EditLayoutsCommand { get; }
    }
}
