using ProPresenter.DO.Effects;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static EffectsPresetCollection _effectsPresets;

        /// <summary>The effects presets, read when first asked for and again when the base folder changes.</summary>
        public static EffectsPresetCollection EffectsPresetCollection
        {
            get
            {
                if (_effectsPresets == null)
                {
                    _effectsPresets = new EffectsPresetCollection();
                    CommonPaths.BaseFolderChanged += f => _effectsPresets = new EffectsPresetCollection();
                }
                return _effectsPresets;
            }
        }
    }
}
