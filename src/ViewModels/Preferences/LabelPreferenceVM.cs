/*
 * Exposes the shared slide-label and group-label collections from DataVault, tracks the selected
 * label of each kind, and supplies add and delete commands for both lists. Adding sets
 * RenameNextItem, inserts a new transparent label just after the current selection (or at the end
 * when nothing in the list is selected), then selects it. Deleting removes whatever items the view
 * passes in.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using System.Windows.Media;

using Pro.Common;


using Pro.Common.Components;


//using ProPresenter.UI.Mvvm;
using Pro.UI.Components;
//using ProPresenter.DO.Action;
//using ProPresenter.DO.Action.Timers;
//using ProPresenter.DO.IdentityMap;

using ProPresenter.Controller;
using ProPresenter.DO;
using Pro.UI;
using ProPresenter.UI.ViewModels.Preferences;
//using Pro.DO.Control;
//using ProPresenter.DO.Control;
using Pro.Common.Components.Reversibility;
using Pro.DO;

using ProPresenter.DO.Label;
using Pro.DO.Label;

//using ProPresenter.UI.Labels;
using Math = System.Math;
using Pro.Common.Utility;
using Pro.DO.Storage;
//using ControlsProperties = Pro.DO.Controls.Properties;
using System.Collections;
using Pro.Localization;

#endregion

namespace ProPresenter.ViewModels.Preferences
{
  public class LabelPreferenceVM : NotifyPropertyChangedBase, ILabelPreferenceVM
  {

    #region Public Commands

		public ICommand AddSlideLabelCommand
		{
			get { return new RelayCommand(OnAddSlideLabelCommand); }
		}

    public ICommand DeleteSlideLabelCommand
    {
      // The command parameter is the view's multi-selection, passed as a non-generic IEnumerable.
      get { return new RelayCommand<IEnumerable>(OnDeleteSlideLabelCommand); }
    }

		public ICommand AddGroupLabelCommand
		{
			get { return new RelayCommand(OnAddGroupLabelCommand); }
		}

    #endregion

    public SlideLabelCollection SlideLabels
    {
      get { return DataVault.SlideLabels; }
    }

    public GroupLabelCollection GroupLabels
    {
      get { return DataVault.GroupLabels; }
    }

    public GroupLabel SelectedGroupLabel
    {
      get { return _selectedGroupLabel; }
      set { SetValue(nameof(SelectedGroupLabel), ref _selectedGroupLabel, value); }
    }

    public ActionLabel SelectedSlideLabel
    {
      get { return _selectedSlideLabel; }
      set { SetValue(nameof(SelectedSlideLabel), ref _selectedSlideLabel, value); }
    }
    
		/// <summary> Gets or sets a boolean value determining if the next item added should start in rename mode. </summary>
		public bool RenameNextItem
		{
			get { return _renameNextItem; }
			set { SetValue(nameof(RenameNextItem), ref _renameNextItem, value); }
		}
    #region Public Commands

    public ICommand DeleteGroupLabelCommand
    {
      get { return new RelayCommand<IEnumerable>(OnDeleteGroupLabelCommand); }
    }

    #endregion

    #region Private Methods

		///<summary> Add a new label to the list and select it. </summary>
		private void OnAddSlideLabelCommand()
		{
			// The flag is raised before the insert, so it is already true when the new item shows
			// up in the list.
			RenameNextItem = true;

			// Defaults to appending. For example, with 3 labels and the selection at index 1, the
			// label goes in at 2. With no selection, or one that IndexOf no longer finds (-1), it
			// goes in at 3.
			int index = DataVault.SlideLabels.Count;
			if ( _selectedSlideLabel != null )
			{
				int selectedIndex = DataVault.SlideLabels.IndexOf( _selectedSlideLabel );
				if ( selectedIndex != -1 )
				{
					index = selectedIndex + 1;
				}
			}

			var label = new ActionLabel(LocalizedStrings.Get("LABEL_PREFERENCES_DEFAULT_NEW_LABEL_NAME_title"), Colors.Transparent);
			DataVault.SlideLabels.Insert(index, label);

			// Selecting the new label makes the next add land right after it.
			SelectedSlideLabel = label;
		}

    private void OnDeleteSlideLabelCommand(IEnumerable items)
    {
      // ToArray snapshots the items before RemoveRange runs. Cast throws if any item is not an
      // ActionLabel.
      SlideLabels.RemoveRange(items.Cast<ActionLabel>().ToArray());
    }

		///<summary> Add a new group label to the list and select it. </summary>
		private void OnAddGroupLabelCommand()
		{
			// Same order as the slide-label add: rename flag first, then insert, then select.
			RenameNextItem = true;

			int index = DataVault.GroupLabels.Count;
			if ( _selectedGroupLabel != null )
			{
				int selectedIndex = DataVault.GroupLabels.IndexOf( _selectedGroupLabel );
				if ( selectedIndex != -1 )
				{
					index = selectedIndex + 1;
				}
			}

      var label = new GroupLabel(LocalizedStrings.Get("LABEL_PREFERENCES_DEFAULT_NEW_GROUP_NAME_title"), Colors.Transparent);
			DataVault.GroupLabels.Insert(index, label);

			SelectedGroupLabel = label;
		}

    private void OnDeleteGroupLabelCommand(IEnumerable items)
    {
      // Same pattern as slide-label deletion. Every item must be a GroupLabel, or Cast throws.
      GroupLabels.RemoveRange(items.Cast<GroupLabel>().ToArray());
    }

    #endregion

		#region Private Fields

		private GroupLabel _selectedGroupLabel;
		private ActionLabel _selectedSlideLabel;

		private bool _renameNextItem;

		#endregion
  }

}
