/*
 * Previews a paginated document. Setting PrintableDocument renders each page to a bitmap, wraps
 * each image in a fixed page, and shows the resulting fixed document in the viewer, all at once.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;

namespace Pro.UI.Windowing
{
    /// <summary>Shows a document's pages as they will print.</summary>
    public partial class PrintPreview : Window
    {
        private IDocumentPaginatorSource _printableDocument;

        public PrintPreview()
        {
            InitializeComponent();
        }

        /// <summary>The document to show, laid out in fixed pages.</summary>
        public IDocumentPaginatorSource PrintableDocument
        {
            get => _printableDocument;
            set
            {
                _printableDocument = value;
                var fixedDocument = new FixedDocument();
                var paginator = value.DocumentPaginator;
                // A paginator may count its pages lazily. Computing the count first makes
                // PageCount final before the loop reads it.
                paginator.ComputePageCount();
                for (var i = 0; i < paginator.PageCount; i++)
                {
                    var visual = paginator.GetPage(i).Visual;
                    // Every page takes the paginator's single page size, so all previewed pages
                    // share one width and height.
                    var page = new FixedPage { Width = paginator.PageSize.Width, Height = paginator.PageSize.Height };
                    page.Children.Add(new System.Windows.Controls.Image { Source = Render(visual, paginator.PageSize) });
                    var content = new PageContent();
                    ((IAddChild)content).AddChild(page);
                    fixedDocument.Pages.Add(content);
                }
                Viewer.Document = fixedDocument;
            }
        }

        private static System.Windows.Media.Imaging.RenderTargetBitmap Render(System.Windows.Media.Visual visual, Size size)
        {
            // At 96 DPI one device-independent unit is one pixel, so an 816 by 1056 page (8.5 by
            // 11 inches) gives an 816 by 1056 bitmap. Any fraction is cut off by the int cast.
            var bitmap = new System.Windows.Media.Imaging.RenderTargetBitmap((int)size.Width, (int)size.Height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            bitmap.Render(visual);
            return bitmap;
        }
    }
}
