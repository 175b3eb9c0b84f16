using System;
using Pro.UI.Components;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.UI.ActionPalette;
using ProPresenter.UI.Thumbnails;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IPresentationVM
    {
        ICommand<ValueTuple<IDocumentCue, ActionCommandParameters>> AddDroppedActionCommand { get; }

        ICommand<ValueTuple<IDocumentCue, DropMediaFilesCommandParameters>> DropMediaFilesCommand { get; }

        /// <summary>The thumbnail that shows the slide, where the action editor opens.</summary>
        Func<ArrangedCue, Thumbnail> FindThumbnailProvider { get; set; }
    }
}
