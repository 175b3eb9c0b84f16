/*
 * Drives printing and print preview for a chosen set of document cues. The command that sets the
 * print target keeps only cues that have a document action with at least one arranged cue, and
 * shows a blank-document prompt when none qualify. The cue list it fills is the same collection
 * handed to the PrintManager built in the constructor. Printing and preview follow one path. In
 * thumbnail mode, each cue's arranged cues are rendered at a per-column width and passed to the
 * manager with the print or preview action. Otherwise the manager builds a single flow document
 * covering all cues.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.UI.Components;
using Pro.UI.Windowing;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Print;
using ProPresenter.UI.Print;
using ProPresenter.UI.Thumbnails;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    public class PrintVM : NotifyPropertyChangedBase, IPrintVM
    {
        private readonly IPrintPrompt            _prompt;
        /// <summary>
        /// This instance is passed to PrintManager in the constructor, so clearing and refilling it
        /// changes what the manager prints.
        /// </summary>
        private readonly ObservableCollection<IDocumentCue> _cues = new ObservableCollection<IDocumentCue>();
        public           PrintManager                  PrintManager { get; }
        public           PrintOptions                  PrintOptions { get; } = new PrintOptions();

        public ICommand OpenPrintSettingCommand
        {
            get { return new RelayCommand(OnOpenPrintSetting); }
        }

        public ICommand OpenPreviewCommand
        {
            get { return new RelayCommand(OnOpenPreviewCommand); }
        }

        public ICommand PrintCommand
        {
            get { return new RelayCommand(() => OnPrintCommand(true)); }
        }

        public ICommand<IEnumerable<IDocumentCue>> SetPrintTargetCommmand
        {
            get
            {
                // CanExecute is false for an empty sequence. For a non-empty one, it also calls
                // CheckBlankDocuments, so merely evaluating CanExecute can show the blank-document
                // prompt.
                return new RelayCommand<IEnumerable<IDocumentCue>>(OnSetPrintTargetCommmand, t => t.Any() && CheckBlankDocuments(t));
            }
        }

        public PrintVM(IPrintPrompt prompt = null)
        {
            _prompt = prompt ?? new PrintPrompt();
            PrintManager = new PrintManager(_cues, PrintOptions);
        }

        private void OnOpenPrintSetting()
        {
            // The nullable result prints only on an explicit true; false or null leaves everything
            // unchanged.
            if (PrintManager.ShowPrintSettings() == true)
            {
                OnPrintCommand(true);
            }
        }

        private void OnPrintCommand(bool printing)
        {
            // Thumbnail mode hands the print or preview action to the render callback for each cue
            // separately, instead of building one combined document.
            if (this.PrintOptions.IsThumbnail)
            {
                foreach (var cue in _cues)
                {
                    if (printing)
                    {
                        RenderPrintThumbnails(cue, this.PrintManager.GetPrintArea().Width, PrintManager.Print);
                    }
                    else
                    {
                        RenderPrintThumbnails(cue, this.PrintManager.GetPrintArea().Width, showPrintPreview);
                    }
                }
                return;
            }
            var document = PrintManager.CreatePrintDocument(_cues, PrintOptions);
            if (printing)
            {
                PrintManager.Print(document);
            }
            else
            {
                showPrintPreview(document);
            }
        }

        private void OnOpenPreviewCommand() => OnPrintCommand(false);

        private void showPrintPreview(FlowDocument doc)
        {
            var src = PrintManager.GetPreviewSource(doc);
            // A null source means there is nothing to preview, so no dialog opens.
            if (null == src) return;
            var preview = new PrintPreview
                          {
                              PrintableDocument = src,
                              Width = src.DocumentPaginator.PageSize.Width
                          };
            preview.ShowDialog();
            return;
        }

        private void RenderPrintThumbnails(IDocumentCue documentCue, double availableWidth, Action<FlowDocument> managerAction)
        {
            var document = documentCue.DocumentAction.ActiveArrangement.ArrangedCues;
            // The print width is split evenly across columns; for example, a width of 600 with 3
            // columns gives thumbnails 200 wide.
            var thumbnailWidth = availableWidth / PrintOptions.PrintColumns;

            ThumbnailRenderer.RenderThumbnails(document, thumbnailWidth, bitmaps =>
                                                                                    {
                                                                                        PrintManager.OnThumbnailRenderCompleted(bitmaps, documentCue, managerAction);
                                                                                    });
        }

        private void OnSetPrintTargetCommmand(IEnumerable<IDocumentCue> cues)
        {
            // Clearing first makes each call replace the previous target rather than add to it.
            _cues.Clear();
            _cues.AddRange(cues.Where(IsValid), true);
        }

        private bool CheckBlankDocuments(IEnumerable<IDocumentCue> cues)
        {
            var anyValid = cues.Any(IsValid);
            if (!anyValid)
            {
                _prompt.ConfirmPrintingBlank();
            }
            return anyValid;
        }

        /// <summary>
        /// A cue whose action has an empty active arrangement counts as blank, just like one with
        /// no action.
        /// </summary>
        private static bool IsValid(IDocumentCue cue) => cue.DocumentAction != null && cue.DocumentAction.ActiveArrangement.ArrangedCues.Any();
    }
}
