namespace ProPresenter.ViewModels
{
    /// <summary>Says whether a text typed in (a name) may be taken.</summary>
    public interface IStringValueValidator
    {
        bool Validate(string value);
    }
}
