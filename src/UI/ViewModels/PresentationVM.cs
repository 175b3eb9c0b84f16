/*
 * Serves as the view model for the slide panel of the active playlist item. It exposes the active
 * document's arranged slides, the slide selection, the transition and the view settings to
 * bindings, and turns UI commands into calls on the shared CoreManager, the trigger service, the
 * active presentation and the drop operation. Most state is read live from CoreManager.
 * HookupLinkedProperties maps manager and layout property names onto this model's derived
 * properties and runs OnActivePlaylistItemChanged and OnActiveSlideChanged. Placeholder links
 * whose document is not yet in its library wait in _pendingLinkDocuments until a library change
 * resolves them, and user view and transition choices are written back to App.Settings as they
 * change.
 */
namespace ProPresenter.ViewModels
{
	using Microsoft.Win32;
	using Pro.Common.Collections;
	using Pro.Common.Components;
	using Pro.Common.Components.Reversibility;
	using Pro.Common.FileSystem;
	using Pro.Common.Logging;
	using Pro.Common.Time;
	using Pro.Common.Utility;
	using Pro.DO.Label;
	using Pro.DO.Storage;
	using Pro.DO.Transitions;
	using Pro.DO.Triggering;
	using Pro.Localization;
	using Pro.UI.Components;
	using Pro.UI.DialogService;
	using Pro.UI.Utility;
	using ProPresenter.Controller;
	using ProPresenter.Controller.Outputs;
	using ProPresenter.Controller.Outputs.Communication;
	using ProPresenter.Controller.Triggering;
	using ProPresenter.DO;
	using ProPresenter.DO.Actions;
	using ProPresenter.DO.Analytics;
	using ProPresenter.DO.Arrangements;
	using ProPresenter.DO.Bibles;
	using ProPresenter.DO.Cues;
	using ProPresenter.DO.Import;
	using ProPresenter.DO.Import.Requests;
	using ProPresenter.DO.Import.Results;
	using ProPresenter.DO.InputActionMap;
	using ProPresenter.DO.Librarian;
	using ProPresenter.DO.Media;
	using ProPresenter.DO.OutputConfiguration;
	using ProPresenter.DO.PanelViewSettings;
	using ProPresenter.DO.Preferences;
	using ProPresenter.DO.Presentation;
	using ProPresenter.DO.Slide.Custom;
	using ProPresenter.DO.SongSelect;
	using ProPresenter.DO.Themes;
	using ProPresenter.DO.Timer;
	using ProPresenter.DO.Transitions;
	using ProPresenter.UI;
	using ProPresenter.UI.ActionPalette;
	using ProPresenter.UI.MediaLibrary;
	using ProPresenter.UI.PresentationLibrary;
	using ProPresenter.UI.PresentationView;
	using ProPresenter.UI.Thumbnails;
	using ProPresenter.UI.ViewModels;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.IO;
	using System.Linq;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Threading;

	public class PresentationVM : LinkedNotifyPropertyChangedBase, IPresentationVM, INotifyPropertyChanged
	{
		/// <summary>
		/// Subscribers attach straight to the manager's event, so slide triggers from any source
		/// reach them, not only those started through this view model.
		/// </summary>
		public event ProPresenter.Controller.SlideTriggeredAction SlideTriggered
		{
			add
			{
				this._manager.SlideTriggered += value;
			}
			remove
			{
				this._manager.SlideTriggered -= value;
			}
		}

		public event ProPresenter.Controller.SlideClearedAction SlideCleared
		{
			add
			{
				this._manager.SlideCleared += value;
			}
			remove
			{
				this._manager.SlideCleared -= value;
			}
		}

		/// <summary>
		/// Private alias of _manager; the rest of the class reads the field directly.
		/// </summary>
		private CoreManager CoreManager
		{
			get
			{
				return this._manager;
			}
		}

		public MultiTracksSearchService MultiTracksSearchService
		{
			get
			{
				return this._multiTracksSearchService;
			}
			set
			{
				// SetValue stores the value and raises change notification; the search service is
				// only used by the retry-authorization command, which dereferences it without a
				// check.
				base.SetValue<MultiTracksSearchService>("MultiTracksSearchService", ref this._multiTracksSearchService, value, null, null, false);
			}
		}

		public IPreferencesVM PreferencesVM { get; set; }

		public IMediaLibraryVM MediaLibraryVM { get; }

		/// <summary>
		/// Shared with CustomSlideMenuVM, which receives this same collection in the constructor,
		/// so clearing or filling it here changes that menu's selection too.
		/// </summary>
		public ObservableCollection<ArrangedCue> SelectedSlides { get; } = new ObservableCollection<ArrangedCue>();

		public int PresentationRowCapacity
		{
			get
			{
				return this._presentationRowCapacity;
			}
			set
			{
				// The callback receives the old and new values and persists the new one, so the
				// setting survives restarts; the backing field is seeded from App.Settings at
				// construction.
				base.SetValue<int>("PresentationRowCapacity", ref this._presentationRowCapacity, value, delegate (int o, int n)
				{
					App.Settings.PresentationRowCapacity = n;
				}, null, false);
			}
		}

		public int ReflowRowCapacity
		{
			get
			{
				return this._reflowRowCapacity;
			}
			set
			{
				base.SetValue<int>("ReflowRowCapacity", ref this._reflowRowCapacity, value, delegate (int o, int n)
				{
					App.Settings.ReflowRowCapacity = n;
				}, null, false);
			}
		}

		public double ReflowTextZoomLevel
		{
			get
			{
				return this._reflowTextZoomLevel;
			}
			set
			{
				// Same pattern as the row capacities: the new zoom is written to App.Settings on
				// each change.
				base.SetValue<double>("ReflowTextZoomLevel", ref this._reflowTextZoomLevel, value, delegate (double o, double n)
				{
					App.Settings.ReflowTextZoomLevel = n;
				}, null, false);
			}
		}

		public bool HideBackgroundImage
		{
			get
			{
				return this._hideBackgroundImage;
			}
			set
			{
				base.SetValue<bool>("HideBackgroundImage", ref this._hideBackgroundImage, value, null, null, false);
			}
		}

		public IPanelViewSettings PresentationViewSettings
		{
			get
			{
				return this._presentationViewSettings;
			}
			set
			{
				// Only the view type is persisted; LoadViewSettings rebuilds the matching settings
				// object from it on the next start.
				base.SetValue<IPanelViewSettings>("PresentationViewSettings", ref this._presentationViewSettings, value, delegate (IPanelViewSettings o, IPanelViewSettings n)
				{
					App.Settings.PresentationPanelViewType = n.ViewType;
				}, null, false);
			}
		}

		/// <summary>
		/// Starts true; the ActivePlaylistItem setter drops it to false and raises it again around
		/// a selection change so the view sees a fresh true and scrolls to the cue.
		/// </summary>
		public bool ScrollToCue
		{
			get
			{
				return this._scrollToCue;
			}
			private set
			{
				base.SetValue<bool>("ScrollToCue", ref this._scrollToCue, value, null, null, false);
			}
		}

		/// <summary>
		/// Set by TriggerSlideAction before each trigger and reset to false in
		/// OnActiveSlideChanged, so it stays true only until the triggered slide becomes active.
		/// </summary>
		public bool ScrollToSlide
		{
			get
			{
				return this._scrollToSlide;
			}
			private set
			{
				base.SetValue<bool>("ScrollToSlide", ref this._scrollToSlide, value, null, null, false);
			}
		}

		/// <summary>
		/// Read live from the manager; change notification for it is raised in
		/// OnActiveSlideChanged.
		/// </summary>
		public ArrangedCue ActiveSlide
		{
			get
			{
				return this._manager.ActiveSlide;
			}
		}

		public ActiveCueCollection ActiveSlides
		{
			get
			{
				return this._manager.ActiveSlides;
			}
		}

		public ArrangedCue SelectedSlide
		{
			get
			{
				return this._selectedSlide;
			}
			set
			{
				base.SetValue<ArrangedCue>("SelectedSlide", ref this._selectedSlide, value, null, null, false);
			}
		}

		public IEnumerable<ActionLabel> SlideLabels
		{
			get
			{
				// Reads through PreferencesVM without a null check, so PreferencesVM has to be
				// assigned before bindings read the labels.
				return this.PreferencesVM.LabelPreferenceVM.SlideLabels;
			}
		}

		public IEnumerable<GroupLabel> GroupLabels
		{
			get
			{
				return this.PreferencesVM.LabelPreferenceVM.GroupLabels;
			}
		}

		public TransitionHandler TransitionHandler { get; private set; }

		public TransitionParameters SelectedTransition
		{
			get
			{
				return this._selectedTransition;
			}
			set
			{
				// The callback moves the Duration watcher from the old transition to the new one,
				// so only the current selection writes its duration to settings, then pushes the
				// selection to the manager as the foreground transition.
				base.SetValue<TransitionParameters>("SelectedTransition", ref this._selectedTransition, value, delegate (TransitionParameters o, TransitionParameters n)
				{
					if (o != null)
					{
						o.PropertyChanged -= this.OnSelectedTransitionPropertyChanged;
					}
					if (n != null)
					{
						n.PropertyChanged += this.OnSelectedTransitionPropertyChanged;
					}
					this.SetGlobalForegroundTransition();
				}, null, false);
			}
		}

		public ssAPIOutput OutputController { get; }

		public bool IsContiguousActive
		{
			get
			{
				return this._manager.IsContiguousActive;
			}
		}

