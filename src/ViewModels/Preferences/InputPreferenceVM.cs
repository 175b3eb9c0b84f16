/*
 * Backs the Input tab with lists and add and remove commands that all go straight to the input
 * service, which owns the inputs. This class holds only the tab's active flag and the selected
 * video input.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Pro.Common.Components;
using Pro.UI.Components;
using ProPresenter.Controller;
using ProPresenter.DO.Audio;
using ProPresenter.DO.LiveVideo;
using ProPresenter.UI.ViewModels.Preferences;

namespace ProPresenter.ViewModels.Preferences
{
    /// <summary>The Input tab: adds and removes live-video and audio inputs through the input service.</summary>
    public class InputPreferenceVM : NotifyPropertyChangedBase, IInputPreferenceVM
    {
        private readonly IInputPreferenceService _service;
        private bool _isInputTabActive;
        private LiveVideoInput _selectedVideoInput;

        public InputPreferenceVM(CoreManager manager, IInputPreferenceService service)
        {
            _service = service;
        }

        public bool IsInputTabActive { get => _isInputTabActive; set => SetValue(ref _isInputTabActive, value, nameof(IsInputTabActive)); }

        public IEnumerable<LiveVideoInput> VideoInputs => _service.AvailableLiveVideoInputs;

        public IEnumerable<AudioInput> AudioInputs => _service.AvailableAudioInputs;

        /// <summary>
        /// The input returned by the service is discarded, because the list is read again from the
        /// service. Each add command is enabled only while the matching Can check returns true.
        /// </summary>
        public ICommand AddVideoInputCommand => new RelayCommand(() => _service.AddVideoInput(), _service.CanAddVideoInput);

        public ICommand AddAudioInputCommand => new RelayCommand(() => _service.AddAudioInput(), _service.CanAddAudioInput);

        /// <summary>
        /// The input to remove is the command parameter, and the RelayCommand type argument picks
        /// the matching RemoveInput overload. Neither remove command has a CanExecute.
        /// </summary>
        public ICommand RemoveVideoInputCommand => new RelayCommand<LiveVideoInput>(_service.RemoveInput);

        public ICommand RemoveAudioInputCommand => new RelayCommand<AudioInput>(_service.RemoveInput);

        public LiveVideoInput SelectedVideoInput { get => _selectedVideoInput; set => SetValue(ref _selectedVideoInput, value, nameof(SelectedVideoInput)); }
    }
}
