/*
 * Intro pages: the page count, the settable current page and its content, and Initialize and
 * Complete steps.
 */
namespace ProPresenter.UI.ViewModels.Welcome
{
    public interface IIntroVM
    {
        int PageCount { get; }

        int CurrentPage { get; set; }

        IIntroContent CurrentContent { get; }

        void Initialize();

        void Complete();
    }
}
