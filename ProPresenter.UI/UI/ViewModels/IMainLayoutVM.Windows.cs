/*
 * Adds to IMainLayoutVM read-only view models for timers, messages, audio, Bibles, screens, test
 * pattern, key mapping, printing, cue inspector, PCO attachments and quick search; two of them are
 * named through sub-namespaces.
 */
namespace ProPresenter.UI.ViewModels
{
    public partial interface IMainLayoutVM
    {
        ITimerCollectionVM TimerVM { get; }

        IMessagesVM MessagesVM { get; }

        IAudioLibraryVM AudioLibraryVM { get; }

        IBiblesVM BibleVM { get; }

        IScreenConfigVM ScreenConfigVM { get; }

        ITestPatternVM TestPatternVM { get; }

        IKeyMappingVM KeyMappingVM { get; }
        IPrintVM PrintVM { get; }

        CueInspector.ICueInspectorVM CueInspectorVM { get; }

        PCO.IAttachmentManagerVM PCOAttachmentManagerVM { get; }

        IQuickSearchVM QuickSearchVM { get; }
    }
}
