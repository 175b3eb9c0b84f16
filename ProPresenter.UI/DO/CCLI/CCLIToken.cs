using Pro.DO.Token;

namespace ProPresenter.DO.CCLI
{
    /// <summary>A field of the song that the CCLI notice shows.</summary>
    public class CCLIToken : TokenBase
    {
        public CCLIToken(CCLITokenType type)
        {
            Type = type;
        }

        public CCLITokenType Type { get; }

        public override string Name => Type.ToString();

        /// <summary>The placeholder text the notice shows for the token until a song fills it.</summary>
        public override string GetText() => "{" + Type + "}";

        public override TokenBase Copy() => new CCLIToken(Type);
    }
}
