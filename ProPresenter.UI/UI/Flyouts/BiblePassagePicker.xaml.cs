/*
 * Sends book, chapter and verse picks to the bound IBiblesVM, each as a parameter carrying the
 * path down to the level picked.
 */
using System.Windows.Controls;
using ProPresenter.DO.Bibles;
using ProPresenter.UI.Bibles;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI.Flyouts
{
    /// <summary>Picks a book, chapter or verse for the Bible view model it is bound to.</summary>
    public partial class BiblePassagePicker : UserControl
    {
        public BiblePassagePicker()
        {
            InitializeComponent();
        }

        private IBiblesVM ViewModel => DataContext as IBiblesVM;

        private void OnBookSelected(object sender, SelectionChangedEventArgs e)
        {
            if (Books.SelectedItem is Book book)
            {
                // Chapter and verse are left null by the parameter's defaults.
                ViewModel?.SelectBookCommand.Execute(new SelectBibleReferenceCommandParameter(book));
            }
        }

        private void OnChapterSelected(object sender, SelectionChangedEventArgs e)
        {
            // Chapter and verse picks read the lists above them, so a pick is dropped unless every
            // higher list has a selection.
            if (Books.SelectedItem is Book book && Chapters.SelectedItem is Chapter chapter)
            {
                ViewModel?.SelectChapterCommand.Execute(new SelectBibleReferenceCommandParameter(book, chapter));
            }
        }

        private void OnVerseSelected(object sender, SelectionChangedEventArgs e)
        {
            if (Books.SelectedItem is Book book && Chapters.SelectedItem is Chapter chapter && Verses.SelectedItem is Verse verse)
            {
                // Here book, chapter and verse all go, so the view model gets the full reference.
                ViewModel?.SelectVerseCommand.Execute(new SelectBibleReferenceCommandParameter(book, chapter, verse));
            }
        }
    }
}
