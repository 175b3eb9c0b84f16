/*
 * Adds to ILibraryVM an event whose handlers receive NewPresentationEventArgs.
 */
using System;
using ProPresenter.DO.Librarian;

namespace ProPresenter.UI.ViewModels
{
    public partial interface ILibraryVM
    {
        event Action<NewPresentationEventArgs> NewPresentationCreated;
    }
}