		public ProPresenterCue ActiveSlideParent
		{
			get
			{
				CoreManager manager = this._manager;
				// The constructor accepts a null manager, so these getters fall back to null
				// instead of throwing.
				if (manager == null)
				{
					return null;
				}
				return manager.ActiveSlideParent;
			}
		}

		public ProPresenterCue ActivePlaylistItem
		{
			get
			{
				CoreManager manager = this._manager;
				if (manager == null)
				{
					return null;
				}
				return manager.ActivePlaylistItem;
			}
			set
			{
				this.ScrollToCue = false;
				// A value is accepted only when it is the same instance as an item in the
				// filtered, visible collection; anything else, including null, is ignored but
				// still toggles ScrollToCue.
				ProPresenterCue proPresenterCue = ((this._filteredItems != null) ? this._filteredItems.FirstOrDefault((ProPresenterCue x) => x == value) : null);
				if (proPresenterCue != null)
				{
					this._manager.ActivePlaylistItem = proPresenterCue;
				}
				this.ScrollToCue = true;
			}
		}

		public bool IsContiguousViewFocused
		{
			get
			{
				// True only with at least two visible items, which the Items getter produces for a
				// contiguous playlist; a single-item adapter always gives false.
				return this._filteredItems != null && this._filteredItems.Count<ProPresenterCue>() > 1;
			}
		}

		public INotifyEnumerableChanged<ProPresenterCue> Items
		{
			get
			{
				// Chooses the source collection: a contiguous playlist that holds the active item
				// is used whole, a non-contiguous one or a library holding the item gives a
				// one-item adapter, and in every other case the previous source stays in place.
				INotifyEnumerableChanged<ProPresenterCue> staticCollectionAdapter = null;
				if (this._manager.ActiveLibraryPlaylist != null)
				{
					if (this._manager.ActiveLibraryPlaylist.Contains(this._manager.ActivePlaylistItem))
					{
						INotifyEnumerableChanged<ProPresenterCue> notifyEnumerableChanged;
						if (this._manager.IsContiguousActive)
						{
							notifyEnumerableChanged = this._manager.ActiveLibraryPlaylist;
						}
						else
						{
							notifyEnumerableChanged = new StaticCollectionAdapter<ProPresenterCue>(new ProPresenterCue[] { this._manager.ActivePlaylistItem });
						}
						staticCollectionAdapter = notifyEnumerableChanged;
					}
				}
				else if (this._manager.ActiveLibrary != null && Enumerable.Contains<ProPresenterCue>(this._manager.ActiveLibrary, this._manager.ActivePlaylistItem))
				{
					staticCollectionAdapter = new StaticCollectionAdapter<ProPresenterCue>(new ProPresenterCue[] { this._manager.ActivePlaylistItem });
				}
				if (staticCollectionAdapter != null)
				{
					// Reading Items rebinds the filtered collection's source as a side effect; the
					// filter then drops cues whose IsHidden is true.
					this._filteredItems.UpdateSourceCollection(staticCollectionAdapter);
				}
				return this._filteredItems;
			}
		}

		public bool IsSecondaryTransitionVisible
		{
			get
			{
				// Read from the layout settings; notification comes through the
				// MediaLibraryCollapsed link set up in HookupLinkedProperties.
				return Layout.Settings.MediaLibraryCollapsed;
			}
		}

		private DocumentAction ActiveDocumentAction
		{
			get
			{
				// Only document cues carry a DocumentAction; any other playlist item, or none,
				// makes ActivePresentation and CurrentCues empty.
				IDocumentCue documentCue = this.ActivePlaylistItem as IDocumentCue;
				if (documentCue == null)
				{
					return null;
				}
				return documentCue.DocumentAction;
			}
		}

		public PresentationBase ActivePresentation
		{
			get
			{
				DocumentAction activeDocumentAction = this.ActiveDocumentAction;
				if (activeDocumentAction == null)
				{
					return null;
				}
				return activeDocumentAction.Presentation;
			}
		}

		public IEnumerable<ArrangedCue> CurrentCues
		{
			get
			{
				// Returns a snapshot array of the active arrangement, never null: with no document
				// or no active arrangement it is an empty array, so callers can index and search
				// it freely.
				DocumentAction activeDocumentAction = this.ActiveDocumentAction;
				ArrangedCue[] array;
				if (activeDocumentAction == null)
				{
					array = null;
				}
				else
				{
					Arrangement activeArrangement = activeDocumentAction.ActiveArrangement;
					if (activeArrangement == null)
					{
						array = null;
					}
					else
					{
						array = activeArrangement.ArrangedCues.ToArray<ArrangedCue>();
					}
				}
				return array ?? Array.Empty<ArrangedCue>();
			}
		}

		public TimerCollection Timers
		{
			get
			{
				return DataVault.TimerDocument.Timers;
			}
		}

		public bool ShowVerseNavigation
		{
			get
			{
				// Also drives CanNavigateVerse; raised again in OnActivePlaylistItemChanged
				// because it depends on the active presentation.
				return this.ActivePresentation is BiblePresentation;
			}
		}

		public ICustomSlideMenuVM CustomSlideMenuVM { get; }

		public bool ForceFlipView
		{
			get
			{
				return this._forceFlipView;
			}
			set
			{
				base.SetValue<bool>("ForceFlipView", ref this._forceFlipView, value, null, null, false);
			}
		}

		public Action TogglePresentationView
		{
			get
			{
				return this._togglePresentationView;
			}
			set
			{
				base.SetValue<Action>("TogglePresentationView", ref this._togglePresentationView, value, null, null, false);
			}
		}

		public Func<ArrangedCue, Thumbnail> FindThumbnailProvider { get; set; }

		public ICommand AddSlideCommand
		{
			get
			{
				// Each read of a command property builds a new RelayCommand; the commands hold no
				// state of their own and read the view model when executed.
				return new RelayCommand(delegate
				{
					// AddSlide needs a CustomPresentation; the can-execute check also requires the
					// presentation to be available before adding.
					this.AddSlide(this.ActivePresentation as CustomPresentation, null);
				}, () => this.ActivePresentation is CustomPresentation && this.ActivePresentation.IsAvailable);
			}
		}

		public ICommand<ArrangedCue> TriggerSlideCommand
		{
			get
			{
				return new RelayCommand<ArrangedCue>(new Action<ArrangedCue>(this.TriggerSlide));
			}
		}

		public ICommand<TemplateSlide> AddTemplateSlideCommand
		{
			get
			{
				return new RelayCommand<TemplateSlide>(new Action<TemplateSlide>(this.OnAddTemplateSlideCommand), (TemplateSlide t) => this.ActivePresentation is CustomPresentation);
			}
		}

		public ICommand<TemplateSlide> SelectTemplateCommand
		{
			get
			{
				return new RelayCommand<TemplateSlide>(new Action<TemplateSlide>(this.OnSelectTemplateCommand), (TemplateSlide t) => this.ActivePresentation is CustomPresentation);
			}
		}

		public ICommand TriggerNextSlideCommand
		{
			get
			{
				return new RelayCommand(new Action(this.TriggerNextSlide));
			}
		}

		public ICommand TriggerPreviousSlideCommand
		{
			get
			{
				return new RelayCommand(new Action(this.TriggerPreviousSlide));
			}
		}

		public ICommand<int> TriggerNumberCommand
		{
			get
			{
				// Numbers are 1-based: n = 3 picks the third cue via index 2, and n = 0 gives
				// index -1, which yields null, so the command cannot execute.
				return new RelayCommand<int>(new Action<int>(this.TriggerByNumber), (int n) => this.CurrentCues.ElementAtOrDefault(n - 1) != null);
			}
		}

		public ICommand<Key> TriggerHotkeyCommand
		{
			get
			{
				// Enabled only when some cue in the current arrangement answers HasHotkey for the
				// pressed key; TriggerByHotkey then fires the first such cue.
				return new RelayCommand<Key>(new Action<Key>(this.TriggerByHotkey), (Key k) => this.CurrentCues.Any((ArrangedCue s) => s.HasHotkey(k)));
			}
		}

		public ICommand GoToPreviousPresentationCommand
		{
			get
			{
				return new RelayCommand(delegate
				{
					// Assigning ActivePlaylistItem on the manager raises its property change,
					// which flows back here through the linked properties and resets the slide
					// selection.
					this._manager.ActivePlaylistItem = this._manager.PreviousPresentation;
				}, () => this._manager.PreviousPresentation != null);
			}
		}

		public ICommand GoToNextPresentationCommand
		{
			get
			{
				return new RelayCommand(delegate
				{
					this._manager.ActivePlaylistItem = this._manager.NextPresentation;
				}, () => this._manager.NextPresentation != null);
			}
		}

		public ICommand CopyCommand
		{
			get
			{
				// Copy and cut share OnCanExecuteCommand, which adds the rule that the
				// presentation must not be of the Imported type.
				return new RelayCommand(new Action(this.OnCopyCommand), new Func<bool>(this.OnCanExecuteCommand));
			}
		}

		public ICommand CutCommand
		{
			get
			{
				return new RelayCommand(new Action(this.OnCutCommand), new Func<bool>(this.OnCanExecuteCommand));
			}
		}

		public ICommand PasteCommand
		{
			get
			{
				// Paste is allowed only into custom presentations and only when the clipboard
				// holds slide copy data.
				return new RelayCommand(new Action(this.OnPasteCommand), () => ClipboardManagerHelper.CanPasteIntoCollection<SlidesCopyData>() && this.ActivePresentation is CustomPresentation);
			}
		}

