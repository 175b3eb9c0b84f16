/*
 * Backs an inspector panel that edits the canvas elements currently selected on a custom slide.
 * Getters mostly read the first selected element, or the first BezierPath among them, and fall
 * back to a fixed default when nothing matches. Setters write the same value to every matching
 * element, and many of them wrap the writes in a single commit on the selected slide's undo stack.
 * The constructor subscribes to the shared selection collection. On each change it re-raises every
 * inspector property, moves change subscriptions from removed elements to added ones, and
 * re-queries the align and distribute commands. Set SelectedSlide before editing so undo recording
 * and the fill, shadow and link helpers see the slide, and call SetMediaProvider before media
 * fills can be requested.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Common.Mathematics;
using Pro.Common.Utility;
using Pro.Editor;
using Pro.Editor.Canvas.Transforming;
using Pro.ssAPI.Devices;
using Pro.UI.Components;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Media;
using ProPresenter.DO.Slide;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Custom.Elements.Fills;
using ProPresenter.DO.Slide.Custom.Elements.Strokes;
using ProPresenter.DO.Slide.Links;
using ProPresenter.UI.SlideEditor.Inspectors;
using ProPresenter.UI.ViewModels;
using ICommand = System.Windows.Input.ICommand;

namespace ProPresenter.ViewModels
{
	public class ShapeInspectorVM : LinkedNotifyPropertyChangedBase, IShapeInspectorVM
	{
		private EditMode _editMode;
		private CustomSlide _selectedSlide;
		/// <summary>
		/// The caller's collection is stored as is. The fill and shadow wrappers and both link view
		/// models are given this same instance, so all of them see selection changes together.
		/// </summary>
		private readonly ObservableCollection<ICanvasElement> _selectedCanvasElements;
		private IMediaProvider _mediaProvider;
		/// <summary>
		/// Holds the NewItems of the most recent selection change. A Reset event carries no
		/// OldItems, so this is what gets torn down in that case.
		/// </summary>
		private IEnumerable<ICanvasElement> _previousSelectedElements;

		private readonly FillPropertyWrapper _fill;
		private readonly ShadowPropertyWrapper _shadow;

		private readonly ssAPIOutput _outputController;

		/// <summary>
		/// Lazy filter, re-evaluated on every access. Selected elements that are not paths are
		/// invisible to every member that uses it.
		/// </summary>
		private IEnumerable<BezierPath> SelectedElements => _selectedCanvasElements.OfType<BezierPath>();

		public bool CanElementArrange => SelectedElements.Any();

		/// <summary>
		/// The first ClosedBezierPath among the selected paths, not necessarily the first selected
		/// element. It is null when no closed path is selected.
		/// </summary>
		private ClosedBezierPath FirstElement => SelectedElements.FirstOrDefaultOf<ClosedBezierPath>();

		/// <summary>
		/// Null when no slide is set. Every BeginCommit and EndCommit call uses the
		/// null-conditional, so edits still apply but nothing is recorded.
		/// </summary>
		private UndoStack UndoStack => SelectedSlide?.UndoStack;

		public IFillLinkVM FillLinkVM { get; }
		public IVisibilityLinkVM VisibilityLinkVM { get; }

		public CustomSlide SelectedSlide
		{
			get { return _selectedSlide; }
			// When the slide changes, the fill and shadow wrappers get its undo stack and the link
			// view models get the slide. A null slide clears all four.
			set
			{ SetValue(nameof(SelectedSlide), ref _selectedSlide, value, (o, n) =>
				{
					_fill.UndoStack = n?.UndoStack;
					_shadow.UndoStack = n?.UndoStack;
					FillLinkVM.SelectedSlide = n;
					VisibilityLinkVM.SelectedSlide = n;
				}); }
		}

		public string ElementName
		{
			get
			{
				return SelectedElements.FirstOrDefault()?.Name ?? String.Empty;
			}

			set
			{
				SelectedElements.ForEach(e => e.Name = value);
				OnPropertyChanged(nameof(ElementName));
			}
		}

		/// <summary>
		/// Only when every selected element is a BezierPath does the full set of path options
		/// (stroke, shadow, feathering, visibility) show.
		/// </summary>
		public bool ShowFullInspector => _selectedCanvasElements.AllOf<BezierPath>();

		public bool ShowStroke => ShowFullInspector;

		public bool ShowShadow => ShowFullInspector && EditMode != EditMode.Selecting;

		public bool ShowFeatheringOption => ShowFullInspector && EditMode != EditMode.Feathering;

		public bool ShowVisibility => ShowFullInspector && EditMode != EditMode.Selecting;
		
		public bool IsRotationSupported => _selectedCanvasElements?.Any(e => e.SupportsRotation) == true;

		/// <summary>
		/// Reads and writes every selected canvas element, not just paths, so the rotation of
		/// non-path elements is also overwritten.
		/// </summary>
		public Angle<double> Rotation
		{
			get
			{
				var first = _selectedCanvasElements?.FirstOrDefault();
				// first property value will be applied to all elements in the setter
				return first?.Rotation ?? Angle<double>.Zero;
			}
			set
			{
				_selectedCanvasElements?.ForEach(e => e.Rotation = value);
				OnPropertyChanged(nameof(Rotation));
			}
		}
		
		public double Opacity
		{
			get
			{
				// first property value will be applied to all elements in the setter
				return SelectedElements.FirstOrDefault()?.Opacity ?? 1;
			}
			set
			{
				SelectedElements.ForEach(e => e.Opacity = value);
				OnPropertyChanged(nameof(Opacity));
			}
		}

		/// <summary>
		/// One undo commit covers the change to every selected path, so undo reverts the whole
		/// selection in a single step.
		/// </summary>
		public bool FeatherEnabled
		{
			get { return SelectedElements.FirstOrDefault()?.Feather.IsEnabled == true; }
			set
			{
				UndoStack?.BeginCommit(UndoActionTypes.ChangeElementFeatherVisibility.ToAction());
				SelectedElements.ForEach(e => e.Feather.IsEnabled = value);
				OnPropertyChanged(nameof(FeatherEnabled));
				UndoStack?.EndCommit();
			}
		}
		
		public double FeatherRadius
		{
			// With no path selected the inspector shows a radius of 0.05.
			get { return SelectedElements.FirstOrDefault()?.Feather.Radius ?? 0.05; }
			set
			{
				UndoStack?.BeginCommit(UndoActionTypes.ChangeElementFeatherRadius.ToAction());
				SelectedElements.ForEach(e => e.Feather.Radius = value);
				OnPropertyChanged(nameof(FeatherRadius));
				UndoStack?.EndCommit();
			}
		}

		/// <summary>
		/// Only X changes and each element keeps its own Y. Elements at (10,20) and (50,80) set to
		/// Left 5 become (5,20) and (5,80). Position edits open no undo commit here.
		/// </summary>
		public double Left
		{
			get { return _selectedCanvasElements.FirstOrDefault()?.Position.X ?? 0; }
			set
			{
				_selectedCanvasElements.ForEach(e => e.Position = new Vector2<double>(value, e.Position.Y));
				OnPropertyChanged(nameof(Left));
			}
		}

		public double Top
		{
			get { return _selectedCanvasElements.FirstOrDefault()?.Position.Y ?? 0; }
			set
			{
				_selectedCanvasElements.ForEach(e => e.Position = new Vector2<double>(e.Position.X, value));
				OnPropertyChanged(nameof(Top));
			}
		}

		/// <summary>
		/// Both Width and Height are raised because ResizeElement also changes the other dimension
		/// when an element's aspect ratio is locked.
		/// </summary>
		public double Width
		{
			get { return _selectedCanvasElements.FirstOrDefault()?.Size.X ?? 0; }
			set
			{
				_selectedCanvasElements.ForEach(e => ResizeElement(e, value, true));
				OnPropertyChanged(nameof(Width));
				OnPropertyChanged(nameof(Height));
			}
		}

		public bool IsWidthSupported => !_selectedCanvasElements.Any(e => e.SupportedCanvasHandles.AdjustsHeight());

		public double Height
		{
			get { return _selectedCanvasElements.FirstOrDefault()?.Size.Y ?? 0; }
			set
			{
				_selectedCanvasElements.ForEach(e => ResizeElement(e, value, false));
				OnPropertyChanged(nameof(Width));
				OnPropertyChanged(nameof(Height));
			}
		}

		public bool IsHeightSupported => !_selectedCanvasElements.Any(e => e.SupportedCanvasHandles.AdjustsWidth());
		public bool IsLockEnabled => SelectedElements.Any();

		/// <summary>
		/// The getter reports locked if any selected element is locked, so a mixed selection shows
		/// as locked. The setter then applies one value to all of them.
		/// </summary>
		public bool IsLocked
		{
			get { return _selectedCanvasElements.Any(e => e.IsLocked); }
			set
			{
				UndoStack?.BeginCommit(UndoActionTypes.ChangeElementLockVisibility.ToAction());
				_selectedCanvasElements.ForEach(e => e.IsLocked = value);
				OnPropertyChanged(nameof(IsLocked));
				UndoStack?.EndCommit();
			}
		}

		public bool IsHidden
		{
			get { return _selectedCanvasElements.Any(e => e.IsHidden); }
			set
			{
				UndoStack?.BeginCommit(UndoActionTypes.ChangeElementHideVisibility.ToAction());
				_selectedCanvasElements.ForEach(e => e.IsHidden = value);
				OnPropertyChanged(nameof(IsHidden));
				UndoStack?.EndCommit();
			}
		}

		public bool IsAspectRatioLocked
		{
			get { return _selectedCanvasElements.Any(e => e.IsAspectRatioLocked); }
			set
			{
				UndoStack?.BeginCommit(UndoActionTypes.ChangeElementAspectRatioLockVisibility.ToAction());
				_selectedCanvasElements.ForEach(e => e.IsAspectRatioLocked = value);
				OnPropertyChanged(nameof(IsAspectRatioLocked));
				UndoStack?.EndCommit();
			}
		}

		public bool IsAspectRatioLockForced => _selectedCanvasElements.Any(e => e.IsAspectRatioLockForced);

		/// <summary>
		/// The setter ignores the incoming value and XOR-toggles the horizontal flag on each path.
		/// Paths with differing flip states each invert, so they still differ afterwards.
		/// </summary>
		public bool FlipHorizontally
		{
			get { return (SelectedElements.FirstOrDefault()?.FlipMode ?? ElementFlipMode.None).HasFlag(ElementFlipMode.Horizontal); }
			set
			{
				UndoStack?.BeginCommit(UndoActionTypes.FlipElements.ToAction());
				SelectedElements.ForEach(e => e.FlipMode ^= ElementFlipMode.Horizontal);
				OnPropertyChanged(nameof(FlipHorizontally));
				UndoStack?.EndCommit();
			}
		}

		public bool FlipVertically
		{
			get { return (SelectedElements.FirstOrDefault()?.FlipMode ?? ElementFlipMode.None).HasFlag(ElementFlipMode.Vertical); }
			set
			{
				UndoStack?.BeginCommit(UndoActionTypes.FlipElements.ToAction());
				SelectedElements.ForEach(e => e.FlipMode ^= ElementFlipMode.Vertical);
				OnPropertyChanged(nameof(FlipVertically));
				UndoStack?.EndCommit();
			}
		}

		public bool IsStrokeSupported => SelectedElements.Any(e => e.SupportsStroke);
		
		/// <summary>
		/// Visible when the first closed path has either its fill link or its own fill enabled. The
		/// setter writes both flags on every closed path inside one commit.
		/// </summary>
		public bool IsFillVisible
		{
			get
			{
				return FirstElement != null && IsFillSupported && (FirstElement.FillLink.IsEnabled || FirstElement.Fill.IsEnabled);
			}
			set
			{
				UndoStack?.BeginCommit(UndoActionTypes.ChangeElementFillVisibility.ToAction());
				SelectedElements.OfType<ClosedBezierPath>().ForEach(e => e.Fill.IsEnabled = value);
				SelectedElements.OfType<ClosedBezierPath>().ForEach(e => e.FillLink.IsEnabled = value);
				OnPropertyChanged(nameof(IsFillVisible));
				UndoStack?.EndCommit();
			}
		}

		public bool IsStrokeVisible
		{
			get { return SelectedElements.FirstOrDefault()?.Stroke.IsEnabled == true; }
			set
			{
				UndoStack?.BeginCommit(UndoActionTypes.ChangeElementStrokeVisibility.ToAction());
				SelectedElements.ForEach(e => e.Stroke.IsEnabled = value);
				OnPropertyChanged(nameof(IsStrokeVisible));
				UndoStack?.EndCommit();
			}
		}

		public bool IsShadowSupported => SelectedElements.Any(e => e.SupportsShadow);
		
		public bool IsShadowVisible
		{
			get { return SelectedElements.FirstOrDefault()?.Shadow.IsEnabled == true; }
			set
			{
				UndoStack?.BeginCommit(UndoActionTypes.ChangeElementShadowVisibility.ToAction());
				SelectedElements.ForEach(e => e.Shadow.IsEnabled = value);
				OnPropertyChanged(nameof(IsShadowVisible));
				UndoStack?.EndCommit();
			}
		}

		/// <summary>
		/// Fill controls are hidden as soon as any open path is in the selection.
		/// </summary>
		public bool IsFillOptionVisible
		{
			get { return !SelectedElements.Any(e => e is OpenBezierPath); }
		}

		/// <summary>
		/// The new mode is forwarded to FillLinkVM. It also gates ShowShadow, ShowVisibility and
		/// ShowFeatheringOption.
		/// </summary>
		public EditMode EditMode
		{
			get { return _editMode; }
			set { SetValue(nameof(EditMode), ref _editMode, value, (o, n) => FillLinkVM.EditMode = n); }
		}
		
		/// <summary>
		/// Setting a type first detaches each closed path's fill link, then replaces its fill with
		/// a fresh one. Switching a media fill to LiveVideo clones the old media and transposes it
		/// onto the new live video, so its settings carry over. This setter opens no undo commit of
		/// its own. Fill is raised as well because the wrapper now exposes a different fill object.
		/// </summary>
		public FillType FillType
		{
			get { return FirstElement?.Fill.Type ?? FillType.Solid; }
			set
			{
				SelectedElements.OfType<ClosedBezierPath>()
					.ForEach(e =>
					{
						e.FillLink.LinkedObject = null;
						if (e.Fill != null && value == FillType.LiveVideo)
						{
							if (e.Fill is MediaFill existingMedia)
							{
								var fill = FillGenerator.GenerateFill(value) as LiveVideoFill;
								fill.LiveVideo.TransposeProperties(existingMedia.Media.Clone());
								e.Fill = fill;
								return;
							}
						}

						e.Fill = FillGenerator.GenerateFill(value);
					});
				OnPropertyChanged(nameof(Fill));
				OnPropertyChanged(nameof(FillType));
			}
		}
		
		public StrokeStyle StrokeStyle
		{
			get { return SelectedElements.FirstOrDefault()?.Stroke?.Style ?? StrokeStyle.Solid; }
			set
			{
				UndoStack?.BeginCommit(UndoActionTypes.SetElementStrokeStyle.ToAction());
				SelectedElements.OfType<BezierPath>().ForEach(e => e.Stroke.Style = value);
				OnPropertyChanged(nameof(StrokeStyle));
				UndoStack?.EndCommit();
			}
		}
		
		public Color StrokeColor
		{
			get { return SelectedElements.FirstOrDefault()?.Stroke.StrokeColor ?? Colors.Transparent; }
			set
			{
				UndoStack?.BeginCommit(UndoActionTypes.SetElementStrokeColor.ToAction());
				SelectedElements.OfType<BezierPath>().ForEach(e => e.Stroke.StrokeColor = value);
				OnPropertyChanged(nameof(StrokeColor));
				UndoStack?.EndCommit();
			}
		}

		public double StrokeThickness
		{
			get { return SelectedElements.FirstOrDefault()?.Stroke.StrokeThickness ?? 0; }
			set
			{
				UndoStack?.BeginCommit(UndoActionTypes.SetElementStrokeThickness.ToAction());
				SelectedElements.OfType<BezierPath>().ForEach(e => e.Stroke.StrokeThickness = value);
				OnPropertyChanged(nameof(StrokeThickness));
				UndoStack?.EndCommit();
			}
		}

		/// <summary>
		/// The setter replaces each path's shadow with a newly generated one, so earlier shadow
		/// settings are not kept. With no path selected the type shows as Drop.
		/// </summary>
		public ShadowType ShadowType
		{
			get { return SelectedElements.FirstOrDefault()?.Shadow?.Type ?? ShadowType.Drop; }
			set { SelectedElements.OfType<BezierPath>().ForEach(e => e.Shadow = ShadowHelper.GenerateShadow(value)); OnPropertyChanged(nameof(ShadowType));}
		}

		public VideoInputDeviceCollection AvailableVideoInputs => _outputController.AvailableVideoInputs;
		public AudioInputDeviceCollection AvailableAudioInputs => _outputController.AvailableAudioInputs;
		/// <summary>
		/// Unlike the two collections above, which come from the output controller, this one is
		/// read from OutputVault.
		/// </summary>
		public LiveVideoInputCollection AvailableInputs => OutputVault.AvailableLiveVideoInputs;
		
		
		/// <summary>
		/// Lazily yields one cue for each closed path whose fill is media or live video, and skips
		/// other fills. Every enumeration re-reads the current selection.
		/// </summary>
		public IEnumerable<MediaCue> SelectedMedia
		{
			get
			{
				foreach (var fill in SelectedElements.OfType<ClosedBezierPath>().Select(p => p.Fill))
				{
					switch (fill)
					{
						case MediaFill mediaFill:
							yield return mediaFill.Media.ToCue();
							break;
						case LiveVideoFill liveVideoFill:
							yield return liveVideoFill.LiveVideo.ToCue();
							break;
						default: continue;
					}
				}
			}
		}

		
		/// <summary>
		/// Raised by OpenSetupCommand with the live video input of the current fill, or null.
		/// </summary>
		public event Action<LiveVideoInput> OpenLiveVideoSetup;

		public bool IsFillSupported => SelectedElements.OfType<ClosedBezierPath>().Any(e => e.SupportsFill);

		/// <summary>
		/// Typed dynamic so callers such as SetMediaFill and OnOpenSetupCommand can reach Media or
		/// LiveVideo on the wrapper. Those members are resolved at runtime, so a wrong member name
		/// fails only when it runs.
		/// </summary>
		public dynamic Fill => _fill;

		public object Shadow => _shadow;

		/// <summary>
		/// Moves the selected elements up or down in the z-order of their owners slide.
		/// </summary>
		public ICommand<ZOrderDirection> ChangeZOrderCommand => new RelayCommand<ZOrderDirection>(OnChangeZOrderCommand, x => SelectedElements.Count() >= 1);

		public ICommand<AlignmentType> AlignCommand { get; }
		public ICommand<DistributionType> DistributeCommand { get; }

		/// <summary>
		/// Swaps colors for the selected gradient fill.
		/// </summary>
		public ICommand SwapGradientColorsCommand => new RelayCommand(OnSwapGradientColorsCommand);

		/// <summary>
		/// Requests media from the media provider and applies it as the fill
		/// </summary>
		public ICommand CreateMediaFillCommand => new RelayCommand(SetMediaFill);

		/// <summary>
		/// Shows the file in windows explorer
		/// </summary>
		public ICommand ShowInFileExplorerCommand => new RelayCommand(OnShowInFileExplorer, () => (FirstElement?.Fill as MediaFill)?.Media != null);

		/// <summary>
		/// Each read of this property builds a new RelayCommand, like the other expression-bodied
		/// commands here.
		/// </summary>
		public ICommand OpenSetupCommand => new RelayCommand(OnOpenSetupCommand);
		
		/// <summary>
		/// Hides the selected elements.
		/// </summary>
		public ICommand HideCommand => new RelayCommand(() => SelectedElements.ForEach(e => e.IsHidden = true));

		/// <summary>
		/// Gets the command which unlocks all of the elements in the current slide
		/// </summary>
		public ICommand UnlockAllCommand => new RelayCommand(() => _selectedSlide?.Elements.ForEach(e => e.IsLocked = false),
		                                                     () => _selectedSlide?.Elements.Any(e => e.IsLocked) == true);

		/// <summary>
		/// Media goes through the media provider and every other type goes through the FillType
		/// setter; see OnUpdateFillCommand.
		/// </summary>
		public ICommand<FillType> UpdateFillCommand => new RelayCommand<FillType>(OnUpdateFillCommand, f => IsFillSupported);

		/// <summary>
		/// The element passed in need not be selected yet; OnUnlockCommand adds it first.
		/// </summary>
		public ICommand<SlideElementBase> UnlockCommand => new RelayCommand<SlideElementBase>(OnUnlockCommand, e => e != null);

		public ShapeInspectorVM(ssAPIOutput outputController, ObservableCollection<ICanvasElement> selectedCanvasElements)
		{
			_outputController = outputController;
			_selectedCanvasElements = selectedCanvasElements;
			// Align needs at least one path and distribute at least three, and neither runs while
			// any selected element is locked. The selection handler re-queries both commands.
			AlignCommand = new RelayCommand<AlignmentType>(OnAlignCommand, x => SelectedElements.Count() >= 1 && !IsLocked);
			DistributeCommand = new RelayCommand<DistributionType>(OnDistributeCommand, x => SelectedElements.Count() >= 3 && !IsLocked);

			// The handler is attached before the wrappers and link view models are created, so it
			// runs first on each selection change.
			_selectedCanvasElements.CollectionChanged += (s, e) =>
			{
				// Property refreshes and subscription changes happen while the undo stack ignores
				// changes. StopIgnoring is reached only if nothing in between throws.
				UndoStack?.StartIgnoring();
				OnPropertyChanged(nameof(ElementName));
				OnPropertyChanged(nameof(IsFillOptionVisible));
				OnPropertyChanged(nameof(FirstElement));
				OnPropertyChanged(nameof(FillType));
				OnPropertyChanged(nameof(Fill));
				OnPropertyChanged(nameof(IsStrokeVisible));
				OnPropertyChanged(nameof(StrokeStyle));
				OnPropertyChanged(nameof(StrokeColor));
				OnPropertyChanged(nameof(StrokeThickness));
				OnPropertyChanged(nameof(IsShadowVisible));
				OnPropertyChanged(nameof(ShadowType));
				OnPropertyChanged(nameof(Shadow));
				OnPropertyChanged(nameof(Top));
				OnPropertyChanged(nameof(Left));
				OnPropertyChanged(nameof(Width));
				OnPropertyChanged(nameof(Height));
				OnPropertyChanged(nameof(Rotation));
				OnPropertyChanged(nameof(IsLocked));
				OnPropertyChanged(nameof(IsAspectRatioLocked));
				OnPropertyChanged(nameof(IsAspectRatioLockForced));
				OnPropertyChanged(nameof(FlipHorizontally));
				OnPropertyChanged(nameof(FlipVertically));
				OnPropertyChanged(nameof(Opacity));
				OnPropertyChanged(nameof(FeatherEnabled));
				OnPropertyChanged(nameof(FeatherRadius));
				OnPropertyChanged(nameof(IsFillSupported));
				OnPropertyChanged(nameof(IsFillVisible));
				OnPropertyChanged(nameof(IsStrokeSupported));
				OnPropertyChanged(nameof(IsShadowSupported));
				OnPropertyChanged(nameof(IsWidthSupported));
				OnPropertyChanged(nameof(IsHeightSupported));
				OnPropertyChanged(nameof(IsRotationSupported));
				OnPropertyChanged(nameof(IsLockEnabled));
				OnPropertyChanged(nameof(ShowFullInspector));
				OnPropertyChanged(nameof(ShowStroke));
				OnPropertyChanged(nameof(ShowShadow));
				OnPropertyChanged(nameof(ShowFeatheringOption));
				OnPropertyChanged(nameof(ShowVisibility));

				// Reset supplies no OldItems, so the elements remembered from the previous change
				// are torn down instead.
				var removedElements = e.Action == NotifyCollectionChangedAction.Reset 
					? _previousSelectedElements 
					: e.OldItems?.Cast<ICanvasElement>();
				removedElements?.ForEach(TeardownElement);
				_previousSelectedElements = e.NewItems?.Cast<ICanvasElement>();
				_previousSelectedElements?.ForEach(SetupElement);
				UndoStack?.StopIgnoring();	
				
				(AlignCommand as RelayCommand<AlignmentType>).NotifyCanExecuteChanged();
				(DistributeCommand as RelayCommand<DistributionType>).NotifyCanExecuteChanged();
			};

			_fill = new FillPropertyWrapper(_selectedCanvasElements);
			_shadow = new ShadowPropertyWrapper(_selectedCanvasElements);
			FillLinkVM = new FillLinkVM(selectedCanvasElements);
			VisibilityLinkVM = new VisibilityLinkVM(selectedCanvasElements);
			// Must run after the field setup so element property names map onto inspector
			// properties before any change arrives.
			HookupLinkedProperties();
		}

		public void SetMediaProvider(IMediaProvider mediaProvider)
		{
			_mediaProvider = mediaProvider;
		}

		/// <summary>
		/// Subscribes to the element and to its stroke, shadow and, for closed paths, fill.
		/// TeardownElement removes exactly the same set, so changing one without the other leaves
		/// stale or duplicate handlers.
		/// </summary>
		private void SetupElement(ICanvasElement element)
		{
			element.PropertyChanged += RaiseLinkedValues;
			if (element is BezierPath path)
			{
				path.Stroke.PropertyChanged += RaiseLinkedValues;
				path.Shadow.PropertyChanged += RaiseLinkedValues;
			
				if (path.PathType == BezierPathType.Closed)
					(element as ClosedBezierPath).Fill.PropertyChanged += RaiseLinkedValues;
			}
		}

		private void TeardownElement(ICanvasElement element)
		{
			element.PropertyChanged -= RaiseLinkedValues;
			if (element is BezierPath path)
			{
				path.Stroke.PropertyChanged -= RaiseLinkedValues;
				path.Shadow.PropertyChanged -= RaiseLinkedValues;
			
				if (path.PathType == BezierPathType.Closed)
					(element as ClosedBezierPath).Fill.PropertyChanged -= RaiseLinkedValues;
			}
		}

		/// <summary>
		/// Maps property names raised by elements or their parts to the inspector properties to
		/// re-raise. Position feeds both Top and Left, and FlipMode feeds both flip toggles.
		/// </summary>
		private void HookupLinkedProperties()
		{
			LinkProperties(nameof(ICanvasElement.Position), new[] { nameof(Top), nameof(Left) });
			LinkProperties(nameof(ICanvasElement.Size), new[] { nameof(Width), nameof(Height) });
			LinkProperties(nameof(ICanvasElement.Rotation), nameof(Rotation));
			LinkProperties(nameof(ICanvasElement.IsLocked), nameof(IsLocked));
			LinkProperties(nameof(ICanvasElement.IsAspectRatioLocked), nameof(IsAspectRatioLocked));
			LinkProperties(nameof(ICanvasElement.IsAspectRatioLockForced), nameof(IsAspectRatioLockForced));
			LinkProperties(nameof(ICanvasElement.SupportedCanvasHandles), new[] { nameof(IsHeightSupported), nameof(IsWidthSupported) });
			LinkProperties(nameof(SlideElementBase.Name), nameof(ElementName));
			LinkProperties(nameof(SlideElementBase.Opacity), nameof(Opacity));
			LinkProperties(nameof(SlideElementBase.FlipMode), new[] { nameof(FlipHorizontally), nameof(FlipVertically) });
			LinkProperties(nameof(ClosedBezierPath.Fill), nameof(FillType));
			// Stroke, shadow and fill all raise the same IsEnabled name, so that one name is
			// linked to four visibility properties.
			LinkProperties("IsEnabled", nameof(IsStrokeVisible));
			LinkProperties("IsEnabled", nameof(IsShadowVisible));
			LinkProperties("IsEnabled", nameof(FeatherEnabled));
			LinkProperties("IsEnabled", nameof(IsFillVisible));
		}

		private void OnChangeZOrderCommand(ZOrderDirection direction)
		{
			// Needs SelectedSlide to be set; a null slide throws here.
			ElementOrdonnance.ChangeElementZOrder(SelectedSlide.Elements, SelectedElements, direction);
		}

		private void OnAlignCommand(AlignmentType alignmentType)
		{
			// A single path goes through AlignElement and several through AlignElements.
			if (SelectedElements.Count() == 1)
				ElementOrdonnance.AlignElement(SelectedElements.First(), alignmentType);
			else
				ElementOrdonnance.AlignElements(SelectedElements, alignmentType);
		}

		private void OnDistributeCommand(DistributionType distributionType)
		{
			ElementOrdonnance.DistributeElements(SelectedElements, distributionType);
		}
		
		/// <summary>
		/// Casts the first closed path's fill to a gradient and swaps its colors in place. Every
		/// closed path, including the first, then gets its own clone so no two paths share one fill
		/// object. A non-gradient first fill makes the cast throw.
		/// </summary>
		private void OnSwapGradientColorsCommand()
		{
			UndoStack?.BeginCommit(new TaggedUndoAction<UndoActionTypes>(UndoActionTypes.SwapGradientColors));
			var gradientFill = (GradientColorFill)FirstElement.Fill;
			gradientFill.SwapGradientColors();
			SelectedElements.OfType<ClosedBezierPath>().ForEach(e => e.Fill = gradientFill.Clone());
			OnPropertyChanged(nameof(Fill));
			UndoStack?.EndCommit();
		}

		/// <summary>
		/// Worked example with size 200×100 set to width 300. The diff is (100,0). When the ratio
		/// is locked, the ratio is 100/200 = 0.5, so diff becomes (50,0) and the size becomes
		/// (300,150). Unlocked, diff is added and the size becomes (300,100). A zero old dimension
		/// gives an infinite or NaN ratio under double arithmetic.
		/// </summary>
		private void ResizeElement(ICanvasElement element, double newValue, bool isWidth)
		{
			var oldValue = element.Size;
			var diff = isWidth ? new Vector2<double>(newValue - oldValue.X, 0) : new Vector2<double>(0, newValue - oldValue.Y);
			if(element.IsAspectRatioLocked || element.IsAspectRatioLockForced)
			{
				// Scale dimensions proportionately
				var ratio = isWidth ? oldValue.Y / oldValue.X : oldValue.X / oldValue.Y;
				diff *= ratio;

				element.Size = isWidth 
					? new Vector2<double>(newValue, oldValue.Y + diff.X) 
					: new Vector2<double>(oldValue.X + diff.Y, newValue);
			}
			else element.Size += diff;
		}

		private void OnShowInFileExplorer()
		{
			// The command's CanExecute checks that the first closed path has media, but this
			// handler does not check again.
			ProcessHelper.ShowFileInExplorer((string)(FirstElement.Fill as MediaFill).Media.SourceFile);
		}

		private void OnOpenSetupCommand()
		{
			// Each dynamic step is null-conditional, so a missing live video or input passes null
			// to subscribers.
			OpenLiveVideoSetup?.Invoke(Fill?.LiveVideo?.LiveVideo?.Input);
		}
		
		private void OnUpdateFillCommand(FillType fillType)
		{
			if (fillType == FillType.Media)
				SetMediaFill();
			else
				FillType = fillType;
		}

		/// <summary>
		/// The old media is transposed onto the new one before the FillType setter replaces the
		/// fill. Reversing that order would copy from the fresh, empty media fill. Everything in
		/// the callback is one undo commit, and the Fill notification is raised again through the
		/// callback handed to EndCommit.
		/// </summary>
		private void SetMediaFill()
		{
			_mediaProvider?.GetMedia(m =>
			{
				UndoStack?.BeginCommit(UndoActionTypes.SetElementMedia.ToAction());
				if (FillType == FillType.Media)
					m.TransposeProperties(Fill.Media.Clone() as MediaBase);

				FillType = FillType.Media;
				Fill.Media = m;
				OnPropertyChanged(nameof(Fill));
				UndoStack?.EndCommit(null, () => OnPropertyChanged(nameof(Fill)));
			});
		}

		/// <summary>
		/// Adding the element raises a selection change that subscribes to it. The IsLocked setter
		/// then unlocks every selected element, not only this one, in one commit.
		/// </summary>
		private void OnUnlockCommand(SlideElementBase element)
		{
			if (!_selectedCanvasElements.Contains(element))
				_selectedCanvasElements.Add(element);

			IsLocked = false; 
		}
	}
}
