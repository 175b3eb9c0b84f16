namespace Pro.UI.Components
{
    public partial class RelayCommand
    {
        /// <summary>Tells the bound controls to ask CanExecute again.</summary>
        public void NotifyCanExecuteChanged() => RaiseCanExecuteChanged();
    }

    public partial class RelayCommand<T> : ICommand<T>
    {
    }
}
