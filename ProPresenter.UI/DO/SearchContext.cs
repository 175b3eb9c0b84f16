namespace ProPresenter.DO
{
    /// <summary>What a search starts from: the item it was asked on, if any.</summary>
    public class SearchContext
    {
        public SearchContext(object source = null)
        {
            Source = source;
        }

        public object Source { get; }
    }
}
