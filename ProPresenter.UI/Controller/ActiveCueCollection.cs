/*
 * Tracks which cue each output destination shows and keeps a flat observable list of those cues.
 * The primary destination reads and writes the manager's ActiveSlide, and other destinations live
 * in a private dictionary. The indexer's setter adds and removes list entries to match.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ProPresenter.DO;
using ProPresenter.DO.Arrangements;

namespace ProPresenter.Controller
{
    /// <summary>The slides on the outputs now; by destination, the one each shows (the primary one is the manager's ActiveSlide).</summary>
    public class ActiveCueCollection : ObservableCollection<ArrangedCue>
    {
        private readonly CoreManager _manager;
        private readonly Dictionary<OutputDestination, ArrangedCue> _others = new Dictionary<OutputDestination, ArrangedCue>();

        public ActiveCueCollection(CoreManager manager)
        {
            _manager = manager;
        }

        public ArrangedCue this[OutputDestination destination]
        {
            get => destination == OutputDestination.Primary ? _manager.ActiveSlide : _others.GetValueOrDefault(destination);
            set
            {
                // The old cue is read before the write, because afterwards the indexer returns the
                // new one.
                var old = this[destination];
                if (destination == OutputDestination.Primary)
                {
                    _manager.ActiveSlide = value;
                }
                else
                {
                    _others[destination] = value;
                }
                if (old != null)
                {
                    Remove(old);
                }
                // The Contains check keeps a cue that is on two destinations from being listed
                // twice.
                if (value != null && !Contains(value))
                {
                    Add(value);
                }
            }
        }
    }
}
