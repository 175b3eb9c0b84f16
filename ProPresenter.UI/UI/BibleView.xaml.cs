/*
 * Fills the reference-type and template lists once, at construction. It forwards the user's Enter
 * key and the template, transition and element picks to the IBiblesVM in DataContext. While
 * DataContext is not an IBiblesVM, every handler does nothing.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Pro.DO.Transitions;
using ProPresenter.DO;
using ProPresenter.DO.Bibles;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Themes;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    /// <summary>The Bible view: passage, translations, options, slides and the Bibles of the store.</summary>
    public partial class BibleView : UserControl
    {
        public BibleView()
        {
            InitializeComponent();
            ReferenceTypes.ItemsSource = Enum.GetValues(typeof(ReferenceType));
            // ToList takes a snapshot of every theme's slides, flattened into one list, so themes
            // changed afterwards don't show here.
            Templates.ItemsSource = DataVault.Themes.SelectMany(t => t.Slides).ToList();
        }

        private IBiblesVM ViewModel => DataContext as IBiblesVM;

        private void OnReferenceKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Only Enter commits the typed reference, so typing doesn't run the command on
                // each keystroke.
                ViewModel?.UpdateReferenceTextCommand.Execute(Reference.Text);
            }
        }

        private void OnTemplateSelected(object sender, SelectionChangedEventArgs e)
        {
            if (Templates.SelectedItem is TemplateSlide template)
            {
                ViewModel?.SelectTemplateCommand.Execute(template);
            }
        }

        private void OnTransitionSelected(object sender, SelectionChangedEventArgs e)
        {
            // AddedItems is empty when the selection is cleared, so clearing sends nothing.
            if (e.AddedItems.Count > 0 && e.AddedItems[0] is Transition transition)
            {
                ViewModel?.TransitionHandler.SelectTransition(transition);
            }
        }

        private void OnElementSelected(object sender, SelectionChangedEventArgs e)
        {
            var box = (ComboBox)sender;
            if (ViewModel == null || box.DataContext is not BibleTranslation translation || box.SelectedItem is not SlideElementBase element)
            {
                return;
            }
            // The box's Tag picks the command: exactly "Verse" chooses the verse-element command,
            // and any other string or null chooses the reference-element one. Both get the same
            // (element, translation) tuple, checked first with CanExecute.
            var command = (string)box.Tag == "Verse" ? ViewModel.SelectVerseElementCommand : ViewModel.SelectReferenceElementCommand;
            if (command.CanExecute((element, translation)))
            {
                command.Execute((element, translation));
            }
        }
    }
}
