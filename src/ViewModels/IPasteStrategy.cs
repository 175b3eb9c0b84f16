using System;
using System.Collections.Generic;
using Pro.Common.Collections;
using Pro.Common.Components;
using ProPresenter.DO;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.ViewModels
{
    /// <summary>What the editor may paste in its edit mode, and how slides are pasted.</summary>
    public interface IPasteStrategy
    {
        /// <summary>
        /// Settable so that CanPasteElements and GetPastableItems follow the editor's current mode.
        /// </summary>
        EditMode EditMode { get; set; }

        bool CanPasteElements();

        IEnumerable<SlideElementBase> GetPastableItems();

        bool CanPasteSlides<I>(Func<I, IEnumerable<SlideElementBase>> convert) where I : ICloneable<I>;

        /// <summary>
        /// index is the position in collection at which the pasted slides go.
        /// </summary>
        IEnumerable<I> PasteSlides<T, I>(T collection, int index) where T : ICutPasteCollection<I> where I : ICloneable<I>;
    }
}
