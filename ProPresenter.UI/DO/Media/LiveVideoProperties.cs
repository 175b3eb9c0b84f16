using System;
using Pro.Common.Components;
using ProPresenter.DO.LiveVideo;

namespace ProPresenter.DO.Media
{
    /// <summary>The input a live video shows.</summary>
    public class LiveVideoProperties : NotifyPropertyChangedBase
    {
        private LiveVideoInput _input;

        /// <summary>Raised with the old and the new input.</summary>
        public event Action<LiveVideoInput, LiveVideoInput> VideoInputChanged;

        public LiveVideoInput Input
        {
            get => _input;
            set => SetValue(nameof(Input), ref _input, value, (o, n) => VideoInputChanged?.Invoke(o, n));
        }
    }
}
