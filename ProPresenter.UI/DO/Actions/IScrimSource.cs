namespace ProPresenter.DO.Actions
{
    /// <summary>An action shown as a small tile on the item that holds it.</summary>
    public interface IScrimSource
    {
        string Name { get; }
    }
}
