/*
 * Adds settable ruler and guide flags and parameterless undo and redo commands.
 */
using System.Windows.Input;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IMenuLayoutVM
    {
        bool IsRulerVisible { get; set; }
        bool ShowTemplateGuides { get; set; }
        bool ShowSlidesGuides { get; set; }
        ICommand UndoCommand { get; }
        ICommand RedoCommand { get; }
    }
}
