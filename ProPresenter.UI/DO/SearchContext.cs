namespace ProPresenter.DO
{
    /// <summary>What a search starts from: the item it was asked on, if any (a placeholder or Planning Center item is linked to).</summary>
    public class SearchContext
    {
        public SearchContext(object source = null)
        {
            Source = source;
            if (source is Cues.ProPresenterCue target)
            {
                Target = target;
                Mode = SearchMode.Linking;
            }
        }

        public object Source { get; }

        /// <summary>Opening (AddToList) adds or opens the result; Linking (ReplaceTarget) links it to Target.</summary>
        public enum SearchMode
        {
            Opening,
            AddToList = Opening,
            Linking,
            ReplaceTarget = Linking
        }

        public SearchMode Mode { get; set; }

        /// <summary>The placeholder or Planning Center item that a Linking search links to.</summary>
        public Cues.ProPresenterCue Target { get; set; }
    }
}