		public ICommand DuplicateCommand
		{
			get
			{
				return new RelayCommand(new Action(this.OnDuplicateCommand), new Func<bool>(this.CanExecute_AnySelection));
			}
		}

		public ICommand DeleteCommand
		{
			get
			{
				return new RelayCommand(new Action(this.OnDeleteCommand), new Func<bool>(this.CanExecute_AnySelection));
			}
		}

		public ICommand<DragDropCommandParameters<ArrangedCue, PresentationBase>> DroppedIntoCommand
		{
			get
			{
				return new RelayCommand<DragDropCommandParameters<ArrangedCue, PresentationBase>>(new Action<DragDropCommandParameters<ArrangedCue, PresentationBase>>(this.OnDroppedIntoCommand));
			}
		}

		public ICommand<DragDropCommandParameters<ArrangedCue, PresentationBase>> MoveToCommand
		{
			get
			{
				return new RelayCommand<DragDropCommandParameters<ArrangedCue, PresentationBase>>(new Action<DragDropCommandParameters<ArrangedCue, PresentationBase>>(this.OnMoveToCommand));
			}
		}

		public ICommand GotFocusCommand
		{
			get
			{
				return new RelayCommand(delegate
				{
					// Focusing the panel republishes the active presentation's undo stack, or null
					// when nothing is active, through StackChanged.
					this.UpdateActiveUndoStack((this.ActivePresentation != null) ? this.ActivePresentation.UndoStack : null);
				});
			}
		}

		public ICommand<ValueTuple<IDocumentCue, AddMediaCueParameters>> AddMediaActionCommand
		{
			get
			{
				return new RelayCommand<ValueTuple<IDocumentCue, AddMediaCueParameters>>(delegate(ValueTuple<IDocumentCue, AddMediaCueParameters> p)
				{
					this.OnAddMediaActionCommand(p.Item1, p.Item2);
				});
			}
		}

		public ICommand<ValueTuple<IDocumentCue, MediaActionCommandParameters>> AddDroppedMediaActionCommand
		{
			get
			{
				return new RelayCommand<ValueTuple<IDocumentCue, MediaActionCommandParameters>>(delegate(ValueTuple<IDocumentCue, MediaActionCommandParameters> p)
				{
					this.OnAddDroppedMediaActionCommand(p.Item1, p.Item2);
				});
			}
		}

		public ICommand<ValueTuple<IDocumentCue, AddMediaPlaylistParameters>> AddMediaPlaylistActionCommand
		{
			get
			{
				return new RelayCommand<ValueTuple<IDocumentCue, AddMediaPlaylistParameters>>(delegate(ValueTuple<IDocumentCue, AddMediaPlaylistParameters> p)
				{
					this.OnAddMediaPlaylistActionCommand(p.Item1, p.Item2);
				});
			}
		}

		public ICommand<ValueTuple<IDocumentCue, DropMediaFilesCommandParameters>> DropMediaFilesCommand
		{
			get
			{
				return new RelayCommand<ValueTuple<IDocumentCue, DropMediaFilesCommandParameters>>(delegate(ValueTuple<IDocumentCue, DropMediaFilesCommandParameters> p)
				{
					this.OnDropMediaFilesCommand(p.Item1, p.Item2);
				});
			}
		}

		public ICommand<ProPresenterCue> ItemActivatedCommand
		{
			get
			{
				return new RelayCommand<ProPresenterCue>(new Action<ProPresenterCue>(this.OnItemActivatedCommand));
			}
		}

		public ICommand<ValueTuple<IDocumentCue, ActionCommandParameters>> AddDroppedActionCommand
		{
			get
			{
				return new RelayCommand<ValueTuple<IDocumentCue, ActionCommandParameters>>(delegate(ValueTuple<IDocumentCue, ActionCommandParameters> p)
				{
					this.OnAddDroppedActionCommand(p.Item1, p.Item2);
				});
			}
		}

		public ICommand<HeaderAction> TriggerHeaderItemCommand
		{
			get
			{
				// Header actions go straight to the manager; the check only rejects a null header
				// action.
				return new RelayCommand<HeaderAction>(new Action<HeaderAction>(this._manager.TriggerHeaderAction), (HeaderAction t) => t != null);
			}
		}

		public ICommand GoToNextVerseCommand
		{
			get
			{
				return new RelayCommand(delegate
				{
					this.OnNavigateVerseCommand(true);
				}, new Func<bool>(this.CanNavigateVerse));
			}
		}

		public ICommand GoToPreviousVerseCommand
		{
			get
			{
				return new RelayCommand(delegate
				{
					this.OnNavigateVerseCommand(false);
				}, new Func<bool>(this.CanNavigateVerse));
			}
		}

		public ICommand<TemplateSlide> ApplyTemplateToSelectedSlides
		{
			get
			{
				return new RelayCommand<TemplateSlide>(new Action<TemplateSlide>(this.OnApplyTemplateToSelectedSlides), (TemplateSlide t) => t != null);
			}
		}

		public ICommand<LinkCommandParameters> LinkNewPresentationCommand
		{
			get
			{
				return new RelayCommand<LinkCommandParameters>(new Action<LinkCommandParameters>(this.OnLinkNewPresentationCommand));
			}
		}

		public ICommand<LinkCommandParameters> LinkImportCommand
		{
			get
			{
				return new RelayCommand<LinkCommandParameters>(new Action<LinkCommandParameters>(this.OnLinkImportCommand));
			}
		}

		public ICommand<LinkCommandParameters> LinkDocumentCommand
		{
			get
			{
				return new RelayCommand<LinkCommandParameters>(delegate(LinkCommandParameters p)
				{
					// Only placeholder cues can be linked; any other target is silently ignored,
					// as in the other link commands.
					PlaceholderCue placeholderCue = p.TargetCue as PlaceholderCue;
					if (placeholderCue == null)
					{
						return;
					}
					placeholderCue.PlaceholderAction.LinkDocument(p.Presentation);
					// Publishes a link event tagged as a drag-and-drop document link after the
					// link is made.
					PlaceholderLinkEvent.Publish(PlaceholderLinkType.Document, PlaceholderLinkSource.DragDrop);
				}, (LinkCommandParameters p) => p.Presentation != null);
			}
		}

		public ICommand<LinkCommandParameters> LinkMediaCommand
		{
			get
			{
				return new RelayCommand<LinkCommandParameters>(delegate(LinkCommandParameters p)
				{
					PlaceholderCue placeholderCue = p.TargetCue as PlaceholderCue;
					if (placeholderCue == null)
					{
						return;
					}
					placeholderCue.PlaceholderAction.LinkMedia(p.Media);
					PlaceholderLinkEvent.Publish(PlaceholderLinkType.Media, PlaceholderLinkSource.DragDrop);
				}, (LinkCommandParameters p) => p.Media != null);
			}
		}

		public ICommand<LinkCommandParameters> LinkDropFilesCommand
		{
			get
			{
				return new RelayCommand<LinkCommandParameters>(new Action<LinkCommandParameters>(this.OnLinkDropFilesCommand), new Predicate<LinkCommandParameters>(this.CanDropLinkFiles));
			}
		}

		public ICommand<LinkCommandParameters> LinkSongSelectItemCommand
		{
			get
			{
				return new RelayCommand<LinkCommandParameters>(new Action<LinkCommandParameters>(this.OnLinkSongSelectItemCommand));
			}
		}

		public ICommand<ProPresenterCue> UnlinkItemCommand
		{
			get
			{
				return new RelayCommand<ProPresenterCue>(delegate(ProPresenterCue p)
				{
					PlaceholderCue placeholderCue = p as PlaceholderCue;
					if (placeholderCue == null)
					{
						return;
					}
					// Can execute only for a placeholder that already has a link, so unlinking an
					// empty placeholder is disabled.
					placeholderCue.PlaceholderAction.Unlink();
				}, (ProPresenterCue p) => p is PlaceholderCue && ((PlaceholderCue)p).IsLinked);
			}
		}

		public ICommand<ProPresenterCue> OpenSearchCommand
		{
			get
			{
				// Search is offered for every cue except linked placeholders.
				return new RelayCommand<ProPresenterCue>(new Action<ProPresenterCue>(this.OnOpenSearchCommand), (ProPresenterCue p) => !(p is PlaceholderCue && ((PlaceholderCue)p).IsLinked));
			}
		}

		public ICommand<PresentationBase> OpenMultiTracksWebsiteCommand
		{
			get
			{
				return new RelayCommand<PresentationBase>(delegate(PresentationBase p)
				{
					ProcessHelper.StartProcess("https://multitracks.com", null);
				});
			}
		}

		public ICommand<PresentationBase> RetryMultiTracksAuthorizationCommand
		{
			get
			{
				return new RelayCommand<PresentationBase>(delegate(PresentationBase p)
				{
					// The cast is guarded by the can-execute predicate, which accepts only
					// non-null presentations of that type.
					this.OnRetryMultiTracksAuthorization((MultiTracksPresentation)p);
				}, (PresentationBase p) => p != null && p is MultiTracksPresentation);
			}
		}

		/// <summary>
		/// Raised with the undo stack that edit shortcuts should act on whenever the active
		/// presentation, focus or a drop target changes; null means no stack.
		/// </summary>
		public event Action<UndoStack> StackChanged;

