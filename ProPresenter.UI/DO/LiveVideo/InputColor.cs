namespace ProPresenter.DO.LiveVideo
{
    /// <summary>A colour kept apart from WPF's Color (which it converts to and from) so that the data loads without WPF.</summary>
    public readonly record struct InputColor(byte A, byte R, byte G, byte B)
    {
        public static implicit operator System.Windows.Media.Color(InputColor c) => System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);

        public static implicit operator InputColor(System.Windows.Media.Color c) => new InputColor(c.A, c.R, c.G, c.B);
    }
}
