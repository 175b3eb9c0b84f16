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

        IQuickSearchVM QuickSearchVM { get; }
    }
}