		public event Action<FrameworkElement, ActionBase, IActionRepository, IEnumerable<IActionRepository>> ShowActionDialog;

		public event Action<FrameworkElement> UpdateDialogPlacementTarget;

		/// <summary>
		/// Fields are set before CustomSlideMenuVM is built because its selected cue reads
		/// _manager; the transition is loaded only outside unit tests because it needs App.Settings
		/// and DataVault.
		/// </summary>
		public PresentationVM(CoreManager manager, ssAPIOutput outputController, DeviceCollection deviceCollection, LibraryVM libraryVM, MediaLibraryVM mediaLibraryVM, BibleProvider bibleProvider, Action<string> setSearchText)
		{
			this._manager = manager;
			this._service = new TriggerService(manager, TriggerSource.UI);
			this.OutputController = outputController;
			this._libraryVM = libraryVM;
			this._bibleProvider = bibleProvider;
			this._setSearchText = setSearchText;
			this._dispatcher = Dispatcher.CurrentDispatcher;
			this.MediaLibraryVM = mediaLibraryVM;
			CustomSlideMenuVM customSlideMenuVM = new CustomSlideMenuVM(outputController, deviceCollection, this.SelectedSlides, null);
			// Action dialogs asked for by the slide menu are routed through this view model's
			// handler, which tracks the edited action before raising ShowActionDialog.
			customSlideMenuVM.ShowActionDialog += new Action<FrameworkElement, ActionBase, IActionRepository, IEnumerable<IActionRepository>>(this.OnShowActionDialog);
			this.CustomSlideMenuVM = customSlideMenuVM;
			this.CustomSlideMenuVM.SelectedCue = (this._manager != null) ? this._manager.ActivePlaylistItem : null;
			if (!UnitTestDetector.IsInUnitTest)
			{
				this.LoadTransition();
			}
			this.LoadViewSettings();
			this.HookupLinkedProperties();
			LibraryCollection libraryCollection = DataVault.LibraryCollection;
			// Subscribes to every existing library's cue updates here;
			// LibraryCollection_LibraryChanged keeps those subscriptions in step as libraries are
			// added or removed.
			if (libraryCollection != null)
			{
				libraryCollection.LibraryCollectionChanged += new Action<Library, NotifyCollectionChangedEventArgs>(this.LibraryCollection_LibraryChanged);
				DataVault.LibraryCollection.ForEach(delegate(Library l)
				{
					l.CueUpdated += this.OnLibraryCueUpdated;
				});
			}
		}

		internal void SetDropOperation(ActionDropOperation operation)
		{
			// Must be called before any drop or media command runs, because those handlers use
			// _dropOperation without a null check.
			this._dropOperation = operation;
		}

		private void LoadViewSettings()
		{
			PanelViewType presentationPanelViewType = App.Settings.PresentationPanelViewType;
			// Maps the saved panel view type onto a settings object; a type other than Thumbnail,
			// Easy or List leaves PresentationViewSettings null.
			if (presentationPanelViewType == PanelViewType.Thumbnail)
			{
				this._presentationViewSettings = new ThumbnailViewSettings();
				return;
			}
			if (presentationPanelViewType == PanelViewType.Easy)
			{
				this._presentationViewSettings = new EasyViewSettings();
				return;
			}
			if (presentationPanelViewType != PanelViewType.List)
			{
				return;
			}
			this._presentationViewSettings = new ListViewSettings();
		}

		private void LoadTransition()
		{
			TransitionStoreType transitionStoreType = App.Settings.GlobalForegroundTransitionType;
			TimeSlice globalForegroundAutoTransitionDuration = App.Settings.GlobalForegroundAutoTransitionDuration;
			Pro.SerializationInterop.AlraDor.Transition globalForegroundAdvancedTransition = App.Settings.GlobalForegroundAdvancedTransition;
			// The provider is seeded from three saved settings: the active store type, the
			// automatic transition duration and an optional advanced transition, which is
			// deserialized only when present.
			GlobalTransitionProvider transitionProvider = new GlobalTransitionProvider(DataVault.Transitions, transitionStoreType, globalForegroundAutoTransitionDuration, (globalForegroundAdvancedTransition != null) ? globalForegroundAdvancedTransition.ToTransition() : null);
			transitionProvider.PropertyChanged += delegate(object s, PropertyChangedEventArgs e)
			{
				// Writes each changed provider property back to the matching App.Settings entry; a
				// null ActiveStoreType is saved as the enum's default value, and a null advanced
				// transition is saved as null.
				string propertyName = e.PropertyName;
				if (propertyName != "StoredAutoParameters")
				{
					if (propertyName != "StoredAdvancedParameters")
					{
						if (!(propertyName == "ActiveStoreType"))
						{
							return;
						}
						App.Settings.GlobalForegroundTransitionType = transitionProvider.ActiveStoreType.GetValueOrDefault();
						return;
					}
					else
					{
						TransitionParameters storedAdvancedParameters = transitionProvider.StoredAdvancedParameters;
						App.Settings.GlobalForegroundAdvancedTransition = ((storedAdvancedParameters != null) ? storedAdvancedParameters.Serialize() : null);
					}
				}
				else
				{
					App.Settings.GlobalForegroundAutoTransitionDuration = transitionProvider.StoredAutoParameters.Duration;
					return;
				}
			};
			// SelectedTransition is set before the handler is created, so its setter already hooks
			// the Duration watcher and pushes the transition to the manager.
			this.SelectedTransition = transitionProvider.GetTransition(DataVault.Transitions);
			this.TransitionHandler = new TransitionHandler(DataVault.Transitions, transitionProvider);
			this.TransitionHandler.ActivateTransition(this.SelectedTransition);
			// When the handler finalizes a transition, TransitionUpdated stores it as the new
			// selection, which repeats the persistence and manager update in the setter.
			this.TransitionHandler.TransitionFinalized += new Action<TransitionParameters>(this.TransitionUpdated);
		}

		private void OnSelectedTransitionPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Duration")
			{
				// Only Duration is persisted here; other property changes on the transition are
				// ignored.
				TimeSlice duration = (sender as TransitionParameters).Duration;
				App.Settings.GlobalForegroundAutoTransitionDuration = duration;
			}
		}

		private void TransitionUpdated(TransitionParameters newTransition)
		{
			this.SelectedTransition = newTransition;
		}

		private void HookupLinkedProperties()
		{
			// When any of the four manager properties changes, notifications for Items,
			// ActivePlaylistItem and IsContiguousViewFocused are raised on this object, which
			// makes bindings re-read Items and rebuild its source.
			base.LinkProperties(new string[] { "ActiveLibraryPlaylist", "ActivePlaylistItem", "IsContiguousActive", "ActiveLibrary" }, new string[] { "Items", "ActivePlaylistItem", "IsContiguousViewFocused" }, null);
			base.LinkProperties("MediaLibraryCollapsed", "IsSecondaryTransitionVisible", null);
			base.LinkProperties("SelectedTransition", "MediaLibraryVM", null);
			// LinkAction runs a handler instead of only re-raising, so playlist item and active
			// slide changes also reset selection, undo stack and click counts.
			base.LinkAction("ActivePlaylistItem", new Action(this.OnActivePlaylistItemChanged), null);
			base.LinkAction("ActiveSlide", new Action(this.OnActiveSlideChanged), null);
			if (this._manager != null)
			{
				// Both the manager and the layout settings feed their property names into
				// RaiseLinkedValues; without these subscriptions none of the links above would
				// fire.
				this._manager.PropertyChanged += new PropertyChangedEventHandler(base.RaiseLinkedValues);
			}
			Layout.Settings.PropertyChanged += new PropertyChangedEventHandler(base.RaiseLinkedValues);
		}

		private void AddSlide(CustomPresentation presentation, TemplateSlide template = null)
		{
			// The new slide goes after an anchor chosen in order: the last selected slide, else
			// the active slide, else the last slide of the arrangement; with none, null is passed
			// as the anchor.
			ArrangedCue arrangedCue = (this.SelectedSlides.LastOrDefault<ArrangedCue>() ?? this.ActiveSlide) ?? this.CurrentCues.LastOrDefault<ArrangedCue>();
			presentation.AddCue(template, (arrangedCue != null) ? arrangedCue.Source : null);
		}

		private void TriggerSlide(ArrangedCue slide)
		{
			// Clicking a slide passes false, so the panel does not scroll to it; keyboard and
			// numbered triggers pass true.
			this.TriggerSlideAction(delegate
			{
				ITriggering service = this._service;
				if (service == null)
				{
					return;
				}
				service.TriggerSlide(slide, PresentationVM.GetOptions(), 0);
			}, false);
		}

		private void TriggerNextSlide()
		{
			this.TriggerSlideAction(delegate
			{
				ITriggering service = this._service;
				if (service == null)
				{
					return;
				}
				service.TriggerNextSlide();
			}, true);
		}

		private void TriggerPreviousSlide()
		{
			this.TriggerSlideAction(delegate
			{
				ITriggering service = this._service;
				if (service == null)
				{
					return;
				}
				service.TriggerPreviousSlide();
			}, true);
		}

		private void TriggerByNumber(int number)
		{
			this.TriggerSlideAction(delegate
			{
				ITriggering service = this._service;
				if (service == null)
				{
					return;
				}
				// Uses the same 1-based index as the command's can-execute check; a number past
				// the end gives null to the service.
				service.TriggerSlide(this.CurrentCues.ElementAtOrDefault(number - 1), PresentationVM.GetOptions(), 0);
			}, true);
		}

