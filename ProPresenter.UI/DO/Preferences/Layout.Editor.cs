namespace ProPresenter.DO.Preferences
{
    public partial class Layout
    {
        private bool _slideNotesVisible;

        /// <summary>Whether the slide editor shows the slide notes; saved when changed.</summary>
        public bool SlideNotesVisible
        {
            get => _slideNotesVisible;
            set
            {
                if (SetValue(ref _slideNotesVisible, value, nameof(SlideNotesVisible)) && ReferenceEquals(this, Settings))
                {
                    UpdateSettingsFile();
                }
            }
        }
    }
}
