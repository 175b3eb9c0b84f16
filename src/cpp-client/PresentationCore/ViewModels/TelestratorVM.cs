/*
 * Gives a telestrator view the slides of the active arrangement of the active playlist document,
 * the currently active slide and the telestrator preferences. Both slide properties are computed
 * from the manager on each read. The constructor links the manager's property names to them, so
 * the manager's PropertyChanged notifications refresh the view.
 */
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.DataSerialization;
using ProPresenter.Controller;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Preferences;
using ProPresenter.UI.ViewModels;
using Pro.UI.Components;

namespace ProPresenter.ViewModels
{
    public class TelestratorVM : LinkedNotifyPropertyChangedBase, ITelestratorVM
    {
        #region Fields

        private CoreManager _manager;
        private readonly ITriggering _service;

        #endregion // Fields

        #region Properties


        /// <summary>
        /// Null when the active playlist item is not a DocumentCue or has no active arrangement.
        /// </summary>
        public ImmutableObservableCollection<ArrangedCue> Slides =>
            (_manager.ActivePlaylistItem as DocumentCue)?.DocumentAction.ActiveArrangement?.ArrangedCues;

        public ArrangedCue ActiveSlide => _manager.ActiveSlide;

        public TelestratorPreferences Settings => TelestratorPreferences.Settings;

        #endregion // Properties

        #region Commands

        /// <summary>
        /// A new command is built on each read. It triggers the given slide through the trigger
        /// service with null as the second argument.
        /// </summary>
        public ICommand<ArrangedCue> TriggerSlideCommand =>
            new RelayCommand<ArrangedCue>(s => _service.TriggerSlide(s, null));

        #endregion

        #region Constructor

        public TelestratorVM(CoreManager manager)
        {
            _manager = manager;
            _service = new TriggerService(manager);
            // Pairs each manager property name with the view model property that depends on it.
            // RaiseLinkedValues then turns a manager change into a change notice for Slides or
            // ActiveSlide.
            LinkProperties(nameof(CoreManager.ActivePlaylistItem),
                           nameof(Slides));
            LinkProperties(nameof(CoreManager.ActiveSlide),
                           nameof(ActiveSlide));
            manager.PropertyChanged += RaiseLinkedValues;
        }

        #endregion // Constructor
    }
}
