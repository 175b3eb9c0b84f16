/*
 * Applies the manager's list changes to the ActiveAudioItems dictionary, which is keyed by cue.
 */
using System.Collections.Specialized;
using System.Linq;
using ProPresenter.DO.Cues;

namespace ProPresenter.ViewModels
{
    public partial class AudioLibraryVM
    {
        /// <summary>Keeps ActiveAudioItems to the tracks on the controller's audio layers; a track comes in as not yet playing.</summary>
        private void ActiveAudioItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset carries no items, so stale keys are found by comparing against
            // _manager.ActiveAudioItems; ToList copies them first, since removing while
            // enumerating the keys would throw.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                ActiveAudioItems.Keys.Except(_manager.ActiveAudioItems).ToList().ForEach(c => ActiveAudioItems.Remove(c));
            }
            // OldItems and NewItems are null for actions without them, hence the empty fallback.
            foreach (var cue in e.OldItems?.OfType<MediaCue>() ?? Enumerable.Empty<MediaCue>())
            {
                ActiveAudioItems.Remove(cue);
            }
            foreach (var cue in e.NewItems?.OfType<MediaCue>() ?? Enumerable.Empty<MediaCue>())
            {
                // The check keeps a duplicate from throwing and leaves an existing cue's flag as
                // it is.
                if (!ActiveAudioItems.ContainsKey(cue))
                {
                    ActiveAudioItems.Add(cue, false);
                }
            }
        }
    }
}
