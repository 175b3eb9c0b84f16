using System;
using System.Collections.Generic;
using Pro.Common.Components;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;

namespace ProPresenter.DO.Presentation
{
    /// <summary>A presentation: its slides.</summary>
    public class PresentationBase : NotifyPropertyChangedBase
    {
        public IEnumerable<MediaBase> FindMedia()
        {
            throw new NotImplementedException();
        }

        public void AddSlideAction(IEnumerable<SlideCue> cues, MediaAction action)
        {
            throw new NotImplementedException();
        }
    }
}
