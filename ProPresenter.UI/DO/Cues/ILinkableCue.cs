namespace ProPresenter.DO.Cues
{
    /// <summary>An item that stands linked to something else (a placeholder to its presentation, a PCO item to its plan).</summary>
    public interface ILinkableCue
    {
        bool IsLinked { get; }
    }
}
