using System;
using Pro.DO.Triggering;
using ProPresenter.DO.Actions;

namespace ProPresenter.DO.Cues
{
    /// <summary>A slide of a presentation (or a stage layout).</summary>
    public class SlideCue : ProPresenterCue
    {
        /// <summary>An action that puts this slide live.</summary>
        public ActionBase ToAction() => new SlideAction { Name = Name, Slide = new SlideCue { ID = ID, Name = Name } };

        public void ConvertMediaActionToSlideElement()
        {
            throw new NotImplementedException();
        }
    }
}
