/*
 * Holds how visual media is drawn: scale, position, flips, crop, rotation, size and effects; the
 * field-backed properties raise change notices through SetValue.
 * MediaBaseExtensions.TransposeProperties copies every public read-write property here from one
 * media to another, so one added here is carried over too.
 */
using Pro.Common.Components;
using Pro.Common.Mathematics;
using Pro.ssAPI;

namespace ProPresenter.DO.Media
{
    /// <summary>How visual media is drawn on the output.</summary>
    public class DrawingProperties : NotifyPropertyChangedBase
    {
        private ScaleBehavior _scaleBehavior;

        public ScaleBehavior ScaleBehavior
        {
            get => _scaleBehavior;
            set => SetValue(nameof(ScaleBehavior), ref _scaleBehavior, value);
        }

        /// <summary>The file its still is read from.</summary>
        public string PreviewSource { get; set; }
    

        /// <summary>
        /// Media starts centred on the screen; the other settings start at their type's default.
        /// </summary>
        private Direction _screenPosition = Direction.Center;

        public Direction ScreenPosition
        {
            get => _screenPosition;
            set => SetValue(nameof(ScreenPosition), ref _screenPosition, value);
        }

        private bool _flipHorizontally;

        public bool FlipHorizontally
        {
            get => _flipHorizontally;
            set => SetValue(nameof(FlipHorizontally), ref _flipHorizontally, value);
        }

        private bool _flipVertically;

        public bool FlipVertically
        {
            get => _flipVertically;
            set => SetValue(nameof(FlipVertically), ref _flipVertically, value);
        }

        private bool _cropEnable;

        public bool CropEnable
        {
            get => _cropEnable;
            set => SetValue(nameof(CropEnable), ref _cropEnable, value);
        }

        private Vector2<double> _cropPosition;

        public Vector2<double> CropPosition
        {
            get => _cropPosition;
            set => SetValue(nameof(CropPosition), ref _cropPosition, value);
        }

        private Vector2<double> _cropSize;

        public Vector2<double> CropSize
        {
            get => _cropSize;
            set => SetValue(nameof(CropSize), ref _cropSize, value);
        }

        private NativeRotation _nativeRotation;

        public NativeRotation NativeRotation
        {
            get => _nativeRotation;
            set => SetValue(nameof(NativeRotation), ref _nativeRotation, value);
        }

        private Vector2<double> _effectiveSize;

        /// <summary>
        /// The size read from the file. When it changes, MediaBase.Metadata also resets the crop to
        /// the whole frame: a 1920 by 1080 file gives CropPosition 0,0 and CropSize 1920,1080.
        /// </summary>
        public Vector2<double> EffectiveSize
        {
            get => _effectiveSize;
            set => SetValue(nameof(EffectiveSize), ref _effectiveSize, value);
        }

        [System.Text.Json.Serialization.JsonIgnore]
        public Pro.DO.Effects.EffectsCollection Effects { get; set; } = new Pro.DO.Effects.EffectsCollection();

        /// <summary>The effects as saved with the media.</summary>
        public Pro.DO.Effects.EffectsData SavedEffects
        {
            // The effects reach the JSON only through here: the getter builds the data from
            // Effects on each read, and the setter puts a new collection in Effects, so one held
            // from before is no longer in use.
            get => Effects.ToData();
            set => Effects = Pro.DO.Effects.EffectsCollection.FromData(value);
        }
    }
}
