using System.IO;
using Pro.DO.Transitions;
using ProPresenter.DO.Messages;
using ProPresenter.DO.Themes;
using ProPresenter.DO.Timer;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static MessageCollection _messages;
        private static ThemeCollection _themes;
        private static TimerDocument _timerDocument;
        private static TransitionSet _transitions;

        /// <summary>The messages document; read again from the new place when the base folder moves.</summary>
        public static MessageCollection Messages
        {
            get
            {
                if (_messages == null)
                {
                    _messages = new MessageCollection(MessagesPath);
                    CommonPaths.BaseFolderChanged += f => _messages.Load(MessagesPath);
                }
                return _messages;
            }
        }

        public static string MessagesPath => Path.Combine(CommonPaths.Base, "Configuration", "Messages.json");

        public static ThemeCollection Themes => _themes ??= new ThemeCollection(CommonPaths.Themes);

        public static TimerDocument TimerDocument => _timerDocument ??= new TimerDocument(Path.Combine(CommonPaths.Base, "Configuration", "Timers.json"));

        public static TransitionSet Transitions => _transitions ??= new TransitionSet();
    }
}
