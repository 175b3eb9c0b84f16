/*
 * Adds to IPresentationVM the drop and move commands, the thumbnail lookup, the transition and the
 * output controller. The two drop commands take a ValueTuple pairing the target IDocumentCue with
 * the drop parameters, so one command serves any cue; MoveToCommand and DroppedIntoCommand share
 * DragDropCommandParameters over ArrangedCue and PresentationBase.
 */
using System;
using Pro.DO.Transitions;
using Pro.UI.Components;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Presentation;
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

        ICommand<DragDropCommandParameters<ArrangedCue, PresentationBase>> MoveToCommand { get; }

        ICommand<DragDropCommandParameters<ArrangedCue, PresentationBase>> DroppedIntoCommand { get; }

        /// <summary>The global transition, chosen on its handler.</summary>
        TransitionParameters SelectedTransition { get; }

        TransitionHandler TransitionHandler { get; }

        ssAPIOutput OutputController { get; }

        /// <summary>
        /// Takes the same LinkCommandParameters as the LinkDropFilesCommand of IPCOLiveVM.
        /// </summary>
        ICommand<PresentationView.LinkCommandParameters> LinkMediaCommand { get; }
    }
}
