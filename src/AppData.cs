namespace ProPresenter
{
    /// <summary>What a second start of the program hands to the running one.</summary>
    public class AppData
    {
        public string[] Arguments { get; set; }
    }
}
