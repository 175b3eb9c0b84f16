using Pro.Localization;

namespace ProPresenter.ViewModels
{
    public partial class MultiTracksSearchPageVM
    {
        /// <summary>Says whether MultiTracks is signed in.</summary>
        public override string FooterText => LocalizedStrings.Get(IsAuthenticated ? "PRESENTATION_QUICK_SEARCH_MULTITRACKS_SIGNED_IN_footer" : "PRESENTATION_QUICK_SEARCH_NOT_SIGNED_IN_footer");
    }
}
