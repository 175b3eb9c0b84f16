using System.Collections.ObjectModel;

namespace ProPresenter.DO.LiveVideo
{
    public class LiveVideoInputCollection : ObservableCollection<LiveVideoInput>
    {
        /// <summary>How many live-video inputs there are: raising it adds inputs at the end, lowering it removes the last ones.</summary>
        public int InputCount
        {
            get => Count;
            set
            {
                while (Count < value)
                {
                    Add(new LiveVideoInput { Name = $"Video Input {Count + 1}" });
                }
                while (Count > value && Count > 0)
                {
                    RemoveAt(Count - 1);
                }
            }
        }

        public void RemoveInput(LiveVideoInput input) => Remove(input);
    }
}
