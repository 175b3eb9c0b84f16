namespace Pro.DO.Transitions
{
    /// <summary>A transition as it is applied: which one and how long it runs, in seconds.</summary>
    public record TransitionParameters(string Name, double Duration) : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>The parameters as text, for a settings file; TransitionHelper.ToTransition reads them back.</summary>
        public string Serialize() => System.Text.Json.JsonSerializer.Serialize(this);

        /// <summary>Never raised: the parameters don't change (a change makes new ones).</summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add { }
            remove { }
        }
    }
}
