using System.Windows.Input;

namespace Pro.UI.Components
{
    /// <summary>A command whose parameter is of type <typeparamref name="T"/>.</summary>
    public interface ICommand<in T> : ICommand
    {
    }
}
