using System.Collections.Generic;
using ProPresenter.DO;
using ProPresenter.DO.Arrangements;

namespace ProPresenter.Controller
{
    /// <summary>The slide live on each destination: the audience's (the manager's active slide) and the announcements'.</summary>
    public class ActiveSlideCollection
    {
        private readonly CoreManager _manager;
        private readonly Dictionary<OutputDestination, ArrangedCue> _others = new Dictionary<OutputDestination, ArrangedCue>();

        public ActiveSlideCollection(CoreManager manager)
        {
            _manager = manager;
        }

        public ArrangedCue this[OutputDestination destination]
        {
            get => destination == OutputDestination.Primary ? _manager.ActiveSlide : _others.GetValueOrDefault(destination);
            set
            {
                if (destination == OutputDestination.Primary)
                {
                    _manager.ActiveSlide = value;
                }
                else
                {
                    _others[destination] = value;
                }
            }
        }
    }
}
