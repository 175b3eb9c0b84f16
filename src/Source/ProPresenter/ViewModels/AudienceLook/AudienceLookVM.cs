/*
 * Backs the audience-look editor and output controls by exposing the output configuration's saved
 * looks, live look and masks, plus the shared themes. It keeps two exclusive selections, a saved
 * look or the live look, and whichever was picked last becomes ActiveLook. Commands route edits to
 * the look collection, the clipboard helper, the live look's save/reset and a trigger service that
 * makes looks live. The editor window is created lazily, removed masks are cleared from every
 * screen look that uses them, and property changes from the output controller and live look are
 * re-raised under this object's linked property names.
 */
using Pro.Common.Collections;
using Pro.Common.Components;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Pro.DO;
using Pro.UI.Components;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Looks;
using ProPresenter.DO.Masks;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Themes;
using ProPresenter.UI;
using ProPresenter.UI.Commands;
using ProPresenter.UI.Looks;
using ProPresenter.UI.ViewModels;
using Pro.UI.Utility;

namespace ProPresenter.ViewModels
{
	public class AudienceLookVM : LinkedNotifyPropertyChangedBase, IAudienceLookVM
	{
		private readonly ssAPIOutput _outputController;
		private readonly CoreManager _manager;
		private readonly ITriggering _service;
		private readonly OutputConfiguration _outputConfiguration;

		private AudienceLook _activeLook;
		private LiveAudienceLook _selectedLiveLook;
		private AudienceLook _selectedLook;

		public IEnumerable<LiveAudienceLook> LiveLooks => _outputConfiguration.LiveLook.ToEnumerable();
		public LiveAudienceLook LiveAudienceLook => _outputConfiguration.LiveLook;
		public AudienceLookCollection AudienceLooks => _outputConfiguration.AudienceLooks;
		public ThemeCollection Themes => DataVault.Themes;
		public MaskCollection Masks => _outputConfiguration.Masks;

		public AudienceLook ActiveLook
		{
			get => _activeLook;
			set => SetValue(nameof(ActiveLook), ref _activeLook, value, null, null, true);
		}

		public LiveAudienceLook SelectedLiveLook
		{
			get => _selectedLiveLook;
			set
			{
				// Picking the live look drops any saved-look selection and makes its Live instance
				// active; assigning null only clears the field and leaves ActiveLook as it was.
				SetValue(nameof(SelectedLiveLook), ref _selectedLiveLook, value, (o, n) =>
				{
					if (n != null)
					{
						SelectedLook = null;
						SelectedLooks.Clear();
						ActiveLook = n.Live;
					}
				});
			}
		}

		public AudienceLook SelectedLook
		{
			get => _selectedLook;
			set
			{
				// Assigning null to SelectedLiveLook triggers that setter's callback with null,
				// which does nothing, so the two setters cannot loop. SelectedLooks is not touched
				// here; SelectLook manages it.
				SetValue(nameof(SelectedLook), ref _selectedLook, value, (o, n) =>
				{
					if (n != null)
					{
						SelectedLiveLook = null;
						ActiveLook = n;
					}
				});
			}
		}

		public ObservableCollection<AudienceLook> SelectedLooks { get; }

		public bool EnableIdentify
		{
			get => _outputController.IdentifyLook;
			set => _outputController.IdentifyLook = value;
		}

		private bool _renameNextItem;
		public bool RenameNextItem
		{
			get => _renameNextItem;
			set => SetValue(nameof(RenameNextItem), ref _renameNextItem, value);
		}

		public Theme DefaultTheme => Themes.DefaultTheme;

