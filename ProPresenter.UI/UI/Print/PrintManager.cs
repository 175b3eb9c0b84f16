/*
 * Builds WPF FlowDocuments sized to the printer's printable area and prints them. Text documents
 * list each presentation's name followed by its numbered slide texts. Thumbnail documents are
 * built one presentation at a time from already-rendered bitmaps and handed to a callback. A
 * single PrintDialog is created lazily and reused, so the printer chosen in ShowPrintSettings
 * decides both the page size of later documents and where Print sends them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Print;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.UI.Print
{
    /// <summary>Lays the selected presentations out as print documents (thumbnails or text) and sends them to the printer.</summary>
    public class PrintManager
    {
        private readonly IEnumerable<IDocumentCue> _cues;
        private readonly PrintOptions _options;
        private PrintDialog _printDialog;

        public PrintManager(IEnumerable<IDocumentCue> cues, PrintOptions options)
        {
            _cues = cues;
            _options = options;
        }

        private PrintDialog PrintDialog => _printDialog ??= new PrintDialog();

        /// <summary>The slides' text of a presentation, one entry per slide in arrangement order.</summary>
        public static IEnumerable<string> GetSlideTexts(IDocumentCue cue)
        {
            // A slide that is not a CustomSlide, or whose text is null, yields an empty string
            // rather than being skipped, so numbering stays aligned with the arrangement.
            return cue.DocumentAction.ActiveArrangement.ArrangedCues.Select(a => (a.Source.SlideAction.Slide as CustomSlide)?.GetText() ?? string.Empty);
        }

        /// <summary>Shows the printer's settings; true when the user chose to print.</summary>
        public bool? ShowPrintSettings() => PrintDialog.ShowDialog();

        /// <summary>The printable size of a page.</summary>
        public Size GetPrintArea() => new Size(PrintDialog.PrintableAreaWidth, PrintDialog.PrintableAreaHeight);

        public FlowDocument CreatePrintDocument(IEnumerable<IDocumentCue> cues, PrintOptions options)
        {
            var document = NewDocument();
            foreach (var cue in cues)
            {
                document.Blocks.Add(new Paragraph(new Run(cue.DocumentAction.Presentation.Name)) { FontSize = 20, FontWeight = FontWeights.Bold });
                // Numbering restarts at 1 for every presentation.
                var number = 1;
                foreach (var text in GetSlideTexts(cue))
                {
                    document.Blocks.Add(new Paragraph(new Run($"{number++}. {text}")));
                }
            }
            return document;
        }

        /// <summary>Lays a presentation's rendered thumbnails out in the options' columns and hands the document on.</summary>
        public void OnThumbnailRenderCompleted(IList<BitmapSource> bitmaps, IDocumentCue cue, Action<FlowDocument> action)
        {
            var document = NewDocument();
            document.Blocks.Add(new Paragraph(new Run(cue.DocumentAction.Presentation.Name)) { FontSize = 20, FontWeight = FontWeights.Bold });
            var table = new Table();
            for (var i = 0; i < _options.PrintColumns; i++)
            {
                table.Columns.Add(new TableColumn());
            }
            var group = new TableRowGroup();
            table.RowGroups.Add(group);
            for (var i = 0; i < bitmaps.Count; i++)
            {
                // With PrintColumns of 3 and 7 bitmaps, indexes 0, 3 and 6 start rows, giving rows
                // of 3, 3 and 1 cells captioned 1 to 7. A PrintColumns of zero makes the modulo
                // throw as soon as any bitmap is present.
                if (i % _options.PrintColumns == 0)
                {
                    group.Rows.Add(new TableRow());
                }
                var cell = new TableCell(new BlockUIContainer(new Image { Source = bitmaps[i], Margin = new Thickness(4) }));
                cell.Blocks.Add(new Paragraph(new Run((i + 1).ToString())) { TextAlignment = TextAlignment.Center });
                // Index 0 always starts a row, so a last row exists whenever a cell is added.
                group.Rows[group.Rows.Count - 1].Cells.Add(cell);
            }
            document.Blocks.Add(table);
            action(document);
        }

        public void Print(FlowDocument document)
        {
            PrintDialog.PrintDocument(((IDocumentPaginatorSource)document).DocumentPaginator, "ProPresenter");
        }

        public IDocumentPaginatorSource GetPreviewSource(FlowDocument document) => document;

        private FlowDocument NewDocument()
        {
            // The page size is read from the dialog, so a document built before ShowPrintSettings
            // uses whatever printer the new dialog starts with.
            var area = GetPrintArea();
            return new FlowDocument { PageWidth = area.Width, PageHeight = area.Height, ColumnWidth = area.Width, PagePadding = new Thickness(40), FontFamily = new FontFamily("Segoe UI") };
        }
    }
}
