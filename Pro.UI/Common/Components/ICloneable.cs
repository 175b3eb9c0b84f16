namespace Pro.Common.Components
{
    /// <summary>An item that makes a copy of itself.</summary>
    public interface ICloneable<T>
    {
        T Clone();
    }
}
