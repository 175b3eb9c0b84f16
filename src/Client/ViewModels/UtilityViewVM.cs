/*
 * Presents the selected utility view and the list of utility tabs held in App.Settings, keeping
 * the tab collection and the settings list in step in both directions.
 */
using Pro.Common.Components;
using ProPresenter.DO;
using ProPresenter.DO.Collections;
using ProPresenter.DO.Preferences;
using ProPresenter.UI.ViewModels;
using System.Linq;

namespace ProPresenter.ViewModels
{
    public class UtilityViewVM : LinkedNotifyPropertyChangedBase, IUtilityViewVM
    {
        private bool _ignoreCollectionChanged;

        public UtilityViewType SelectedViewType
        {
            get { return App.Settings.SelectedUtilityView; }
            set
            {
                App.Settings.SelectedUtilityView = value;
                value.Publish();
            }
        }

        public UtilityViewTypeCollection UtilityViewTabs { get; }

        public UtilityViewVM()
        {
            this.UtilityViewTabs = new UtilityViewTypeCollection(App.Settings.UtilityViewTabs);

            // Settings changes to SelectedUtilityView are raised again as SelectedViewType, so the
            // setter itself raises no notification.
            LinkProperties(nameof(DO.Preferences.App.Settings.SelectedUtilityView), nameof(SelectedViewType));
            LinkAction(nameof(DO.Preferences.App.Settings.UtilityViewTabs), () =>
            {
                if (!_ignoreCollectionChanged)
                    UtilityViewTabs.Reset(App.Settings.UtilityViewTabs);
            });

            App.Settings.PropertyChanged += RaiseLinkedValues;
            this.UtilityViewTabs.CollectionChanged += (s, e) =>
            {
                // The flag stops the UtilityViewTabs link action from resetting this collection
                // from the list just copied out of it while the settings write notifies.
                this._ignoreCollectionChanged = true;
                App.Settings.UtilityViewTabs = this.UtilityViewTabs.ToList();
                this._ignoreCollectionChanged = false;
            };
        }
    }
}
