namespace ProPresenter.UI.Print
{
    /// <summary>Tells the user that nothing selected can be printed.</summary>
    public interface IPrintPrompt
    {
        void ConfirmPrintingBlank();
    }
}
