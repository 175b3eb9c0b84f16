namespace ProPresenter.DO.Label
{
    /// <summary>What the label editor does with the label it makes.</summary>
    public interface ILabelInteractor
    {
        void Apply(string text, string colorCode);
    }
}
