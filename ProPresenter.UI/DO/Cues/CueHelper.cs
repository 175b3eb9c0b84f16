/*
 * Turns a document, media or header action into the matching playlist item. It gives null when the
 * action, or a document action's presentation, is missing.
 */
using ProPresenter.DO.Actions;

namespace ProPresenter.DO.Cues
{
    public static class CueHelper
    {
        /// <summary>
        /// The DocumentCue constructor makes the cue's own DocumentAction. The given arrangement
        /// and destination then override the presentation's.
        /// </summary>
        public static ProPresenterCue ToCue(DocumentAction action) => action?.Presentation == null ? null : new DocumentCue(action.Presentation) { DocumentAction = { ActiveArrangement = action.ActiveArrangement, Destination = action.Destination } };

        public static ProPresenterCue ToCue(MediaAction action) => action == null ? null : new MediaCue(action) { Name = action.Media?.Name };

        public static ProPresenterCue ToCue(HeaderAction action) => action == null ? null : new HeaderCue { HeaderAction = { Color = action.Color } };
    }
}
