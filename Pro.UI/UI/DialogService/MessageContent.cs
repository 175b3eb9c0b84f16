namespace Pro.UI.DialogService
{
    /// <summary>What a message dialog says: the message and a smaller text under it.</summary>
    public class MessageContent
    {
        public string Message { get; set; }

        public string SubMessage { get; set; }

        public override string ToString() => string.IsNullOrEmpty(SubMessage) ? Message : Message + " " + SubMessage;
    }
}