		private void TriggerByHotkey(Key key)
		{
			this.TriggerSlideAction(delegate
			{
				ITriggering service = this._service;
				if (service == null)
				{
					return;
				}
				service.TriggerSlide(this.CurrentCues.FirstOrDefault((ArrangedCue s) => s.HasHotkey(key)), PresentationVM.GetOptions(), 0);
			}, true);
		}

		private static SlideTriggerOptions GetOptions()
		{
			// Builds fresh trigger options for each slide trigger from fixed arguments; the same
			// options are used for direct, numbered and hotkey triggers.
			return new SlideTriggerOptions(true, false, null, null, null, null);
		}

		private void TriggerSlideAction(Action action, bool scrollToSlide = true)
		{
			// The selection is cleared and the scroll flag set before the trigger runs, so the
			// active-slide change caused by the trigger finds them already in place.
			this.SelectedSlides.Clear();
			this.ScrollToSlide = scrollToSlide;
			action();
		}

		private bool CanExecute_AnySelection()
		{
			// The active slide counts as a selection when nothing is selected, so the edit
			// commands act on it in that case.
			return this.ActivePlaylistItem != null && (this.SelectedSlides.Any<ArrangedCue>() || this.ActiveSlide != null);
		}

		private bool OnCanExecuteCommand()
		{
			return this.CanExecute_AnySelection() && this.ActivePresentation != null && this.ActivePresentation.PresentationType != PresentationType.Imported;
		}

		private void OnCopyCommand()
		{
			DocumentAction activeDocumentAction = this.ActiveDocumentAction;
			// Picks the arrangement from the active document, then the presentation's active
			// arrangement, then its default one.
			Arrangement arrangement = ((activeDocumentAction != null) ? activeDocumentAction.ActiveArrangement : null) ?? this.ActivePresentation.ActiveArrangement ?? this.ActivePresentation.DefaultArrangement;
			// Copies the selection or, when it is empty, the active slide alone.
			IEnumerable<ArrangedCue> slidesToCopy = (this.SelectedSlides.Any<ArrangedCue>() ? this.SelectedSlides.ToArray<ArrangedCue>() : new ArrangedCue[] { this.ActiveSlide });
			// Slides are ordered by their position in the arrangement, not by the order they were
			// selected: selecting positions 5 then 2 copies 2 then 5. A slide missing from the
			// arrangement gets index -1 and sorts first.
			IEnumerable<SlidesCopyData> slidesData = PresentationHelper.GetSlidesData(slidesToCopy.OrderBy((ArrangedCue s) => arrangement.ArrangedCues.IndexOf(s)).ToArray<ArrangedCue>(), arrangement);
			if (slidesData.Any<SlidesCopyData>())
			{
				ClipboardManagerHelper.CopyFromCollection<SlidesCopyData>(slidesData);
			}
		}

		private void OnCutCommand()
		{
			// Cut is a copy followed by a delete of the same selection; the copy runs first
			// because the delete clears those slides from the selection.
			this.OnCopyCommand();
			this.OnDeleteCommand();
		}

		private void OnPasteCommand()
		{
			// The cast relies on PasteCommand's can-execute check that the active presentation is
			// a CustomPresentation.
			CustomPresentation presentation = (CustomPresentation)this.ActivePresentation;
			Arrangement arrangement = presentation.ActiveArrangement ?? presentation.DefaultArrangement;
			// Flattens all group cues into one list so the paste position can be expressed as a
			// single index across the presentation.
			SlideCue[] items = presentation.ArrangementGroups.SelectMany((CueGroup s) => s.Cues).ToArray<SlideCue>();
			ArrangedCue arrangedCue = this.SelectedSlides.OrderBy((ArrangedCue s) => arrangement.ArrangedCues.IndexOf(s)).LastOrDefault<ArrangedCue>();
			IEnumerable<SlidesCopyData> pasteableItems = ClipboardManagerHelper.GetPasteableItems<SlidesCopyData>();
			IEnumerable<SlideCue> cues = pasteableItems.SelectMany((SlidesCopyData a) => a.Slides);
			// Pastes at the index of the source of the last selected slide in arrangement order;
			// with no selection the anchor is null and its index is looked up in the same way.
			ClipboardManagerHelper.PasteIntoCollection<PresentationBase, SlidesCopyData>(presentation, items.IndexOf((arrangedCue != null) ? arrangedCue.Source : null));
			this.SelectedSlides.Clear();
			// Afterwards the selection becomes the arranged slides whose source appears among the
			// pasted slides, so the new slides end up selected.
			this.SelectedSlides.AddRange(arrangement.ArrangedCues.Where((ArrangedCue s) => cues.Contains(s.Source)), true);
		}

		private void OnDuplicateCommand()
		{
			// Copy and paste are wrapped in one undo commit so a duplicate is undone in one step;
			// it goes through the clipboard, which then holds the duplicated slides.
			this.ActivePresentation.UndoStack.BeginCommit(UndoActionTypes.Duplicate.ToAction(false));
			this.OnCopyCommand();
			this.OnPasteCommand();
			this.ActivePresentation.UndoStack.EndCommit(null, null, true);
		}

		private void OnDeleteCommand()
		{
			// Deletes the selected slides or, with no selection, the active slide; the projection
			// to source cues is lazy and is read by both removal calls below.
			IEnumerable<SlideCue> cuesToDelete = (this.SelectedSlides.Any<ArrangedCue>() ? this.SelectedSlides.ToArray<ArrangedCue>() : new ArrangedCue[] { this.ActiveSlide }).Select((ArrangedCue s) => s.Source);
			CustomPresentation customPresentation = this.ActivePresentation as CustomPresentation;
			if (customPresentation != null)
			{
				// Only custom presentations are edited; for other types the selection is still
				// trimmed.
				customPresentation.RemoveCues(cuesToDelete, true);
			}
			this.SelectedSlides.RemoveRange(cuesToDelete);
		}

		private void OnDroppedIntoCommand(DragDropCommandParameters<ArrangedCue, PresentationBase> e)
		{
			// A drop missing its source presentation, items or target is ignored.
			if (e.Source == null || e.Items == null || e.TargetItem == null)
			{
				return;
			}
			// The undo stack is switched to the drop's presentation before the change so the drop
			// is recorded there.
			this.UpdateActiveUndoStack(e.Source.UndoStack);
			// Dropped slides are cloned, so dropping in adds copies. The fourth flag is true only
			// for a drop outside the thumbnails that lands before a group head or after a group
			// tail; for example dropping outside, before the first slide of a group, sets it.
			e.Source.CuesDroppedInto(e.Items.Select((ArrangedCue a) => a.Source).OfType<SlideCue>()
				.CloneItems<SlideCue>(), e.TargetItem.Source, e.DroppedBefore, e.DroppedOutside && ((e.TargetItem.IsGroupHead && e.DroppedBefore) || (e.TargetItem.IsGroupTail && !e.DroppedBefore)), e.TargetItem.Group);
		}

		private void OnMoveToCommand(DragDropCommandParameters<ArrangedCue, PresentationBase> e)
		{
			ArrangedCue[] items = e.Items.ToArray<ArrangedCue>();
			IDocumentCue documentCue = this.ActivePlaylistItem as IDocumentCue;
			// The active arrangement is passed only when the moved slides belong to the
			// presentation now on screen; moves in other presentations leave the live arrangement
			// alone.
			Arrangement activeArrangement = ((documentCue != null && documentCue.DocumentAction.Presentation == e.Source) ? documentCue.DocumentAction.ActiveArrangement : null);
			e.Source.MoveCuesTo(from s in items
				select s.Source, e.TargetItem.Source, e.DroppedBefore, e.DroppedOutside && ((e.TargetItem.IsGroupHead && e.DroppedBefore) || (e.TargetItem.IsGroupTail && !e.DroppedBefore)), e.TargetItem.Group, e.Copy, activeArrangement);
			// If the live slide was among the moved ones, the manager's active slide is reset to
			// its new position so the live output keeps pointing at the same slide after the
			// reorder.
			if (activeArrangement != null && this._manager.ActiveSlide != null && e.Items.Contains(this._manager.ActiveSlide))
			{
				int newIndex = PresentationHelper.FindSlideNewIndex(activeArrangement, items, this._manager.ActiveSlide, e.TargetItem, e.DroppedBefore);
				this._manager.ResetActiveSlide(activeArrangement.ArrangedCues.ElementAt(newIndex));
			}
		}

		private void OnActivePlaylistItemChanged()
		{
			// A new playlist item starts with no selection, and the slide menu follows it.
			this.SelectedSlides.Clear();
			this.CustomSlideMenuVM.SelectedCue = this.ActivePlaylistItem;
			// These two derived properties have no link of their own, so they are raised here by
			// hand.
			base.OnPropertyChanged("ActivePresentation");
			base.OnPropertyChanged("ShowVerseNavigation");
			if (this.ActivePresentation == null)
			{
				return;
			}
			// Click tracking starts over for the newly active presentation, and its undo stack
			// becomes the current one.
			this.ActivePresentation.ResetCueClick();
			this.UpdateActiveUndoStack(this.ActivePresentation.UndoStack);
		}

		private void UpdateActiveUndoStack(UndoStack undoStack)
		{
			// With no subscriber the stack change is dropped.
			Action<UndoStack> stackChanged = this.StackChanged;
			if (stackChanged == null)
			{
				return;
			}
			stackChanged(undoStack);
		}

