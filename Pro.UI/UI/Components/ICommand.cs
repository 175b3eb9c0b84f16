namespace Pro.UI.Components
{
    /// <summary>A command whose parameter is of type T.</summary>
    public interface ICommand<in T> : System.Windows.Input.ICommand
    {
    }
}
