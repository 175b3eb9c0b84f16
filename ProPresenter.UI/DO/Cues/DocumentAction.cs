/*
 * Ties an item to its presentation, the arrangement it plays in and where it is shown.
 * Destination's setter notifies, and DocumentCue passes that on as a change of the item.
 */
using Pro.Common.Components;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Presentation;

namespace ProPresenter.DO.Cues
{
    public class DocumentAction : NotifyPropertyChangedBase
    {
        private Arrangement _activeArrangement;
        private OutputDestination _destination;

        public PresentationBase Presentation { get; set; }

        /// <summary>The arrangement the presentation plays in.</summary>
        public Arrangement ActiveArrangement
        {
            // Falls back to the presentation's default arrangement until one is set, so setting
            // null brings the default back.
            get => _activeArrangement ?? Presentation?.DefaultArrangement;
            // Raises no change notice, unlike Destination.
            set => _activeArrangement = value;
        }

        /// <summary>Where the presentation is shown: the presentation layers or the announcement layer.</summary>
        public OutputDestination Destination
        {
            get => _destination;
            set => SetValue(ref _destination, value, nameof(Destination));
        }

        /// <summary>
        /// Only a MultiTracksPresentation counts as MultiTracks; any other presentation, or none,
        /// is Custom.
        /// </summary>
        public PresentationType PresentationType => Presentation is MultiTracksPresentation ? PresentationType.MultiTracks : PresentationType.Custom;
    }
}
