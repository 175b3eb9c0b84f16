namespace ProPresenter.DO.Resi
{
    /// <summary>Tells the user about an error the Resi plugin reported.</summary>
    public interface IErrorPrompt
    {
        void ShowError(ErrorCode errors);
    }
}
