/*
 * Gathers five tab view models for info, properties, effects, audio and media control, plus an
 * item list and a media-validity flag. Its commands close the inspector, relink the media, and
 * create or destroy its output render view with interprocess parameters.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using ProPresenter.DO.Cues;

namespace ProPresenter.UI.ViewModels.CueInspector
{
    /// <summary>The media cue inspector: the cue it shows, the cues it was opened with, and its tabs.</summary>
    public interface ICueInspectorVM
    {
        MediaCue ActiveMediaCue { get; set; }

        ObservableCollection<MediaCue> Items { get; }

        bool IsMediaFileValid { get; }

        IInfoVM InfoVM { get; }

        IPropertiesVM PropertiesVM { get; }

        IEffectsVM EffectsVM { get; }

        IAudioVM AudioVM { get; }

        ICIMediaControlVM CIMediaControlVM { get; }

        ICommand CloseCICommand { get; }

        ICommand RelinkMediaCommand { get; }

        Pro.UI.Components.ICommand<Pro.Interprocess.CreateRenderViewParameters> LoadCIOutputCommand { get; }

        Pro.UI.Components.ICommand<Pro.Interprocess.DestroyRenderViewParameters> UnloadCIOutputCommand { get; }
    }
}
