/*
 * Counts down once a second from StartingSeconds, shows the number left and raises
 * CountdownComplete at zero. Each load restarts the count, and unloading stops the timer.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace Pro.UI.Controls
{
    /// <summary>A message with a countdown of seconds, raising <see cref="CountdownComplete"/> at zero.</summary>
    public partial class CountdownAlert
    {
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        private int _remaining;

        public CountdownAlert()
        {
            InitializeComponent();
            _timer.Tick += (s, e) => Tick();
            Loaded += (s, e) =>
            {
                // StartingSeconds is read at load, so it must be set before then.
                _remaining = StartingSeconds;
                CountdownText.Text = _remaining.ToString();
                _timer.Start();
            };
            Unloaded += (s, e) => _timer.Stop();
        }

        public event Action CountdownComplete;

        public string Message { get; set; }

        public string Subtext { get; set; }

        public Brush CountdownForeground { get; set; }

        public int StartingSeconds { get; set; }

        private void Tick()
        {
            // With StartingSeconds 3, the ticks show 2, 1 and 0, and the event fires on the third
            // tick. A start of 0 or less finishes on the first tick.
            _remaining--;
            CountdownText.Text = _remaining.ToString();
            if (_remaining <= 0)
            {
                _timer.Stop();
                CountdownComplete?.Invoke();
            }
        }
    }
}