		/// <summary>
		/// Each getter builds a new RelayCommand on every read, and every CanExecute predicate
		/// reads the current selection when it is evaluated.
		/// </summary>
		public ICommand EditLooksCommand => new RelayCommand(OnEditLooksCommand);
		/// <summary>
		/// Enabled only when a saved look is selected and LiveAudienceLook.IsLive reports that it
		/// is not already live.
		/// </summary>
		public ICommand MakeLiveCommand => new RelayCommand(() => OnMakeLiveCommand(SelectedLook), () => (SelectedLook != null && !LiveAudienceLook.IsLive(SelectedLook)));
		public ICommand AddLookCommand => new RelayCommand(OnAddLookCommand);
		public ICommand RemoveLookCommand => new RelayCommand(OnRemoveLookCommand, () => (SelectedLook != null));
		public ICommand CutLookCommand => new RelayCommand(OnCutCommand, () => SelectedLooks.Any());
		public ICommand CopyLookCommand => new RelayCommand(OnCopyCommand, () => SelectedLooks.Any());
		public ICommand PasteLookCommand => new RelayCommand(OnPasteCommand, ClipboardManagerHelper.CanPasteIntoCollection<AudienceLook>);
		public ICommand DuplicateLookCommand => new RelayCommand(OnDuplicateLookCommand, () => (SelectedLook != null));
		public ICommand SaveCommand => new RelayCommand(OnSaveCommand);
		public ICommand ResetToDefaultCommand => new RelayCommand(OnResetToDefaultCommand);
		public ICommand SaveAsCommand => new RelayCommand(OnSaveAsCommand);
		public ICommand<ShowSource> EditMasksCommand => new RelayCommand<ShowSource>(s => OnEditMaskCommand(s));
		/// <summary>
		/// Reuses the mask-editor path with Output as the source and addNewMask set to true.
		/// </summary>
		public ICommand AddNewMaskCommand => new RelayCommand(() => OnEditMaskCommand(ShowSource.Output, true));
		public ICommand<AudienceLook> MakeSelectedLookLiveCommand => new RelayCommand<AudienceLook>(OnMakeLiveCommand, l => !LiveAudienceLook.IsLive(l));

		public AudienceLookVM(ssAPIOutput outputController, CoreManager manager)
		{
			SelectedLooks = new ObservableCollection<AudienceLook>();

			_outputController = outputController;
			_manager = manager;
			_service = new TriggerService(manager, TriggerSource.Looks);
			_outputConfiguration = outputController.OutputConfiguration;

			// The window is built on the first read of Value and bound to this view model.
			// Whenever it becomes hidden, identify mode is switched off.
			_audienceLookWindow = new Lazy<AudienceLookWindow>(() =>
			{
				var window = new AudienceLookWindow().WithDataContext(this);
				window.IsVisibleChanged += (s, _) =>
				{
					if (!window.IsVisible)
					{
						EnableIdentify = false;
					}
				};
				return window;
			});

			// Starting with the live look selected makes ActiveLook the live look's Live instance.
			SelectedLiveLook = _outputConfiguration.LiveLook;
			EnableIdentify = _outputController.IdentifyLook;

			Masks.CollectionChanged += (s, e) =>
			{
				// screenLooks is a deferred query, so it is re-evaluated for each removed mask and
				// sees current looks. Any screen look pointing at a removed mask has that Mask
				// reset to null.
				var screenLooks = AudienceLooks.Union(LiveAudienceLook.Live.ToEnumerable())
				                               .SelectMany(l => l.ScreenLooks);

				e.OldItems?.Cast<SlideCue>()
				 .ForEach(m => screenLooks.Where(l => l.Mask == m)
				                          .ForEach(l => l.Mask = null));
			};

			// link connected props
			this.LinkProperties(nameof(ssAPIOutput.IdentifyLook), nameof(EnableIdentify));
			// These links, together with the two PropertyChanged subscriptions below, re-raise
			// EnableIdentify and LiveLooks when IdentifyLook or Live change.
			this.LinkProperties(nameof(LiveAudienceLook.Live), nameof(LiveLooks));
			_outputController.PropertyChanged += RaiseLinkedValues;
			LiveAudienceLook.PropertyChanged += RaiseLinkedValues;
		}

