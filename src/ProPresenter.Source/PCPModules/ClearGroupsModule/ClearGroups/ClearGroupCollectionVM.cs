#region Using Directives
using Microsoft.Win32;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Common.FileSystem;
using Pro.Common.Logging;
using Pro.Common.Utility;
using Pro.UI;
using Pro.UI.Components;
using Pro.UI.Controls;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.ClearGroups;
using ProPresenter.UI;
using ProPresenter.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using Size = System.Drawing.Size;
using ValidationRule = System.Windows.Controls.ValidationRule;
#endregion //Using Directives

namespace ProPresenter.ViewModels
{
	/// <summary>
	/// Manages interaction between view and model for clear group editor view
	/// </summary>
	public class ClearGroupCollectionVM : LinkedNotifyPropertyChangedBase, IClearGroupCollectionVM
	{
		#region Private Variables

		private readonly DragDropPairedCollection<ClearGroup, IClearGroupItemVM> _clearGroups;

		private IClearGroupItemVM _activeGroup;
		private bool _renameNextItem;
		private bool _isPopupOpen;

		#endregion //Private Variables

		#region Public Properties

		/// <summary>
		/// Gets the ClearGroupCollection data object
		/// </summary>
		public ClearGroupCollection ClearGroupCollection { get; }

		/// <summary>
		/// Gets the collection of clear group item VMs
		/// </summary>
		public INotifyEnumerableChanged<IClearGroupItemVM> ClearGroups => _clearGroups;

		/// <summary>
		/// Value of item in clear groups that is currently active
		/// </summary>
		public IClearGroupItemVM ActiveGroup
		{
			get => _activeGroup;
			set => SetValue(BindingReference.Get(() => ActiveGroup),
				ref _activeGroup,
				value,
				(o, n) =>
				{
					if (o != null)
					{
						o.Item.PropertyChanged -= RaiseLinkedValues;
					}
					if (n != null)
					{
						n.Item.PropertyChanged += RaiseLinkedValues;
					}
					NotifyPropertyChanges();
				});
		}

		/// <summary>
		/// Gets the item active in the active group
		/// </summary>
		private ClearGroup Group => ActiveGroup?.Item;

		/// <summary>
		/// Gets the icon source of the active group
		/// </summary>
		public BitmapSource Icon => Group?.Icon;

		/// <summary>
		/// Name of the active group
		/// </summary>
		public string GroupName
		{
			get => Group?.Name ?? string.Empty;
			set
			{
				if (Group != null)
				{
					Group.Name = value;
				}
				OnPropertyChanged(BindingReference.Get(() => GroupName));
			}
		}

		/// <summary>
		/// Gets whether the active group's icon is tinted
		/// </summary>
		public bool IsIconTinted
		{
			get => Group?.IsIconTinted ?? false;
			set
			{
				if (Group != null)
				{
					Group.IsIconTinted = value;
				}
				OnPropertyChanged(BindingReference.Get(() => IsIconTinted));
			}
		}

		/// <summary>
		/// Gets the color of the active group.
		/// </summary>
		public Color IconFill => Group?.IconFill ?? Colors.White;

		/// <summary>
		/// Sets the tint color for a colored clear group.
		/// This is the one that is actually saved and used for the displayed color.
		/// </summary>
		public Color IconTint
		{
			get => Group?.IconTint ?? Colors.White;
			set
			{
				if (Group != null)
				{
					Group.IconTint = value;
				}
				OnPropertyChanged(BindingReference.Get(() => IconTint));
			}
		}

		#region Clear Targets

