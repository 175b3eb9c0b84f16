namespace ProPresenter.DO.Actions
{
    /// <summary>One stage screen and the layout it is to show.</summary>
    public class StageScreenAssignment
    {
        public DocumentReference Screen { get; set; } = new DocumentReference();

        public DocumentReference Layout { get; set; } = new DocumentReference();
    }
}
