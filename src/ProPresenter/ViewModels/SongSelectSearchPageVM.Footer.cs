using Pro.Localization;

namespace ProPresenter.ViewModels
{
    public partial class SongSelectSearchPageVM
    {
        /// <summary>Says whether SongSelect is signed in.</summary>
        public override string FooterText => LocalizedStrings.Get(IsAuthenticated ? "PRESENTATION_QUICK_SEARCH_SONGSELECT_SIGNED_IN_footer" : "PRESENTATION_QUICK_SEARCH_NOT_SIGNED_IN_footer");
    }
}
