/*
 * Writes each usage event, as one line of text, to the analytics console view model.
 */
using System.Collections.Generic;
using System.Linq;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.DO.Analytics
{
    /// <summary>Shows each usage event in the analytics console (started with --analytics-console=true).</summary>
    public class ConsoleEventHandler : IEventHandler
    {
        private readonly IAnalyticsConsoleVM _console;

        public ConsoleEventHandler(IAnalyticsConsoleVM console)
        {
            _console = console;
            // The console is shown as soon as the handler is built, before any event arrives.
            _console.Show();
        }

        public void Handle(string name, IReadOnlyDictionary<string, object> properties)
        {
            // For example, "Messages State" with state=Show becomes "Messages State: state=Show".
            // With no properties, only the name is written.
            _console.AddEvent(name + (properties.Count == 0 ? string.Empty : ": " + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"))));
        }
    }
}
