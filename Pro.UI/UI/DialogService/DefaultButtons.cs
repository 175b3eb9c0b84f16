namespace Pro.UI.DialogService
{
    public enum DefaultButtons
    {
        OK,
        Ok = OK,
        Cancel,
        Yes,
        No
    }
}
