namespace Pro.Common.Mathematics
{
    /// <summary>Something that can be given a new size (a presentation and its slides).</summary>
    public interface ISizeableTarget
    {
        Vector2<double> Size { get; }

        void ChangeSize(Vector2<double> size);
    }
}