		private void OnActiveSlideChanged()
		{
			base.OnPropertyChanged("ActiveSlide");
			if (this.ActiveSlide == null)
			{
				return;
			}
			PresentationBase activePresentation = this.ActivePresentation;
			// The click is counted on the matching slide in the default arrangement, found by
			// source ID, so counts are shared across arrangements of the same presentation.
			ArrangedCue arrangedCue = ((activePresentation != null) ? activePresentation.DefaultArrangement.ArrangedCues.Where((ArrangedCue a) => a.Source.ID == this.ActiveSlide.Source.ID).FirstOrDefault<ArrangedCue>() : null);
			if (arrangedCue != null)
			{
				PresentationBase activePresentation2 = this.ActivePresentation;
				if (activePresentation2 != null)
				{
					activePresentation2.IncreaseCueClick(arrangedCue);
				}
			}
			// Reaching the active slide ends the scroll request started by a trigger.
			this.ScrollToSlide = false;
		}

		private void OnItemActivatedCommand(ProPresenterCue playlistItem)
		{
			this.ActivePlaylistItem = playlistItem;
		}

		private void OnAddTemplateSlideCommand(TemplateSlide template)
		{
			(this.ActivePresentation as CustomPresentation).AddCue(template, this.SelectedSlides, (this.ActiveDocumentAction != null) ? this.ActiveDocumentAction.ActiveArrangement : null);
		}

		private void OnSelectTemplateCommand(TemplateSlide template)
		{
			// The cast assumes every selected slide is a custom slide; Distinct applies the
			// template once to slides that appear several times in the arrangement.
			IEnumerable<CustomSlide> slides = this.SelectedSlides.Select((ArrangedCue s) => (CustomSlide)s.Source.SlideAction.Slide).Distinct<CustomSlide>().ToArray<CustomSlide>();
			(this.ActivePresentation as CustomPresentation).ApplyTemplateToSlides(template, slides);
		}

		private Thumbnail GetPlacementTarget(IDocumentCue documentCue, SlideCue slideCue)
		{
			// Falls back to the active document and then to the presentation's own arrangements
			// when the given cue has no document action.
			DocumentAction documentAction = ((documentCue != null) ? documentCue.DocumentAction : null) ?? this.ActiveDocumentAction;
			Arrangement arrangement = ((documentAction != null) ? documentAction.ActiveArrangement : null) ?? this.ActivePresentation.ActiveArrangement ?? this.ActivePresentation.DefaultArrangement;
			Func<ArrangedCue, Thumbnail> findThumbnailProvider = this.FindThumbnailProvider;
			ArrangedCue arrangedCue;
			if (arrangement == null)
			{
				arrangedCue = null;
			}
			else
			{
				ImmutableObservableCollection<ArrangedCue> arrangedCues = arrangement.ArrangedCues;
				if (arrangedCues == null)
				{
					arrangedCue = null;
				}
				else
				{
					// Finds the arranged entry for the slide cue; when there is none, null goes to
					// the thumbnail lookup.
					IEnumerable<ArrangedCue> matchingCues = arrangedCues.Where((ArrangedCue s) => s.Source == slideCue);
					if (matchingCues == null)
					{
						arrangedCue = null;
					}
					else
					{
						arrangedCue = matchingCues.FirstOrDefault<ArrangedCue>();
					}
				}
			}
			if (findThumbnailProvider == null)
			{
				return null;
			}
			// With no lookup function assigned by the view there is no placement target and null
			// is returned.
			return findThumbnailProvider(arrangedCue);
		}

		private void OnAddDroppedActionCommand(IDocumentCue document, ActionCommandParameters param)
		{
			SlideCue targetCue = (param.TargetThumbnail != null) ? ((param.TargetThumbnail.Source as ArrangedCue)?.Source) : null;
			// Actions come from the dropped action types when there are any, each built fresh by
			// ActionFactory, otherwise from the ready-made actions in the parameters.
			IEnumerable<ActionBase> actions = ((param.ActionTypes != null) ? param.ActionTypes.Select((ActionType a) => ActionFactory.ConstructAction(a, null)) : null) ?? param.Actions;
			List<ActionBase> actionList = (actions != null) ? actions.ToList<ActionBase>() : null;
			if (param.ActionTypes != null && param.ActionTypes.Any<ActionType>())
			{
				// Only newly built actions are adjusted; ready-made dropped actions keep their
				// stage layout data.
				this.UpdateActions(actionList, targetCue);
			}
			IActionRepository actionRepository;
			// The drop operation inserts the actions and reports through the out parameter which
			// slide or cue now holds them.
			ActionBase action = this._dropOperation.Execute(actionList, document, targetCue, param.DroppedBefore, param.DroppedOutside, out actionRepository);
			if (action != null && action.CanShowDialogOnDrop(param.ActionTypes))
			{
				DocumentAction documentAction = document.DocumentAction;
				ArrangedCue arrangedCue = (documentAction != null) ? documentAction.ActiveArrangement.ArrangedCues.FirstOrDefault((ArrangedCue a) => a.Source == actionRepository) : null;
				// The dialog opens later at Loaded priority so the view has built the thumbnail
				// for a newly created slide before its placement target is looked up.
				this._dispatcher.InvokeAsync(delegate
				{
					this.OnShowActionDialog(this.GetPlacementTarget(document, actionRepository as SlideCue), action, arrangedCue.Source, null);
				}, DispatcherPriority.Loaded);
			}
		}

		private void UpdateActions(List<ActionBase> actions, SlideCue slideCue)
		{
			List<ActionBase> list = new List<ActionBase>();
			foreach (ActionBase actionBase in actions)
			{
				StageAction stageAction = actionBase as StageAction;
				if (stageAction != null)
				{
					// For each stage action, each screen assignment that has a layout takes the
					// layout ID and name mapped to the same screen ID in the output
					// configuration's stage layout map.
					foreach (StageScreenAssignment stageScreenAssignment in stageAction.ScreenAssignments.Where((StageScreenAssignment a) => a.Layout != null).ToArray<StageScreenAssignment>())
					{
						KeyValuePair<ScreenArrangementBase, SlideCue> keyValuePair = this._manager.OutputConfiguration.StageScreenLayoutMap.FirstOrDefault((KeyValuePair<ScreenArrangementBase, SlideCue> kp) => kp.Key.ID == stageScreenAssignment.Screen.ID);
						stageScreenAssignment.Layout.ID = keyValuePair.Value.ID;
						stageScreenAssignment.Layout.Name = keyValuePair.Value.Name;
					}
				}
			}
			actions.RemoveRange(list);
		}

		private void OnAddDroppedMediaActionCommand(IDocumentCue document, MediaActionCommandParameters param)
		{
			SlideCue slideCue = ((param.TargetThumbnail != null) ? ((param.TargetThumbnail.Source as ArrangedCue)?.Source) : null);
			// The undo stack follows the target slide's presentation, or is cleared when the drop
			// has no target thumbnail.
			this.UpdateActiveUndoStack((slideCue != null) ? slideCue.ParentPresentation.UndoStack : null);
			this._dropOperation.Execute(param.MediaType, document, slideCue, param.DroppedBefore, param.DroppedOutside);
		}

		private void OnShowActionDialog(FrameworkElement target, ActionBase action, IActionRepository slide, IEnumerable<IActionRepository> slides)
		{
			// Adapts the slide menu's repository-typed event to the slide-typed overload; the
			// slides list is cast element by element.
			this.OnShowActionDialog(target, action, slide as SlideCue, slides.Cast<SlideCue>());
		}

		private void OnShowActionDialog(FrameworkElement target, ActionBase action, SlideCue slide, IEnumerable<SlideCue> slides)
		{
			// Prefers the scrim item for this action inside the target's visual tree and falls
			// back to the target itself.
			Func<FrameworkElement> getPlacementTarget = delegate
			{
				ScrimPanel scrimPanel = target.FindVisualChild<ScrimPanel>(null);
				return ((scrimPanel != null) ? scrimPanel.GetScrimItem((IScrimSource)action) : null) ?? target;
			};
			// When the edited action's IsValid changes, the dialog's placement target is looked up
			// again and sent through UpdateDialogPlacementTarget.
			PropertyChangedEventHandler currentEditedActionChanged = delegate(object sender, PropertyChangedEventArgs e)
			{
				if (e.PropertyName == "IsValid")
				{
					Action<FrameworkElement> updateDialogPlacementTarget = this.UpdateDialogPlacementTarget;
					if (updateDialogPlacementTarget == null)
					{
						return;
					}
					updateDialogPlacementTarget(getPlacementTarget());
				}
			};
			// Only one action is watched at a time: the previous handler is removed before the new
			// action and handler are stored.
			if (this._currentEditedAction != null)
			{
				this._currentEditedAction.PropertyChanged -= this._currentEditedActionChanged;
			}
			this._currentEditedAction = action;
			this._currentEditedActionChanged = currentEditedActionChanged;
			if (this._currentEditedAction != null)
			{
				this._currentEditedAction.PropertyChanged += currentEditedActionChanged;
			}
			Action<FrameworkElement, ActionBase, IActionRepository, IEnumerable<IActionRepository>> showActionDialog = this.ShowActionDialog;
			if (showActionDialog == null)
			{
				return;
			}
			showActionDialog(getPlacementTarget(), action, slide, slides);
		}

		private void OnAddMediaActionCommand(IDocumentCue documentCue, AddMediaCueParameters p)
		{
			this._dropOperation.Execute(p.MediaCues, documentCue, p.TargetItem, p.DroppedBefore, p.DroppedOutside);
		}

