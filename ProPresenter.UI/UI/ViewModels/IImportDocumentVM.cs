using System.Collections.ObjectModel;
using ProPresenter.DO.Import;
using ProPresenter.DO.Themes;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The import options window's view model: the text documents of an import and how they become presentations.</summary>
    public interface IImportDocumentVM
    {
        ObservableCollection<DocumentOptions> SelectedDocuments { get; }

        ThemeCollection Themes { get; }
    }
}
