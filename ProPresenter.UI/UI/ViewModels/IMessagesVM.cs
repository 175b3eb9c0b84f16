/*
 * Declares the messages window's state and commands: the message collection, an active message and
 * an observable multi-selection, the text, template, tokens, timers, removal times and transition
 * of the message shown, and clipboard, show and clear commands. Twelve commands take no parameter;
 * the typed ones receive a message, template, clear type, time, token, string, timer data or bool.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Pro.Common.Time;
using Pro.DO.Token;
using Pro.DO.Transitions;
using Pro.UI.Components;
using ProPresenter.DO.Messages;
using ProPresenter.DO.Themes;
using ProPresenter.DO.Timer;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The messages window: the messages, the one edited, and showing them on the output.</summary>
    public partial interface IMessagesVM
    {
        MessageCollection Messages { get; }

        Message ActiveMessage { get; set; }

        ObservableCollection<Message> SelectedMessages { get; }

        IEnumerable<Message> ActiveMessages { get; }

        string Text { get; set; }

        bool IsVisibleOnNetwork { get; set; }

        bool IsEditing { get; set; }

        TemplateSlide SelectedTemplate { get; }

        string DismissalLabel { get; }

        /// <summary>
        /// RemoveTimes yields TimeSlice values, the type SetMessageClearTimeCommand takes.
        /// </summary>
        IEnumerable<TimeSlice> RemoveTimes { get; }

        /// <summary>
        /// AvailableTokens is a TokenCollection, while ActiveMessageTokens yields TokenBase, the
        /// type AddTokenCommand takes; AddCustomTokenCommand takes a string, as AddTokenText is.
        /// </summary>
        TokenCollection AvailableTokens { get; }

        IEnumerable<TimerToken> Timers { get; }

        IEnumerable<TokenBase> ActiveMessageTokens { get; }

        TransitionHandler TransitionHandler { get; }

        /// <summary>
        /// Settable here, unlike the read-only SelectedTransition of IPresentationVM.
        /// </summary>
        TransitionParameters SelectedTransition { get; set; }

        string AddTokenText { get; set; }

        ICommand AddMessageCommand { get; }

        ICommand ShowMessageCommand { get; }

        ICommand ClearMessageCommand { get; }

        ICommand ClearAllMessagesCommand { get; }

        ICommand ClearSelectedMessagesCommand { get; }

        ICommand<Message> SelectMessageCommand { get; }

        ICommand<TemplateSlide> SelectTemplateCommand { get; }

        ICommand<MessageClearType> SetMessageClearTypeCommand { get; }

        ICommand<TimeSlice> SetMessageClearTimeCommand { get; }

        ICommand<TokenBase> AddTokenCommand { get; }

        ICommand<string> AddCustomTokenCommand { get; }

        /// <summary>
        /// Start, stop and reset each take the TimerData to act on rather than working on a fixed
        /// timer.
        /// </summary>
        ICommand<TimerData> StartCommand { get; }

        ICommand<TimerData> StopCommand { get; }

        ICommand<TimerData> ResetCommand { get; }

        ICommand<bool> DocumentChangeStartedCommand { get; }

        ICommand<bool> DocumentChangeEndedCommand { get; }

        ICommand OpenNetworkMessagesCommand { get; }

        ICommand GotFocusCommand { get; }

        ICommand CutCommand { get; }

        ICommand CopyCommand { get; }

        ICommand PasteCommand { get; }

        ICommand DuplicateCommand { get; }

        ICommand DeleteCommand { get; }
    }
}