		private void OnAddMediaPlaylistActionCommand(IDocumentCue documentCue, AddMediaPlaylistParameters p)
		{
			this._dropOperation.Execute<MediaCue>(p.Playlists, documentCue, p.TargetItem, p.DroppedBefore, p.DroppedOutside);
		}

		private void OnDropMediaFilesCommand(IDocumentCue documentCue, DropMediaFilesCommandParameters p)
		{
			// A remote file takes precedence; local files are used only when no remote file is
			// given, and with neither nothing happens.
			if (p.RemoteFile != null)
			{
				this._dropOperation.Execute(p.RemoteFile, documentCue, p.TargetItem, p.DroppedBefore, p.DroppedOutside);
				return;
			}
			if (p.Files != null)
			{
				this._dropOperation.Execute(p.Files, documentCue, p.TargetItem, p.DroppedBefore, p.DroppedOutside);
			}
		}

		private void OnStartTimerCommand(TimerData timer)
		{
			// Timer commands go through the UI trigger service with the given action type; each
			// passes false as the last argument.
			this._service.TriggerTimerAction(timer, TimerActionType.Start, false);
		}

		private void OnStopTimerCommand(TimerData timer)
		{
			this._service.TriggerTimerAction(timer, TimerActionType.Stop, false);
		}

		private void OnResetTimerCommand(TimerData timer)
		{
			this._service.TriggerTimerAction(timer, TimerActionType.Reset, false);
		}

		private void OnResetAndStartTimerCommand(TimerData timer)
		{
			this._service.TriggerTimerAction(timer, TimerActionType.ResetAndStart, false);
		}

		private void SetGlobalForegroundTransition()
		{
			// Pushes the selection to the manager as its foreground transition; called from the
			// SelectedTransition setter on each change.
			this._manager.ForegroundTransition = this.SelectedTransition;
		}

		private void OnNavigateVerseCommand(bool isForward)
		{
			(this.ActivePresentation as BiblePresentation).NavigateVerse(this._bibleProvider.LoadedBibles, isForward);
		}

		private bool CanNavigateVerse()
		{
			BiblePresentation biblePresentation = this.ActivePresentation as BiblePresentation;
			// Both ends of the reference must be valid to navigate.
			return biblePresentation != null && biblePresentation.StartReference.IsValid && biblePresentation.EndReference.IsValid;
		}

		private void OnApplyTemplateToSelectedSlides(TemplateSlide templateSlide)
		{
			// Unlike OnSelectTemplateCommand, non-custom slides are filtered out rather than cast.
			IEnumerable<CustomSlide> slides = this.SelectedSlides.Select((ArrangedCue s) => s.Source.SlideAction.Slide).OfType<CustomSlide>().Distinct<CustomSlide>();
			(this.ActivePresentation as CustomPresentation).ApplyTemplateToSlides(templateSlide, slides);
		}

		private void OnLinkNewPresentationCommand(LinkCommandParameters parameters)
		{
			if (this._libraryVM == null)
			{
				return;
			}
			PlaceholderCue placeholderCue = parameters.TargetCue as PlaceholderCue;
			if (placeholderCue == null)
			{
				return;
			}
			// The handler is subscribed before the new-presentation command runs, so creation
			// within that command is caught; it removes itself on its first call.
			this._libraryVM.NewPresentationCreated += OnNewPresentationCreated;
			ICommand bindCommand = InputActions.Instance.FileMenu.NewPresentation.BindCommand;
			if (bindCommand != null)
			{
				bindCommand.Invoke();
			}
			// The new-presentation dialog is fixed to the active playlist and its playlist picker
			// is turned off.
			this._libraryVM.NewPresentationVM.SelectedPlaylist = this._libraryVM.ActivePlaylist;
			this._libraryVM.NewPresentationVM.CanSelectPlaylist = false;

			void OnNewPresentationCreated(NewPresentationEventArgs args)
			{
				this._libraryVM.NewPresentationCreated -= OnNewPresentationCreated;
				if (((args != null) ? args.Document : null) == null)
				{
					return;
				}
				// The new document is not made active; the placeholder is linked to it instead and
				// a context-menu link event is published.
				args.ShouldActivate = false;
				placeholderCue.PlaceholderAction.LinkDocument(args.Document.DocumentAction.Presentation);
				PlaceholderLinkEvent.Publish(PlaceholderLinkType.Document, PlaceholderLinkSource.EditorContextMenu);
			}
		}

		private void OnLinkImportCommand(LinkCommandParameters parameters)
		{
			// Lets the user pick one importable file, then runs the shared import-and-link path
			// with a context-menu source.
			OpenFileDialog openFileDialog = new OpenFileDialog
			{
				Filter = FileFilters.ImportableFileFilter
			};
			if (openFileDialog.ShowDialog().GetValueOrDefault())
			{
				FileInfo[] array = new FileInfo[] { new FileInfo(openFileDialog.FileName) };
				this.OnLinkFiles(new LinkCommandParameters(parameters.TargetCue, array), PlaceholderLinkSource.ContextMenu);
			}
		}

		private void OnLinkDropFilesCommand(LinkCommandParameters parameters)
		{
			this.OnLinkFiles(parameters, PlaceholderLinkSource.DragDrop);
		}

		private void OnLinkFiles(LinkCommandParameters parameters, PlaceholderLinkSource linkSource)
		{
			PlaceholderCue placeholderCue = parameters.TargetCue as PlaceholderCue;
			List<FileImportRequest> requests = new List<FileImportRequest>();
			if (parameters.RemoteFile != null)
			{
				// A remote file is downloaded first; the import starts in the download callback,
				// and only when the downloaded path is valid as a relative path.
				parameters.RemoteFile.DownloadFile(delegate(FileInfo fileInfo)
				{
					RelativePath relativePath = new RelativePath(fileInfo.FullName, false);
					if (relativePath.IsValid)
					{
						requests.Add(new FileImportRequest((string)relativePath));
						StartImport();
					}
				});
				return;
			}
			// Local files whose paths are not valid relative paths are skipped; the import starts
			// even if none remain.
			foreach (RelativePath relativePath in parameters.Files.Select((FileInfo f) => new RelativePath(f.FullName, false)))
			{
				if (relativePath.IsValid)
				{
					requests.Add(new FileImportRequest((string)relativePath));
				}
			}
			StartImport();

			void StartImport()
			{
				// Each import gets its own process, and its completion handler detaches itself
				// after running once.
				ImportProcess importProcess = new ImportProcess(requests, this._manager.ProCore, null, null);
				importProcess.ImportComplete += OnImportComplete;
				importProcess.StartImport();
			}

			void OnImportComplete(ImportProcess p)
			{
				p.ImportComplete -= OnImportComplete;
				// Only media and presentation files among completed requests are linkable; for
				// example importing a bundle that yields one presentation links it straight away.
				FileImportRequest[] array = p.CompletedRequests.OfType<FileImportRequest>().Where((FileImportRequest f) => f.FileExtension.IsMediaFile() || f.FileExtension.IsProPresentationFile()).ToArray<FileImportRequest>();
				if (array.Length == 1)
				{
					FileImportRequest fileImportRequest = array[0];
					// When the import went into a library, the link path is built from the library
					// location; otherwise it is the import result's target file name.
					if (p.SelectedLibrary != null)
					{
						this.LinkImportedFile(placeholderCue, PresentationVM.GetLibraryFilePath(p.SelectedLibrary, fileImportRequest), p, linkSource);
						return;
					}
					FileImportResult fileImportResult = p.GetResultOfRequest(fileImportRequest) as FileImportResult;
					if (fileImportResult != null)
					{
						this.LinkImportedFile(placeholderCue, fileImportResult.GetTargetFilename(fileImportRequest), p, linkSource);
						return;
					}
					Log.Error("Unable to import dropped file: " + fileImportRequest.FinalName, Array.Empty<object>());
					return;
				}
				// Several linkable files make the user choose one in a dialog that starts on the
				// first file; Cancel or no choice links nothing, and zero files also link nothing.
				if (array.Length > 1)
				{
					SelectLinkFileControl selectLinkFileControl = new SelectLinkFileControl
					{
						Files = array
					};
					selectLinkFileControl.File = array.FirstOrDefault<FileImportRequest>();
					DefaultButtons? dialogResult = MessageDialogService.ShowDialog<DefaultButtons>(LocalizedStrings.Get("PLACEHOLDER_PROBUNDLE_IMPORT_LINK_ALERT_message", new object[] { p.SelectedLibrary?.Name }), selectLinkFileControl, DefaultButtons.Cancel | DefaultButtons.OK, DefaultButtons.OK, null, null);
					if (dialogResult != null && dialogResult.Value == DefaultButtons.OK)
					{
						string linkFilename = (p.SelectedLibrary != null) ? PresentationVM.GetLibraryFilePath(p.SelectedLibrary, selectLinkFileControl.File) : (p.GetResultOfRequest(selectLinkFileControl.File) as FileImportResult)?.GetTargetFilename(selectLinkFileControl.File);
						if (linkFilename != null)
						{
							this.LinkImportedFile(placeholderCue, linkFilename, p, linkSource);
						}
					}
				}
			}
		}

