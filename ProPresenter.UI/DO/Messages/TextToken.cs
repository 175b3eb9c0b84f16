using Pro.DO.Token;

namespace ProPresenter.DO.Messages
{
    /// <summary>A token that shows a text of the user's (a name, a number).</summary>
    public class TextToken : TokenBase
    {
        public TextToken(MessageTextData data)
        {
            Data = data;
            Data.PropertyChanged += (s, e) => OnPropertyChanged(nameof(Data));
        }

        public MessageTextData Data { get; }

        public override string Name => Data.Name;

        public override string GetText() => Data.Text ?? string.Empty;

        public override TokenBase Copy() => new TextToken(new MessageTextData(Data.Name, Data.Text)) { Index = Index };
    }
}
