namespace ProPresenter.DO.Preferences
{
    public partial class Advanced
    {
        /// <summary>Whether media brought in is copied into the program's media folder.</summary>
        public bool ManageMediaAutomatically { get; set; } = true;
    }
}