		public void LinkImportedFile(PlaceholderCue placeholderCue, string filename, ImportProcess process, PlaceholderLinkSource linkSource)
		{
			// A null placeholder makes this a no-op, which covers callers that pass a cast target
			// that is not a placeholder.
			if (placeholderCue == null)
			{
				return;
			}
			if (filename.IsMediaFile())
			{
				// Media files are linked as a new media item whose source is then set to the file
				// path.
				MediaBase mediaBase = MediaHelper.CreateMedia(filename);
				placeholderCue.PlaceholderAction.LinkMedia(mediaBase);
				mediaBase.UpdateSource((RelativePath)filename, true);
				PlaceholderLinkEvent.Publish(PlaceholderLinkType.Media, linkSource);
				return;
			}
			if (filename.IsProPresentationFile())
			{
				Library selectedLibrary = process.SelectedLibrary;
				// A presentation file is matched by its name without extension against documents
				// already in the chosen library.
				DocumentCue documentCue = ((selectedLibrary != null) ? selectedLibrary.FirstOrDefault((DocumentCue p) => p.Name == Path.GetFileNameWithoutExtension(filename)) : null);
				if (documentCue != null)
				{
					placeholderCue.PlaceholderAction.LinkDocument(documentCue.DocumentAction.Presentation);
				}
				else
				{
					// If the library does not hold the document yet, the link waits keyed by file
					// name; a later entry for the same name replaces the earlier one.
					this._pendingLinkDocuments[filename] = new ValueTuple<PlaceholderCue, Library>(placeholderCue, process.SelectedLibrary);
				}
				PlaceholderLinkEvent.Publish(PlaceholderLinkType.Document, linkSource);
			}
		}

		private void OnLinkSongSelectItemCommand(LinkCommandParameters parameters)
		{
			// The imported file is linked as a drag-and-drop link to the target placeholder when
			// the import helper calls back.
			SongSelectHelper.Import(this._manager.SongSelectConsumer, parameters.SongSelectResult as SongSelectSearchResult, delegate(string filename, ImportProcess process)
			{
				this.LinkImportedFile(parameters.TargetCue as PlaceholderCue, filename, process, PlaceholderLinkSource.DragDrop);
			});
		}

		private void OnOpenSearchCommand(ProPresenterCue cue)
		{
			Action<string> setSearchText = this._setSearchText;
			if (setSearchText != null)
			{
				// The cue name is placed in the search text before the Find command opens with the
				// cue as context.
				setSearchText(cue.Name);
			}
			ICommand bindCommand = InputActions.Instance.CommonInputActions.Find.BindCommand;
			if (bindCommand == null)
			{
				return;
			}
			bindCommand.Invoke(new SearchContext(cue));
		}

		private void LibraryCollection_LibraryChanged(Library library, NotifyCollectionChangedEventArgs e)
		{
			// Iterates over a copy because resolved entries are removed from the dictionary inside
			// the loop; only entries waiting on the changed library are checked.
			foreach (KeyValuePair<string, ValueTuple<PlaceholderCue, Library>> pendingLinkDocument in this._pendingLinkDocuments.ToArray<KeyValuePair<string, ValueTuple<PlaceholderCue, Library>>>())
			{
				string filePath = pendingLinkDocument.Key;
				PlaceholderCue placeholderCue = pendingLinkDocument.Value.Item1;
				Library pendingLibrary = pendingLinkDocument.Value.Item2;
				if (placeholderCue != null && pendingLibrary == library)
				{
					DocumentCue documentCue = pendingLibrary.FirstOrDefault((DocumentCue p) => p.Name == Path.GetFileNameWithoutExtension(filePath));
					if (documentCue != null)
					{
						placeholderCue.PlaceholderAction.LinkDocument(documentCue.DocumentAction.Presentation);
						this._pendingLinkDocuments.Remove(filePath);
					}
				}
			}
			// Libraries leaving the collection lose the cue-update subscription and new ones gain
			// it, keeping one subscription per library.
			IList oldItems = e.OldItems;
			if (oldItems != null)
			{
				IEnumerableExtensions.ForEach<Library>(oldItems.OfType<Library>(), delegate(Library l)
				{
					l.CueUpdated -= this.OnLibraryCueUpdated;
				});
			}
			IList newItems = e.NewItems;
			if (newItems == null)
			{
				return;
			}
			IEnumerableExtensions.ForEach<Library>(newItems.OfType<Library>(), delegate(Library l)
			{
				l.CueUpdated += this.OnLibraryCueUpdated;
			});
		}

		private void OnLibraryCueUpdated(Cue a)
		{
			// Any cue update in any library re-runs the hidden-cue filter on the visible items.
			this._filteredItems.Refresh();
		}

		private bool CanDropLinkFiles(LinkCommandParameters parameters)
		{
			if (!(parameters.TargetCue is PlaceholderCue))
			{
				return false;
			}
			// A remote file must be a media, presentation or bundle file.
			if (parameters.RemoteFile != null && !parameters.RemoteFile.Filename.IsMediaFile() && !parameters.RemoteFile.Filename.IsProPresentationFile() && !parameters.RemoteFile.Filename.IsProBundleFile())
			{
				return false;
			}
			IEnumerable<FileInfo> files = parameters.Files;
			// Null Files is accepted, which covers remote-only drops; an empty list is rejected,
			// and every local file must be of a linkable type.
			return files == null || (files.Any<FileInfo>() && files.All((FileInfo f) => f.FullName.IsMediaFile() || f.FullName.IsProPresentationFile() || f.FullName.IsProBundleFile()));
		}

		private void OnRetryMultiTracksAuthorization(MultiTracksPresentation presentation)
		{
			this._multiTracksSearchService.RetryAuthorization(presentation);
		}

		internal static string GetLibraryFilePath(Library library, FileImportRequest request)
		{
			// Builds the path the import gave the file inside the library: the library location
			// joined with the final name plus the extension, so FinalName "Song" with
			// FileExtension ".ext" gives Location\Song.ext if the extension holds its dot.
			return Path.Combine((string)library.Location, request.FinalName + request.FileExtension);
		}

		private readonly CoreManager _manager;

		private readonly ITriggering _service;

		private readonly BibleProvider _bibleProvider;

		private readonly LibraryVM _libraryVM;

		private readonly Action<string> _setSearchText;

		private ArrangedCue _selectedSlide;

		private IPanelViewSettings _presentationViewSettings;

		private bool _hideBackgroundImage;

		private TransitionParameters _selectedTransition;

		private bool _forceFlipView;

		private Action _togglePresentationView;

		/// <summary>
		/// Backs Items; it starts with no source collection, which the Items getter sets.
		/// </summary>
		private PresentationVM.FilteredItemCollection _filteredItems = new PresentationVM.FilteredItemCollection();

		private int _presentationRowCapacity = App.Settings.PresentationRowCapacity;

		private int _reflowRowCapacity = App.Settings.ReflowRowCapacity;

		private double _reflowTextZoomLevel = App.Settings.ReflowTextZoomLevel;

		/// <summary>
		/// Starts true so the panel scrolls to the active cue until a selection change toggles it.
		/// </summary>
		private bool _scrollToCue = true;

		private bool _scrollToSlide;

		/// <summary>
		/// Captured in the constructor, so the object must be built on the UI thread for the
		/// deferred action dialog to run there.
		/// </summary>
		private Dispatcher _dispatcher;

		private ActionBase _currentEditedAction;

		private PropertyChangedEventHandler _currentEditedActionChanged;

		private ActionDropOperation _dropOperation;

		/// <summary>
		/// Maps an imported presentation's file name to the placeholder and library waiting for
		/// that document to appear.
		/// </summary>
		private readonly Dictionary<string, ValueTuple<PlaceholderCue, Library>> _pendingLinkDocuments = new Dictionary<string, ValueTuple<PlaceholderCue, Library>>();

		private MultiTracksSearchService _multiTracksSearchService;

		private class FilteredItemCollection : FilteredObservableCollection<ProPresenterCue>
		{
			/// <summary>
			/// Filters out cues whose IsHidden is true; the source collection is set later through
			/// UpdateSourceCollection.
			/// </summary>
			public FilteredItemCollection()
				: base(null, (ProPresenterCue c) => !c.IsHidden)
			{
			}

			public void UpdateSourceCollection(INotifyEnumerableChanged<ProPresenterCue> collection)
			{
				base.Collection = collection;
			}

			protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
			{
				// Add and Remove attach or detach a property watcher on each cue so hiding or
				// showing a cue refreshes the filter; other collection actions leave the watchers
				// unchanged.
				switch (e.Action)
				{
				case NotifyCollectionChangedAction.Add:
				{
					IList newItems = e.NewItems;
					if (newItems == null)
					{
						return;
					}
					IEnumerableExtensions.ForEach<ProPresenterCue>(newItems.Cast<ProPresenterCue>(), delegate(ProPresenterCue c)
					{
						c.PropertyChanged += this.OnCuePropertyChanged;
					});
					return;
				}
				case NotifyCollectionChangedAction.Remove:
				{
					IList oldItems = e.OldItems;
					if (oldItems == null)
					{
						return;
					}
					IEnumerableExtensions.ForEach<ProPresenterCue>(oldItems.Cast<ProPresenterCue>(), delegate(ProPresenterCue c)
					{
						c.PropertyChanged -= this.OnCuePropertyChanged;
					});
					return;
				}
				default:
					return;
				}
			}

			private void OnCuePropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				// Only IsHidden affects the filter, so other property changes cause no refresh.
				if (e.PropertyName == "IsHidden")
				{
					base.Refresh();
				}
			}
		}
	}
}
