using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Microsoft.Win32;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.FileSystem;
using Pro.Common.Logging;
using Pro.Common.Utility;
using Pro.DO;
using Pro.DO.Label;
using Pro.DO.Triggering;
using Pro.PDF;
using Pro.UI.Components;
using Pro.UI.Controls;
using Pro.UI.Utility;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Hotkey;
using ProPresenter.DO.Import;
using ProPresenter.DO.Import.Requests;
using ProPresenter.DO.Label;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Media;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    /// <summary>
    /// View Model for the <see cref="SlideInspector"/>
    /// </summary>
    public class SlideInspectorVM : NotifyPropertyChangedBase, ISlideInspectorVM
    {
        /// <summary>
        /// Gets the Label EditorVM
        /// </summary>
        public LabelEditorVM LabelEditorVM { get; }

        /// <summary>
        /// Gets or sets the value indicating the current <see cref="CustomPresentation"/>
        /// </summary>
        public CustomPresentation Presentation
        {
            get => _presentation;
            set => SetValue(ref _presentation, value);
        }
        private CustomPresentation _presentation;

        /// <summary>
        /// Gets or sets the value indicating the Selected Slide
        /// </summary>
        public CustomSlide SelectedSlide
        {
            get => _selectedSlide;
            set => SetValue(ref _selectedSlide, value, OnSelectedSlideChanged);
        }
        private CustomSlide _selectedSlide;
        private SlideCue _selectedCue;

        /// <summary>
        /// Gets or sets a value indicating whether the slide item is enabled
        /// </summary>
        public bool ItemEnabled
        {
            // This is false when no cue is selected, and the setter is ignored in that case.
            get { return _selectedCue?.IsEnabled ?? false; }
            set
            {
                if (_selectedCue != null)
                {
                    _selectedCue.IsEnabled = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets current Hotkey
        /// </summary>
        public Key Hotkey
        {
            // Key.None is returned both when no cue is selected and when the cue has no hotkey.
            get { return _selectedCue?.Hotkey?.Key ?? Key.None; }
            set
            {
                // The change is raised even without a cue, so a bound editor reverts to Key.None.
                _selectedCue?.AssignHotkey(new SlideHotkey(value));
                OnPropertyChanged(nameof(Hotkey));
            }
        }

        /// <summary>
        /// Gets the available <see cref="ActionLabel"/> collection
        /// </summary>
        public IEnumerable<ActionLabel> ActionLabels { get; } = DataVault.SlideLabels;

        /// <summary>
        /// Gets or sets the <see cref="ActionLabel"/> of the selected <see cref="Cue"/>
        /// </summary>
        public ActionLabel SelectedLabel
        {
            get { return _selectedCue?.SlideAction.Label; }
            set
            {
                // Without a cue, the value is dropped and no change is raised.
                if (_selectedCue != null)
                {
                    _selectedCue.SlideAction.Label = value;
                    OnPropertyChanged(nameof(SelectedLabel));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="Cue"/> has a graphic <see cref="MediaAction"/>
        /// </summary>
        public bool GraphicMediaActionPresent => GraphicMediaAction != null;

        /// <summary>
        /// Gets the graphic media action
        /// </summary>
        public MediaAction GraphicMediaAction => _selectedCue?.Actions.FirstOrDefaultOf<MediaAction>(mediaAction => mediaAction?.IsGraphicMedia ?? false);

        /// <summary>
        /// Gets the graphic media
        /// </summary>
        public IEnumerable<MediaCue> GraphicMedia
        {
            get
            {
                // The sequence yields zero or one item. It is empty when no cue is selected, no
                // graphic action exists, or the action has no media.
                var content = (GraphicMediaAction?.Media)?.ToCue();
                if (content != null)
                {
                    yield return content;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="Cue"/> has a Live Input <see cref="MediaAction"/>
        /// </summary>
        public bool VideoInputMediaActionPresent => VideoInputMediaAction != null;

        /// <summary>
        /// Gets the video input media action
        /// </summary>
        public MediaAction VideoInputMediaAction => _selectedCue?.Actions.FirstOrDefaultOf<MediaAction>(mediaAction => mediaAction?.LiveVideo != null);

        /// <summary>
        /// Gets the video input media
        /// </summary>
        public IEnumerable<MediaCue> VideoInputMedia
        {
            get
            {
                // The sequence yields zero or one item, following the same rules as GraphicMedia.
                var content = (VideoInputMediaAction?.Media)?.ToCue();
                if (content != null)
                {
                    yield return content;
                }
            }
        }

        /// <summary>
        /// Gets the available live video inputs
        /// </summary>
        public LiveVideoInputCollection AvailableInputs => OutputVault.AvailableLiveVideoInputs;

        /// <summary>
        /// Gets the output controller
        /// </summary>
        public ssAPIOutput OutputController { get; }

        /// <summary>
        /// Gets the command to execute when the color is changed
        /// </summary>
        public ICommand<System.Windows.Media.Color> SlideColorChangedCommand
        {
            get
            {
                // Each read of a command property builds a new command instance. Color changes can
                // execute only while a slide is selected.
                return new RelayCommand<System.Windows.Media.Color>(
                    c => { SelectedSlide.CompleteColorChange(c); },
                    c => { return SelectedSlide != null; });
            }
        }

        /// <summary>
        /// Gets the command to execute when the Change Chord Image button is clicked
        /// </summary>
        public ICommand ChangeChordChartCommand
        {
            get
            {
                return new RelayCommand(
                    this.OnChangeChordChartCommand,
                    () => { return SelectedSlide != null; });
            }
        }

        /// <summary>
        /// Gets the command to execute when the Remove Chord Image button is clicked
        /// </summary>
        public ICommand RemoveChordChartCommand
        {
            get
            {
                return new RelayCommand(
                    () => { SelectedSlide.RemoveChordChart(); },
                    () => { return SelectedSlide?.ChordChart?.IsValid ?? false; });
            }
        }

        /// <summary>
        /// Gets the command to execute when a Chord Chart is dropped
        /// </summary>
        public ICommand<FileInfo> DropChordChartCommand
        {
            get
            {
                return new RelayCommand<FileInfo>(
                    f => OnAddChordChart(f.FullName),
                    f => f?.FullName.IsChordChartFile() ?? false);
            }
        }

        /// <summary>
        /// Gets the command to execute when the user wants to see the file in the File Manager
        /// </summary>
        public ICommand ShowInFileExplorerCommand
        {
            get { return new RelayCommand(OnShowInFileExplorer); }
        }

        /// <summary>
        /// Gets a command to execute when the file chooser is displayed
        /// </summary>
        public ICommand ChooseGraphicMediaFileCommand
        {
            get { return new RelayCommand(OnChooseGraphicMediaFile); }
        }

        /// <summary>
        /// Gets a command to open the Live Video setup
        /// </summary>
        public ICommand OpenLiveVideoSetupCommand
        {
            get { return new RelayCommand(OnOpenLiveVideoSetup); }
        }

        /// <summary>
        /// Gets a command to execute when a new MediaAction should be added.
        /// </summary>
        public ICommand AddMediaActionCommand
        {
            get { return new RelayCommand(OnAddMediaAction); }
        }

        /// <summary>
        /// Gets a command to execute when a MediaAction should be removed.
        /// </summary>
        public ICommand RemoveMediaActionCommand
        {
            get { return new RelayCommand(OnRemoveMediaAction); }
        }

        /// <summary>
        /// Gets a command to execute when a new Live Video Input Action should be added.
        /// </summary>
        public ICommand AddVideoInputActionCommand
        {
            get { return new RelayCommand(OnAddVideoInputAction); }
        }

        /// <summary>
        /// Gets a command to execute when a Live Video Input Action should be removed.
        /// </summary>
        public ICommand RemoveVideoInputActionCommand
        {
            get { return new RelayCommand(OnRemoveVideoInputAction); }
        }

        /// <summary>
        /// Occurs when the open Live Video Setup button was clicked, providing the LiveVideoInput to configure.
        /// </summary>
        public event Action<LiveVideoInput> OpenLiveVideoSetup;

        private readonly IMediaProvider _mediaProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="SlideInspectorVM"/> class.
        /// </summary>
        public SlideInspectorVM(IMediaProvider mediaProvider)
        {
            _mediaProvider = mediaProvider;

            // The lambda reads _selectedCue at call time rather than at construction, when it is
            // still null. The label context therefore always sees the current cue.
            LabelEditorVM = new LabelEditorVM(new SlideLabelInteractor(new SingleTargetSlideLabelContext(() => _selectedCue)));
        }

        private void OnChangeChordChartCommand()
        {
            var dialog = new OpenFileDialog { Filter = FileFilters.ChordChartFileFilter};
            if (dialog.ShowDialog().GetValueOrDefault())
            {
                string filename = dialog.FileName;
                OnAddChordChart(filename);
            }
        }

        private void OnAddChordChart(string filename)
        {
            if (filename.IsPDFFile())
            {
                try
                {
                    using (PdfRenderer renderer = new PdfRenderer(filename))
                    {
                        // A PDF with several pages lets the user pick one, and cancelling leaves
                        // the chord chart unchanged. A single-page PDF always uses page 1. The
                        // renderer stays open until the chooser closes, because the chooser is
                        // given it.
                        if (renderer.PageCount > 1)
                        {
                            PdfViewerDialog chooser = new PdfViewerDialog(renderer);
                            if (DialogHelper.ShowDialog(chooser, null, new PdfViewerDialogPositionProvider()))
                            {
                                SelectedSlide.ChangeChordChart(filename, chooser.SelectedPageNumber);
                            }
                        }
                        else
                        {
                            SelectedSlide.ChangeChordChart(filename, 1);
                        }
                    }
                }
                catch (Exception E)
                {
                    // Any failure while opening or rendering the PDF is logged and swallowed,
                    // leaving the current chord chart in place.
                    Log.Error(E);
                }
            }
            else if (filename.IsImageFile())
            {
                // Images go through the import process, and the chord chart is set to the imported
                // file's new path only when the import calls back. Files that are neither PDF nor
                // image are ignored.
                string[] fileNames = new string[] { filename };
                var import = new ImportProcess(
                    fileNames.Select(f => new FileImportRequest(f, (origName, newName) =>
                    {
                        SelectedSlide.ChangeChordChart(newName);
                    })), null, null);
                import.StartImport();
            }
        }

        private void SelectedSlideActionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // nameof yields only the last identifier, "Label", so this matches the label property
            // of the slide action.
            if (e.PropertyName == nameof(_selectedCue.SlideAction.Label))
            {
                OnPropertyChanged(nameof(SelectedLabel));
            }
        }

        private void OnShowInFileExplorer()
        {
            // Nothing happens when there is no graphic action, no media, or no source file.
            string file = (string)GraphicMediaAction?.Media?.SourceFile;
            if (file == null)
            {
                return;
            }

            ProcessHelper.ShowFileInExplorer(file);
        }

        private void OnChooseGraphicMediaFile()
        {
            if (!GraphicMediaActionPresent)
            {
                return;
            }

            _mediaProvider?.GetMedia(m =>
            {
                _selectedCue?.AddAction(new MediaAction(m));
                OnPropertyChanged(nameof(GraphicMediaAction));
                OnPropertyChanged(nameof(GraphicMedia));
            });
        }

        private void OnOpenLiveVideoSetup()
        {
            // Subscribers may receive null when the cue has no live video action or that action
            // has no input.
            OpenLiveVideoSetup?.Invoke(VideoInputMediaAction?.LiveVideo?.LiveVideo?.Input);
        }

        private void OnAddMediaAction()
        {
            // Only one graphic media action is added per cue, so the request is ignored when one
            // already exists. The property notifications are raised inside the callback, after the
            // media has been chosen.
            if (GraphicMediaActionPresent)
            {
                return;
            }

            _mediaProvider?.GetMedia(m =>
            {
                _selectedCue?.AddAction(new MediaAction(m));
                OnPropertyChanged(nameof(GraphicMediaAction));
                OnPropertyChanged(nameof(GraphicMedia));
            });
        }

        private void OnRemoveMediaAction()
        {
            if (!GraphicMediaActionPresent)
            {
                return;
            }

            // No notification is raised here. Bindings refresh through Actions_CollectionChanged
            // when the cue's action list changes.
            _selectedCue?.RemoveAction(GraphicMediaAction);
        }

        private void OnAddVideoInputAction()
        {
            // Only one live video input action is added per cue, so the request is ignored when
            // one already exists.
            if (VideoInputMediaActionPresent)
            {
                return;
            }
            var liveVideoMedia = new LiveVideoMedia();
            // The action is named after the new media's input long name, which is null when it has
            // no input.
            _selectedCue?.AddAction(new MediaAction(liveVideoMedia) { Name = liveVideoMedia.LiveVideo?.Input?.LongName });
        }

        private void OnRemoveVideoInputAction()
        {
            if (!VideoInputMediaActionPresent)
            {
                return;
            }

            _selectedCue?.RemoveAction(VideoInputMediaAction);
        }

        /// <summary>
        /// Any change to the cue's action list can add or remove a graphic or live video action, so
        /// all six derived properties are refreshed.
        /// </summary>
        private void Actions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(GraphicMediaActionPresent));
            OnPropertyChanged(nameof(GraphicMediaAction));
            OnPropertyChanged(nameof(GraphicMedia));
            OnPropertyChanged(nameof(VideoInputMediaActionPresent));
            OnPropertyChanged(nameof(VideoInputMediaAction));
            OnPropertyChanged(nameof(VideoInputMedia));
        }

        private void OnSelectedSlideChanged(CustomSlide o, CustomSlide n)
        {
            // Detach from the previous cue before replacing it. Otherwise its label and action
            // changes would keep raising notifications here for a slide that is no longer shown.
            if (_selectedCue != null)
            {
                _selectedCue.SlideAction.PropertyChanged -= SelectedSlideActionPropertyChanged;
                _selectedCue.Actions.CollectionChanged -= Actions_CollectionChanged;
            }

            // The cue is found by scanning every arrangement group for the first cue whose slide
            // action points at the selected slide. It is null when there is no presentation, no
            // slide, or no matching cue. Every cue-backed property then falls back to its default.
            _selectedCue = Presentation?.ArrangementGroups.SelectMany(g => g.Cues).FirstOrDefault(c => c.SlideAction.Slide == SelectedSlide);

            if (_selectedCue != null)
            {
                _selectedCue.SlideAction.PropertyChanged += SelectedSlideActionPropertyChanged;
                _selectedCue.Actions.CollectionChanged += Actions_CollectionChanged;
            }

            // The label editor reads the cue through the lambda passed in the constructor, so it
            // must reload only after _selectedCue has been reassigned.
            LabelEditorVM.Reload();

            // Every property below is derived from _selectedCue, so all of them are raised for the
            // new cue.
            OnPropertyChanged(nameof(ItemEnabled));
            OnPropertyChanged(nameof(Hotkey));
            OnPropertyChanged(nameof(SelectedLabel));
            OnPropertyChanged(nameof(GraphicMediaActionPresent));
            OnPropertyChanged(nameof(GraphicMediaAction));
            OnPropertyChanged(nameof(GraphicMedia));
            OnPropertyChanged(nameof(VideoInputMediaActionPresent));
            OnPropertyChanged(nameof(VideoInputMediaAction));
            OnPropertyChanged(nameof(VideoInputMedia));
        }
    }
}
