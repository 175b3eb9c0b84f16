namespace ProPresenter.DO.Import.Requests
{
    /// <summary>One file to bring into the program.</summary>
    public interface IImportRequest
    {
        void Import();
    }
}