		public event Action<bool> EditMasks;

		private readonly Lazy<AudienceLookWindow> _audienceLookWindow;

		private void OnEditLooksCommand()
		{
			// Acts as a three-way toggle: hide the window if it has focus, focus it if it is
			// visible but not focused, otherwise show it.
			if (_audienceLookWindow.Value.IsActive) _audienceLookWindow.Value.Visibility = System.Windows.Visibility.Hidden;
			else if (_audienceLookWindow.Value.Visibility == System.Windows.Visibility.Visible) _audienceLookWindow.Value.Activate();
			else _audienceLookWindow.Value.Visibility = System.Windows.Visibility.Visible;
		}

		private void OnMakeLiveCommand(AudienceLook look)
		{
			_service.TriggerAudienceLook(look);
		}

		private void OnAddLookCommand()
		{
			// RenameNextItem is set before the new, empty-named look is selected.
			RenameNextItem = true;
			SelectLook(AudienceLooks.Add(""));
		}

		private void OnRemoveLookCommand()
		{
			// The look to select afterwards is the one before the earliest selected look, or the
			// first following look that is not selected. Example: looks A B C D with B and C
			// selected gives A. The selection is copied with ToList before anything is removed.
			var firstSelectedLook = SelectedLooks.OrderBy(AudienceLooks.IndexOf).FirstOrDefault();
			var next = AudienceLooks.GetPrevious(firstSelectedLook) ?? AudienceLooks.SkipWhile(l => l != firstSelectedLook).FirstOrDefault(l => !SelectedLooks.Contains(l));
			SelectedLooks.ToList().ForEach(look => AudienceLooks.Remove(look));
			SelectLook(next);
		}

		private void OnCutCommand()
		{
			ClipboardManagerHelper.CutFromCollection(AudienceLooks, SelectedLooks);
		}

		private void OnCopyCommand()
		{
			ClipboardManagerHelper.CopyFromCollection(SelectedLooks);
		}

		private void OnPasteCommand()
		{
			// Pastes directly after the last selected look in collection order. For example, with
			// looks selected at indices 1 and 3, the paste goes to index 4.
			ClipboardManagerHelper.PasteIntoCollection(AudienceLooks, AudienceLooks.IndexOf(SelectedLooks.OrderBy(AudienceLooks.IndexOf).LastOrDefault()) + 1);
		}

		private void OnDuplicateLookCommand()
		{
			// Duplicating goes through the clipboard, so it replaces the clipboard contents and
			// inserts the copies after the last selected look.
			OnCopyCommand();
			OnPasteCommand();
		}

		private void OnSaveCommand()
		{
			LiveAudienceLook.Save();
		}

		private void OnResetToDefaultCommand()
		{
			LiveAudienceLook.Reset();
		}

		private void OnSaveAsCommand()
		{
			RenameNextItem = true;

			// Save As stores a clone of the current Live look as a new saved look and selects it
			// for renaming.
			var clone = LiveAudienceLook.Live.Clone();
			AudienceLooks.Add(clone);
			SelectLook(clone);
		}

		private void OnEditMaskCommand(ShowSource source, bool addNewMask = false)
		{
			// The event is raised before any publish. A source other than the two handled cases
			// only raises the event.
			EditMasks?.Invoke(addNewMask);

			switch (source)
			{
				case ShowSource.ContextMenu:
					MainViewMaskEditorEvent.Publish(MainViewSource.AudienceEditContext);
					break;
				case ShowSource.Output:
					MainViewMaskEditorEvent.Publish(MainViewSource.AudienceViewButton);
					break;
			}
		}

		private void SelectLook(AudienceLook look)
		{
			// Clearing first, then setting SelectedLook, then adding only if absent keeps the look
			// from appearing twice in SelectedLooks.
			SelectedLooks.Clear();
			SelectedLook = look;
			if (!SelectedLooks.Contains(look)) SelectedLooks.Add(look);
		}
	}
}
