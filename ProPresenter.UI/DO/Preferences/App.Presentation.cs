/*
 * Every setter here follows one pattern. SetValue stores the value and reports whether it
 * differed; only then, and only on the shared Settings instance, is the settings file rewritten.
 * Instances built during Load or elsewhere therefore never touch disk.
 */
namespace ProPresenter.DO.Preferences
{
    // The presentation view's settings: its rows, view type and global slide transition.
    public partial class App
    {
        /// <summary>
        /// Starts at four per row.
        /// </summary>
        private int _presentationRowCapacity = 4;

        public int PresentationRowCapacity
        {
            get => _presentationRowCapacity;
            set
            {
                // Assigning a value SetValue reports as unchanged writes nothing.
                if (SetValue(ref _presentationRowCapacity, value, nameof(PresentationRowCapacity)) && ReferenceEquals(this, Settings))
                {
                    UpdateSettingsFile();
                }
            }
        }

        /// <summary>
        /// Starts as the thumbnail view.
        /// </summary>
        private PanelViewSettings.PanelViewType _presentationPanelViewType = PanelViewSettings.PanelViewType.Thumbnail;

        public PanelViewSettings.PanelViewType PresentationPanelViewType
        {
            get => _presentationPanelViewType;
            set
            {
                if (SetValue(ref _presentationPanelViewType, value, nameof(PresentationPanelViewType)) && ReferenceEquals(this, Settings))
                {
                    UpdateSettingsFile();
                }
            }
        }

        /// <summary>
        /// The enum's zero value, whichever member that is.
        /// </summary>
        private Transitions.TransitionStoreType _globalForegroundTransitionType = default;

        public Transitions.TransitionStoreType GlobalForegroundTransitionType
        {
            get => _globalForegroundTransitionType;
            set
            {
                if (SetValue(ref _globalForegroundTransitionType, value, nameof(GlobalForegroundTransitionType)) && ReferenceEquals(this, Settings))
                {
                    UpdateSettingsFile();
                }
            }
        }

        /// <summary>
        /// Half a second until another duration is chosen.
        /// </summary>
        private Pro.Common.Time.TimeSlice _globalForegroundAutoTransitionDuration = Pro.Common.Time.TimeSlice.FromSeconds(0.5);

        public Pro.Common.Time.TimeSlice GlobalForegroundAutoTransitionDuration
        {
            get => _globalForegroundAutoTransitionDuration;
            set
            {
                if (SetValue(ref _globalForegroundAutoTransitionDuration, value, nameof(GlobalForegroundAutoTransitionDuration)) && ReferenceEquals(this, Settings))
                {
                    UpdateSettingsFile();
                }
            }
        }
    }
}
