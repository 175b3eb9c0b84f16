namespace Pro.UI.Components
{
    public partial class RelayCommand<T> : ICommand<T>
    {
    }
}
