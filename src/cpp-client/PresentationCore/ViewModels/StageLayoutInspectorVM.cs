/*
 * Exposes a slide cue to an inspector and finishes a colour change on that cue's slide. The
 * command hands the recorded old colour to the slide once the change ends.
 */
using System.Windows.Input;
using Pro.Common.Components;
using Pro.Common.Utility;
using ProPresenter.DO.Cues;
using ProPresenter.UI.ViewModels;
using Pro.UI.Components;

namespace ProPresenter.ViewModels
{
    public class StageLayoutInspectorVM : NotifyPropertyChangedBase, IStageLayoutInspectorVM
    {

        private SlideCue _slideCue;
        public SlideCue SlideCue
        {
            get => _slideCue;
            set =>
                SetValue(nameof(SlideCue),
                         ref _slideCue,
                         value);
        }

        /// <summary>
        /// A new command is built on every read. It can run only when an old colour was recorded
        /// and a SlideCue is set, so the Execute path can dereference both without further checks.
        /// </summary>
        public ICommand<ColorPair> ColorChangeFinishedCommand => new RelayCommand<ColorPair>
            (c => SlideCue.SlideAction.Slide.CompleteColorChange(c.OldColor.Value),
             c => c.OldColor.HasValue && SlideCue != null);
    }
}
