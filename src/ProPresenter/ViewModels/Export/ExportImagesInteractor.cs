/*
 * Exports slide images for the selected document cues. The selector is called anew for the initial
 * name and for each export, so both follow the selection of that moment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Export;
using ProPresenter.UI.ViewModels;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.ViewModels
{
    /// <summary>Writes each slide of the selected presentations as an image file, numbered in arrangement order.</summary>
    public class ExportImagesInteractor : IExportImagesInteractor
    {
        /// <summary>
        /// A function rather than a list, read at each call.
        /// </summary>
        private readonly Func<IEnumerable<IDocumentCue>> _selectedCues;

        public ExportImagesInteractor(Func<IEnumerable<IDocumentCue>> selectedCues)
        {
            _selectedCues = selectedCues;
        }

        /// <summary>
        /// Empty when nothing is selected or the first cue has no presentation.
        /// </summary>
        public string GetInitialExportName() => _selectedCues().FirstOrDefault()?.DocumentAction?.Presentation?.Name ?? string.Empty;

        public void Execute(IExportImageSettings settings)
        {
            // Cues without a presentation are skipped; ToList fixes the list, so Count and the
            // loop see the same items.
            var documents = _selectedCues().Where(c => c.DocumentAction?.Presentation != null).ToList();
            // Any format other than JPEG or PNG gets ".tiff".
            var extension = settings.ImageExportExtension == ImageExportExtension.JPEG ? ".jpg" : settings.ImageExportExtension == ImageExportExtension.PNG ? ".png" : ".tiff";
            Directory.CreateDirectory(settings.Directory);
            foreach (var document in documents)
            {
                var presentation = document.DocumentAction.Presentation;
                // One presentation gives "Songs 1.png"; several give "Songs - NAME 1.png", with
                // numbering restarting at 1 for each presentation.
                var name = documents.Count == 1 ? settings.ExportName : $"{settings.ExportName} - {presentation.Name}";
                var number = 1;
                foreach (var cue in document.DocumentAction.ActiveArrangement.ArrangedCues)
                {
                    // A slide without its own size takes the presentation's size; the int casts
                    // drop fractions.
                    var size = cue.Source.SlideAction.Slide?.Size ?? presentation.Size;
                    SlideImageRenderer.RenderToFile((int)size.X, (int)size.Y, Path.Combine(settings.Directory, $"{name} {number++}{extension}"));
                }
            }
        }
    }
}
