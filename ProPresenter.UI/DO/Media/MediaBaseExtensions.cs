using System.Linq;

namespace ProPresenter.DO.Media
{
    public static class MediaBaseExtensions
    {
        /// <summary>Takes over how the other media is drawn (scale, position, flip, crop, rotation, effects).</summary>
        public static void TransposeProperties(this MediaBase media, MediaBase source)
        {
            if (media is IDrawMedia target && source is IDrawMedia from)
            {
                typeof(DrawingProperties).GetProperties().Where(p => p.CanRead && p.CanWrite).ToList().ForEach(p => p.SetValue(target.Drawing, p.GetValue(from.Drawing)));
            }
        }
    }
}