		/// <summary>
		/// Gets or sets whether the active group clears audio layer target
		/// </summary>
		public bool ClearAudio
		{
			get => Group?.ClearTargets.Contains(ClearType.Audio) ?? false;
			set
			{
				if (value != ClearAudio)
				{
					Group?.ToggleClearTarget(ClearType.Audio);
					OnPropertyChanged(BindingReference.Get(() => ClearAudio));
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the active group clears audio effects layer target
		/// </summary>
		public bool ClearAudioEffects
		{
			get => Group?.ClearTargets.Contains(ClearType.AudioEffects) ?? false;
			set
			{
				if (value != ClearAudioEffects)
				{
					Group?.ToggleClearTarget(ClearType.AudioEffects);
					OnPropertyChanged(BindingReference.Get(() => ClearAudioEffects));
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the active group clears messages layer target
		/// </summary>
		public bool ClearMessages
		{
			get => Group?.ClearTargets.Contains(ClearType.Messages) ?? false;
			set
			{
				if (value != ClearMessages)
				{
					Group?.ToggleClearTarget(ClearType.Messages);
					OnPropertyChanged(BindingReference.Get(() => ClearMessages));
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the active group clears props layer target
		/// </summary>
		public bool ClearProps
		{
			get => Group?.ClearTargets.Contains(ClearType.Prop) ?? false;
			set
			{
				if (value != ClearProps)
				{
					Group?.ToggleClearTarget(ClearType.Prop);
					OnPropertyChanged(BindingReference.Get(() => ClearProps));
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the active group clears announcements layer target
		/// </summary>
		public bool ClearAnnouncements
		{
			get => Group?.ClearTargets.Contains(ClearType.Announcements) ?? false;
			set
			{
				if (value != ClearAnnouncements)
				{
					Group?.ToggleClearTarget(ClearType.Announcements);
					OnPropertyChanged(BindingReference.Get(() => ClearAnnouncements));
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the active group clears presentation layer target
		/// </summary>
		public bool ClearPresentation
		{
			get => Group?.ClearTargets.Contains(ClearType.Presentation) ?? false;
			set
			{
				if (value != ClearPresentation)
				{
					Group?.ToggleClearTarget(ClearType.Presentation);
					OnPropertyChanged(BindingReference.Get(() => ClearPresentation));
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the active group clears presentation media layer target
		/// </summary>
		public bool ClearPresentationMedia
		{
			get => Group?.ClearTargets.Contains(ClearType.PresentationMedia) ?? false;
			set
			{
				if (value != ClearPresentationMedia)
				{
					Group?.ToggleClearTarget(ClearType.PresentationMedia);
					OnPropertyChanged(BindingReference.Get(() => ClearPresentationMedia));
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the active group clears video input layer target
		/// </summary>
		public bool ClearVideoInput
		{
			get => Group?.ClearTargets.Contains(ClearType.VideoInput) ?? false;
			set
			{
				if (value != ClearVideoInput)
				{
					Group?.ToggleClearTarget(ClearType.VideoInput);
					OnPropertyChanged(BindingReference.Get(() => ClearVideoInput));
				}
			}
		}

		#endregion //Clear Targets

		#region Timeline Targets

		/// <summary>
		/// Gets or sets whether the active group stops the announcements timeline target
		/// </summary>
		public bool StopAnnouncementsTimeline
		{
			get => Group?.TimelineTargets.Contains(OutputDestination.Announcements) ?? false;
			set
			{
				if (value != StopAnnouncementsTimeline)
				{
					Group?.ToggleTimelineTarget(OutputDestination.Announcements);
					OnPropertyChanged(BindingReference.Get(() => StopAnnouncementsTimeline));
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the active group clears presentation next slide
		/// </summary>
		public bool ClearPresentationNextSlide
		{
			get => Group?.ClearNextSlide ?? false;
			set
			{
				if (value != ClearPresentationNextSlide)
				{
					if (Group != null)
					{
						Group.ClearNextSlide = value;
					}
					OnPropertyChanged(BindingReference.Get(() => ClearPresentationNextSlide));
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the active group stops the presentation timeline target
		/// </summary>
		public bool StopPresentationTimeline
		{
			get => Group?.TimelineTargets.Contains(OutputDestination.Presentation) ?? false;
			set
			{
				if (value != StopPresentationTimeline)
				{
					Group?.ToggleTimelineTarget(OutputDestination.Presentation);
					OnPropertyChanged(BindingReference.Get(() => StopPresentationTimeline));
				}
			}
		}

		#endregion //Timeline Targets

		/// <summary>
		/// Gets or sets whether the default group name needs to be selected so text can be changed
		/// </summary>
		public bool RenameNextItem
		{
			get => _renameNextItem;
			set => SetValue(BindingReference.Get(() => RenameNextItem), ref _renameNextItem, value);
		}

		/// <summary>
		/// Gets or sets whether the icon preview popup is open or not
		/// </summary>
		public bool IsPopupOpen
		{
			get => _isPopupOpen;
			set => SetValue(BindingReference.Get(() => IsPopupOpen), ref _isPopupOpen, value);
		}

		/// <summary>
		/// Gets the validation rule for group name edits
		/// </summary>
		public ValidationRule NameValidationRule { get; }

		#endregion //Public Properties

		#region Public Commands

		/// <summary>
		/// Gets the add clear group command
		/// </summary>
		public ICommand AddClearGroupCommand => new RelayCommand(OnAddClearGroupCommand);

		/// <summary>
		/// Gets the delete group command
		/// </summary>
		public ICommand DeleteClearGroupCommand => new RelayCommand(OnDeleteClearGroupCommand, () => SelectedGroups.Any());

		/// <summary>
		/// Gets the command for toggling the ignore on output settings on or off
		/// </summary>
		public ICommand<bool> ToggleVisibilityCommand => new RelayCommand<bool>(OnToggleVisibilityCommand, value => SelectedGroups.Any());

		/// <summary>
		/// Gets the command for duplicating the selected clear group(s)
		/// </summary>
		public ICommand DuplicateClearGroupCommand => new RelayCommand(OnDuplicateClearGroupCommand, () => SelectedGroups.Any());

		/// <summary>
		/// Gets the command to notify parent that it should be focused
		/// </summary>
		public ICommand GotFocusCommand => new RelayCommand(() => StackChanged?.Invoke(ClearGroupCollection.UndoStack));

		/// <summary>
		/// Gets the command for setting the active group's icon
		/// </summary>
		public ICommand<ImageType> SelectIconCommand => new RelayCommand<ImageType>(OnSelectIconCommand, i => ActiveGroup != null);

		/// <summary>
		/// Gets the command for cutting the selected clear groups
		/// </summary>
		public ICommand CutCommand => new RelayCommand(OnCutCommand, () => SelectedGroups.Any());

		/// <summary>
		/// Gets the command to copy the selected clear groups
		/// </summary>
		public ICommand CopyCommand => new RelayCommand(OnCopyCommand, () => SelectedGroups.Any());

		/// <summary>
		/// Gets the command to paste the clear groups into the clear group collection
		/// </summary>
		public ICommand PasteCommand => new RelayCommand(OnPasteCommand, () => ClipboardManagerHelper.CanPasteIntoCollection<ClearGroup>());

		#endregion //Public Commands

		#region Events

		/// <summary>
		/// Event to inform parent of the undo stack
		/// </summary>
		public event Action<UndoStack> StackChanged;

		#endregion //Events

		#region Public Properties

		/// <summary>
		/// Gets or sets the current selected clear groups
		/// </summary>
		public ObservableCollection<IClearGroupItemVM> SelectedGroups { get; } = new ObservableCollection<IClearGroupItemVM>();

		#endregion //Public Properties

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public ClearGroupCollectionVM(ClearGroupCollection clearGroups = null, IStringValueValidator groupNameValidator = null)
		{
			ClearGroupCollection = clearGroups ?? DataVault.ClearGroups;
			NameValidationRule = new StringValueValidationRule(groupNameValidator ?? new GroupNameValidator(ClearGroupCollection));
			_clearGroups = new DragDropPairedCollection<ClearGroup, IClearGroupItemVM>(ClearGroupCollection,
				c => new ClearGroupItemVM(c, NameValidationRule as StringValueValidationRule));
			ResetSelection(_clearGroups.FirstOrDefault());

			// Setup linked properties
			LinkAction(BindingReference.Get(() => Group.ClearTargets), NotifyPropertyChanges);
			LinkProperties(new[] {
				BindingReference.Get(() => Group.IsIconTinted),
				BindingReference.Get(() => Group.IconTint)
			}, BindingReference.Get(() => IconFill));
			LinkProperties(BindingReference.Get(() => Group.Icon), BindingReference.Get(() => Icon));
			LinkProperties(BindingReference.Get(() => Group.ClearNextSlide), BindingReference.Get(() => ClearPresentationNextSlide));
		}

		#endregion //Constructor

		#region Private Methods

		/// <summary>
		/// Notifies parent that all of the active group's value have changed
		/// </summary>
		private void NotifyPropertyChanges()
		{
			OnPropertyChanged(BindingReference.Get(() => GroupName));
			OnPropertyChanged(BindingReference.Get(() => IsIconTinted));
			OnPropertyChanged(BindingReference.Get(() => IconTint));
			OnPropertyChanged(BindingReference.Get(() => IconFill));
			OnPropertyChanged(BindingReference.Get(() => Icon));
			OnPropertyChanged(BindingReference.Get(() => ClearAudio));
			OnPropertyChanged(BindingReference.Get(() => ClearAudioEffects));
			OnPropertyChanged(BindingReference.Get(() => ClearMessages));
			OnPropertyChanged(BindingReference.Get(() => ClearProps));
			OnPropertyChanged(BindingReference.Get(() => ClearAnnouncements));
			OnPropertyChanged(BindingReference.Get(() => ClearPresentation));
			OnPropertyChanged(BindingReference.Get(() => ClearPresentationMedia));
			OnPropertyChanged(BindingReference.Get(() => ClearVideoInput));
			OnPropertyChanged(BindingReference.Get(() => StopAnnouncementsTimeline));
			OnPropertyChanged(BindingReference.Get(() => StopPresentationTimeline));
			OnPropertyChanged(BindingReference.Get(() => ClearPresentationNextSlide));
		}

		/// <summary>
		/// Called when add clear group button is clicked and adds a clear group to the collection
		/// </summary>
		private void OnAddClearGroupCommand()
		{
			RenameNextItem = true;
			ClearGroupCollection.AddClearGroup();
			ResetSelection(ClearGroups.LastOrDefault());
			ClearGroupCreateEvent.Publish();
		}

		/// <summary>
		/// Called when remove group button is clicked and delete the clear group from the collection
		/// </summary>
		private void OnDeleteClearGroupCommand()
		{
			var innerPrevious = ClearGroups.GetPrevious(ActiveGroup);
			ClearGroupCollection.RemoveClearGroups(SelectedGroups.Select(c => c.Item).ToArray());
			ResetSelection(innerPrevious ?? _clearGroups.FirstOrDefault());
			ClearGroupDeleteEvent.Publish();
		}

		/// <summary>
		/// Called when a new group icon is selected
		/// </summary>
		/// <param name="imageType">Type of image selected</param>
		private void OnSelectIconCommand(ImageType imageType)
		{
			IsPopupOpen = false;
			if (imageType == ImageType.Custom)
			{
				ImportCustomIcon();
				ClearGroupGroupChangeIconEvent.Publish(ChangeIconType.Custom, IsIconTinted);
				return;
			}
			Group.Icon = null;
			Group.ImageType = imageType;
			ClearGroupGroupChangeIconEvent.Publish(ChangeIconType.Default, IsIconTinted);
		}

		/// <summary>
		/// Brings up file dialog and loads custom icon
		/// </summary>
		private void ImportCustomIcon()
		{
			// Show and set selected data
			var openDialog = new OpenFileDialog
			{
				Filter = FileFilters.ImageOnlyFilter,
				Multiselect = false
			};
			var result = openDialog.ShowDialog();
			if (result.GetValueOrDefault())
			{
				// Open the image file
				try
				{
					using (var fs = new FileStream(openDialog.FileName, FileMode.Open))
					{
						using (var downloadedImage = Image.FromStream(fs))
						{
							var width = 64;
							var height = 64;
							using (var tempBitmap = new Bitmap(downloadedImage, new Size(width, height)))
							{
								using (var ms = new MemoryStream())
								{
									tempBitmap.Save(ms, new ImageFormat(downloadedImage.RawFormat.Guid));
									Group.ImageType = ImageType.Custom;
									Group.Icon = ImageHelper.ToBitmapSource(ms.ToArray());
								}
							}
						}
					}
				}
				catch (Exception e)
				{
					Log.Error(e.Message);
					Log.Error(e);
				}
			}
		}

		/// <summary>
		/// Called when the command to toggle the clear group's visibility is invoked
		/// </summary>
		/// <param name="value">Value to set the ignore on output setting to</param>
		private void OnToggleVisibilityCommand(bool value)
		{
			SelectedGroups.ForEach(c => c.Item.IsHiddenInPreview = value);
			ClearGroupGroupChangeVisibilityEvent.Publish(value ? ChangeVisibilityType.Hidden : ChangeVisibilityType.Visible);
		}

		/// <summary>
		/// Called when the duplicate clear group command is invoked
		/// </summary>
		private void OnDuplicateClearGroupCommand()
		{
			var lastCopy = SelectedGroups.ToDictionary(v => ClearGroupCollection.IndexOf(v.Item))
				.OrderBy(kvp => kvp.Key).LastOrDefault();
			var duplicates = SelectedGroups.Select(v => v.Item.Clone()).ToArray();

			ClearGroupCollection.InsertClearGroups(duplicates, lastCopy.Key + 1);
		}

		/// <summary>
		/// Pastes clear groups into the clear group collection
		/// </summary>
		private void OnPasteCommand()
		{
			var groups = SelectedGroups.Select(i => i.Item).ToArray();
			var pasteIndex = groups.Any() ? groups.Max(c => ClearGroupCollection.IndexOf(c)) + 1 : 0;
			var pastedGroups = ClipboardManagerHelper.PasteIntoCollection<ClearGroupCollection, ClearGroup>(ClearGroupCollection, pasteIndex);

			SelectedGroups.Clear();
			SelectedGroups.AddRange(ClearGroups.Where(m => pastedGroups.Contains(m.Item)), true);
		}

		/// <summary>
		/// Copies the selected clear groups to the system clipboard
		/// </summary>
		private void OnCopyCommand()
		{
			var clearGroups = SelectedGroups.Select(i => i.Item).ToArray().OrderBy(s => ClearGroupCollection.IndexOf(s));
			if (clearGroups.Any())
			{
				ClipboardManagerHelper.CopyFromCollection(clearGroups);
			}
		}

		/// <summary>
		/// Cuts the selected clear groups to the system clipboard
		/// </summary>
		private void OnCutCommand()
		{
			OnCopyCommand();
			OnDeleteClearGroupCommand();
		}

		/// <summary>
		/// Resets the item selection to the single item
		/// </summary>
		/// <param name="item">Item to selection</param>
		private void ResetSelection(IClearGroupItemVM item)
		{
			if (item == null)
			{
				return;
			}
			SelectedGroups.Clear();
			SelectedGroups.Add(item);
			ActiveGroup = item;
		}

		#endregion //Private Methods
	}
}
