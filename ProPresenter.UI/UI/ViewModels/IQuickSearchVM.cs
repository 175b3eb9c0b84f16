using System;
using System.Collections.Generic;
using ProPresenter.DO;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The quick search popover: its pages and the text searched.</summary>
    public interface IQuickSearchVM
    {
        IEnumerable<IQuickSearchPageVM> AvailablePages { get; }
        IQuickSearchPageVM ActivePage { get; set; }
        SearchContext Context { get; set; }
        string SearchText { get; set; }

        event Action CloseSearch;
    }
}
