using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using ProPresenter.DO;
using ProPresenter.DO.Chords;

namespace ProPresenter.UI.Import
{
    /// <summary>The options of a MultiTracks import: name, library, playlist, key, lines per slide, template (Import waits for one).</summary>
    public partial class MultiTracksImportWindow : Window
    {
        public MultiTracksImportWindow()
        {
            InitializeComponent();
            Libraries.ItemsSource = DataVault.LibraryCollection;
            Notes.ItemsSource = Enum.GetValues(typeof(Note));
            Scales.ItemsSource = Enum.GetValues(typeof(Scale));
            Templates.ItemsSource = DataVault.Themes.SelectMany(t => t.Slides).ToList();
        }

        /// <summary>Hides instead of closing: the dialog VM keeps the window and shows it again.</summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
