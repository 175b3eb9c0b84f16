namespace ProPresenter.DO.Cues
{
    public class CompletionTarget
    {
        public CompletionTargetType Type { get; set; }
    }
}
