/*
 * Keeps the timers window and utility view state: per-timer expansion, the selected utility view
 * and the tab list. Setters record values without saving the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private UtilityViewType _selectedUtilityView;
        /// <summary>
        /// Starts with every member of UtilityViewType, in the order Enum.GetValues returns them.
        /// </summary>
        private List<UtilityViewType> _utilityViewTabs = Enum.GetValues(typeof(UtilityViewType)).Cast<UtilityViewType>().ToList();

        /// <summary>Whether each timer (by ID) is expanded in the timers window.</summary>
        public Dictionary<Guid, bool> TimerViewStates { get; set; } = new Dictionary<Guid, bool>();

        public UtilityViewType SelectedUtilityView
        {
            get => _selectedUtilityView;
            set => SetValue(ref _selectedUtilityView, value, nameof(SelectedUtilityView));
        }

        public List<UtilityViewType> UtilityViewTabs
        {
            get => _utilityViewTabs;
            set => SetValue(ref _utilityViewTabs, value, nameof(UtilityViewTabs));
        }
    }
}
