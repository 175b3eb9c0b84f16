/*
 * Holds the messages document from Configuration/Messages.json under the base folder and the
 * lazily loaded themes. It also holds a fixed set of transitions, each with its default duration.
 */
using System.IO;
using Pro.DO.Transitions;
using ProPresenter.DO.Messages;
using ProPresenter.DO.Themes;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static MessageCollection _messages;
        private static ThemeCollection _themes;

        /// <summary>The messages document; read again from the new place when the base folder moves.</summary>
        public static MessageCollection Messages
        {
            get
            {
                if (_messages == null)
                {
                    _messages = new MessageCollection(MessagesPath);
                    // The handler is subscribed once, when the document is created. It reloads the
                    // same object, with MessagesPath computed again from the new base folder, so
                    // anyone holding Messages sees the new content.
                    CommonPaths.BaseFolderChanged += f => _messages.Load(MessagesPath);
                }
                return _messages;
            }
        }

        public static string MessagesPath => Path.Combine(CommonPaths.Base, "Configuration", "Messages.json");

        /// <summary>
        /// LoadThemes builds the collection and subscribes it to base-folder changes.
        /// </summary>
        public static ThemeCollection Themes => _themes ??= LoadThemes();

        /// <summary>The transitions there are to choose from.</summary>
        public static TransitionSet Transitions { get; } = new TransitionSet(new[]
        {
            new Transition("Cut", 0.0),
            new Transition("Dissolve", 1.0),
            new Transition("Push", 1.0),
            new Transition("Wipe", 1.0),
            new Transition("Zoom", 1.0)
        });
    }
}
