/*
 * Setting DocumentOptions, and every text change in the editor, point the slides list at the
 * default arrangement of the options' presentation. Slide selections are copied into the
 * SelectedSlides collection that the caller supplies. Import sets ImportDocument and hides the
 * window. Closing hides it too but leaves ImportDocument as it was, and nothing here sets it back
 * to false.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pro.Common.Collections;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Import;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI.Import
{
    /// <summary>Edits one imported text document, showing the slides it makes; it hides on close and shows again.</summary>
    public partial class EditImportFileWindow : Window
    {
        /// <summary>
        /// This has no default: while it is null, slide selections are not copied anywhere.
        /// </summary>
        public static readonly DependencyProperty SelectedSlidesProperty = DependencyProperty.Register(nameof(SelectedSlides), typeof(ICollection<ArrangedCue>), typeof(EditImportFileWindow));

        /// <summary>
        /// This starts at 4 and is only stored here, with no change callback.
        /// </summary>
        public static readonly DependencyProperty ReflowRowCapacityProperty = DependencyProperty.Register(nameof(ReflowRowCapacity), typeof(int), typeof(EditImportFileWindow), new PropertyMetadata(4));

        /// <summary>
        /// Scales the editor's font from a base size of 12: a zoom of 1.5 gives FontSize 18.
        /// </summary>
        public static readonly DependencyProperty ReflowTextZoomLevelProperty = DependencyProperty.Register(nameof(ReflowTextZoomLevel), typeof(double), typeof(EditImportFileWindow), new PropertyMetadata(1.0, (d, e) => ((EditImportFileWindow)d).Editor.FontSize = 12 * (double)e.NewValue));

        /// <summary>
        /// Replacing the options refreshes the slides list at once.
        /// </summary>
        public static readonly DependencyProperty DocumentOptionsProperty = DependencyProperty.Register(nameof(DocumentOptions), typeof(DocumentOptions), typeof(EditImportFileWindow), new PropertyMetadata(null, (d, e) => ((EditImportFileWindow)d).ShowSlides()));

        public EditImportFileWindow(IPresentationVM presentationVM)
        {
            InitializeComponent();
            PresentationVM = presentationVM;
        }

        /// <summary>The presentation view whose slide selection follows this window's.</summary>
        public IPresentationVM PresentationVM { get; }

        public DocumentOptions DocumentOptions
        {
            get => (DocumentOptions)GetValue(DocumentOptionsProperty);
            set => SetValue(DocumentOptionsProperty, value);
        }

        public ICollection<ArrangedCue> SelectedSlides
        {
            get => (ICollection<ArrangedCue>)GetValue(SelectedSlidesProperty);
            set => SetValue(SelectedSlidesProperty, value);
        }

        public int ReflowRowCapacity
        {
            get => (int)GetValue(ReflowRowCapacityProperty);
            set => SetValue(ReflowRowCapacityProperty, value);
        }

        public double ReflowTextZoomLevel
        {
            get => (double)GetValue(ReflowTextZoomLevelProperty);
            set => SetValue(ReflowTextZoomLevelProperty, value);
        }

        /// <summary>Whether the user chose to import the document as edited.</summary>
        public bool ImportDocument { get; set; }

        private void ShowSlides()
        {
            // Null options leave the list empty.
            Slides.ItemsSource = DocumentOptions?.Presentation.DefaultArrangement.ArrangedCues;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e) => ShowSlides();

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedSlides != null)
            {
                // Clearing and refilling keeps the caller's collection instance, so anything
                // holding it sees the new selection.
                SelectedSlides.Clear();
                SelectedSlides.AddRange(Slides.SelectedItems.OfType<ArrangedCue>());
            }
        }

        private void OnImport(object sender, RoutedEventArgs e)
        {
            ImportDocument = true;
            // Hide rather than Close keeps the window for the next import.
            Hide();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling keeps the window alive for reuse.
            e.Cancel = true;
            Hide();
        }
    }
}
