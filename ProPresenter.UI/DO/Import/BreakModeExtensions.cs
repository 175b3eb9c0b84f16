namespace ProPresenter.DO.Import
{
    public static class BreakModeExtensions
    {
        /// <summary>The text that separates slides in the mode; null for a custom delimiter, empty for none.</summary>
        public static string ToLineDelimiter(this BreakMode mode)
        {
            switch (mode)
            {
                case BreakMode.DoubleLine:
                    return "\n\n";
                case BreakMode.SingleLine:
                    return "\n";
                case BreakMode.Custom:
                    return null;
                default:
                    return string.Empty;
            }
        }
    }
}
