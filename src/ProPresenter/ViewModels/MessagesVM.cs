/*
 * Backs the messages window. It keeps the library of messages from the data vault, tracks one
 * active message being edited alongside a separate multi-selection, and exposes commands for
 * showing, clearing, timers, tokens and clipboard editing. Show, clear and timer actions go
 * through a trigger service built over the core manager, while edits are written straight to the
 * active message and publish analytics events. Change notifications come in from the manager, the
 * active message, its token list, the timer collection and the messages preferences, and are
 * raised again under this view model's own property names so bound views refresh. The constructor
 * wires these hooks first, then restores the saved transition, token list and active message from
 * preferences.
 */
namespace ProPresenter.ViewModels
{
public class MessagesVM : Pro.Common.Components.LinkedNotifyPropertyChangedBase, ProPresenter.UI.ViewModels.IMessagesVM, System.ComponentModel.INotifyPropertyChanged
{
    /// <summary>
    /// Composite format: {0} takes the machine's host name and {1} the network port, both filled in
    /// by OpenNetworkMessages.
    /// </summary>
    private const string NetworkMessagesURLFormat = "http://{0}.local:{1}/html/pages/messages";
    private readonly ProPresenter.Controller.CoreManager _manager;
    /// <summary>
    /// A TriggerService over the same manager; every show, clear and timer action in this class
    /// goes through it rather than calling the manager directly.
    /// </summary>
    private readonly ProPresenter.Controller.ITriggering _service;
    private bool _isEditing;
    private ProPresenter.DO.Messages.Message _selectedMessage;
    /// <summary>
    /// Template used when there is no active message. SelectedTemplate reads it in that case and
    /// OnSelectTemplateCommand overwrites it. It starts as the first slide of the default theme, or
    /// null when themes are not loaded.
    /// </summary>
    private ProPresenter.DO.Themes.TemplateSlide _fallbackTemplate;
    private ProPresenter.DO.Messages.Message _activeMessage;
    /// <summary>
    /// Set just before a new message is added, so it is already true when the new item appears;
    /// nothing in this class resets it.
    /// </summary>
    private bool _renameNextItem;
    private string _addTokenText;
    /// <summary>
    /// Only the show and clear commands are kept in fields, because they are the only commands this
    /// class re-evaluates through NotifyCanExecuteChanged. Every other command property builds a
    /// new RelayCommand on each get.
    /// </summary>
    private readonly Pro.UI.Components.RelayCommand _showMessageCommand;
    private readonly Pro.UI.Components.RelayCommand _clearMessageCommand;
    /// <summary>
    /// Preset auto-clear delays offered to the view, filled in the constructor with 5, 10, 15, 20,
    /// 30, 45 and 60 seconds.
    /// </summary>
    public System.Collections.Generic.IEnumerable<Pro.Common.Time.TimeSlice> RemoveTimes { get; }
    public System.Collections.Generic.IEnumerable<ProPresenter.DO.Messages.Message> ActiveMessages
    {
        get
        {
            // Returns a snapshot array, so callers can enumerate it while the manager's collection
            // changes. SetupManager turns the manager's collection changes into an ActiveMessages
            // notification.
            return System.Linq.Enumerable.ToArray(this._manager.ActiveMessages);
        }
    }
    public ProPresenter.DO.Messages.MessageCollection Messages { get; }
    public Pro.DO.Token.TokenCollection AvailableTokens { get; }
    public System.Collections.Generic.IEnumerable<ProPresenter.DO.Messages.TimerToken> Timers
    {
        get
        {
            // Wraps each timer in a new TimerToken on every read, so the token instances differ
            // between reads. HookupLinkedProperties raises Timers when the timer collection
            // changes.
            return System.Linq.Enumerable.Select(ProPresenter.DO.DataVault.TimerDocument.Timers, t => new ProPresenter.DO.Messages.TimerToken(t));
        }
    }
    public ProPresenter.Controller.Outputs.ssAPIOutput OutputController { get; }
    public ProPresenter.DO.Themes.TemplateSlide SelectedTemplate
    {
        get
        {
            // Falls back to _fallbackTemplate both when there is no active message and when the
            // active message has no template set.
            return this.ActiveMessage?.SelectedTemplate ?? this._fallbackTemplate;
        }
    }
    public bool IsEditing
    {
        get
        {
            return this._isEditing;
        }
        set
        {
            // The change callback mirrors the new value into the messages preferences, which the
            // constructor reads back the next time this view model is built.
            this.SetValue<bool>("IsEditing", ref this._isEditing, value, new System.Action<bool, bool>(delegate(bool o, bool n)
            {
                global::ProPresenter.DO.Preferences.MessagesPreferences.Settings.IsEditing = n;
            }));
        }
    }
    public string Text
    {
        get
        {
            return this.ActiveMessage?.Text;
        }
        set
        {
            // Does nothing with no active message. The inequality check keeps a write of identical
            // text from publishing an analytics edit event.
            if((this.ActiveMessage != null) && (this.ActiveMessage.Text != value))
            {
                this.ActiveMessage.Text = value;
                global::ProPresenter.DO.Analytics.MessagesEditEvent.Publish(ProPresenter.DO.Analytics.MessageEditAction.TextValue);
            }
        }
    }
    public bool IsVisibleOnNetwork
    {
        get
        {
            return this.ActiveMessage?.IsVisibleOnNetwork ?? false;
        }
        set
        {
            if((this.ActiveMessage != null) && (this.ActiveMessage.IsVisibleOnNetwork != value))
            {
                this.ActiveMessage.IsVisibleOnNetwork = value;
                global::ProPresenter.DO.Analytics.MessagesEditEvent.Publish(ProPresenter.DO.Analytics.MessageEditAction.IsVisibleOnNetwork);
            }
        }
    }
    public ProPresenter.DO.Messages.Message ActiveMessage
    {
        get
        {
            return this._activeMessage;
        }
        set
        {
        	// The callback moves subscriptions from the old message to the new one, so only the
        	// current message's property and token changes reach this view model. Without the
        	// unsubscribe, edits to a previously active message would still raise notifications
        	// here.
        	this.SetValue<ProPresenter.DO.Messages.Message>("ActiveMessage", ref this._activeMessage, value, delegate(ProPresenter.DO.Messages.Message o, ProPresenter.DO.Messages.Message n)
            {
                // Persists the choice so LoadMessages can reselect it by ID on the next start;
                // clearing the active message stores Guid.Empty.
                global::ProPresenter.DO.Preferences.MessagesPreferences.Settings.SelectedMessageID = n?.ID ?? global::System.Guid.Empty;
                if(o != null)
                {
                    o.PropertyChanged -= this.RaiseLinkedValues;
                    o.Tokens.CollectionChanged -= this.OnTokensCollectionChanged;
                }
                if(n != null)
                {
                    n.PropertyChanged += this.RaiseLinkedValues;
                    n.Tokens.CollectionChanged += this.OnTokensCollectionChanged;
                }
                // These properties all read through ActiveMessage, so they are raised by hand
                // here. The show and clear commands are refreshed because their CanExecute
                // compares the active message ID with the manager's on-screen list.
                this.OnPropertyChanged("SelectedTemplate");
                this.OnPropertyChanged("DismissalLabel");
                this.OnPropertyChanged("Text");
                this.OnPropertyChanged("IsVisibleOnNetwork");
                this.OnPropertyChanged("ActiveMessageTokens");
                this._showMessageCommand?.NotifyCanExecuteChanged();
                this._clearMessageCommand?.NotifyCanExecuteChanged();
                // Discards any half-typed custom token name when switching messages.
                this.AddTokenText = string.Empty;
            });
        }
    }
    public System.Collections.Generic.IEnumerable<Pro.DO.Token.TokenBase> ActiveMessageTokens
    {
        get
        {
            global::ProPresenter.DO.Messages.Message message = this.ActiveMessage;
            // Returns null rather than an empty list when nothing is active; otherwise it returns
            // a copy, which OnTokensCollectionChanged re-raises.
            return message == null ? null : System.Linq.Enumerable.ToArray(message.Tokens);
        }
    }
    public ProPresenter.DO.Messages.Message SelectedMessage
    {
        get
        {
            return this._selectedMessage;
        }
        set
        {
            this.SetValue<ProPresenter.DO.Messages.Message>("SelectedMessage", ref this._selectedMessage, value, null, null, false);
        }
    }
    /// <summary>
    /// The multi-selection used by cut, copy, duplicate, delete, paste anchoring and
    /// clear-selected. It is separate from ActiveMessage, the single message being edited.
    /// </summary>
    public System.Collections.ObjectModel.ObservableCollection<ProPresenter.DO.Messages.Message> SelectedMessages { get; }
    public Pro.DO.Transitions.TransitionHandler TransitionHandler { get; }
    public Pro.DO.Transitions.TransitionParameters SelectedTransition
    {
        get
        {
            return this._manager?.MessagesTransition;
        }
        set
        {
            // Writes the manager when there is one and always persists the serialized parameters
            // to preferences. A null value stores null, which LoadTransition treats as no saved
            // transition.
            if(this._manager != null)
            {
                this._manager.MessagesTransition = value;
            }
            global::ProPresenter.DO.Preferences.App.Settings.GlobalMessageTransition = value?.Serialize();
        }
    }
    public ProPresenter.DO.Timer.TimerCollection TimerCollection
    {
        get
        {
            return global::ProPresenter.DO.DataVault.TimerDocument.Timers;
        }
    }
    public string DismissalLabel
    {
        get
        {
            return this.GetDismissalLabel();
        }
    }
    public bool RenameNextItem
    {
        get
        {
            return this._renameNextItem;
        }
        set
        {
            this.SetValue<bool>("RenameNextItem", ref this._renameNextItem, value, null, null, false);
        }
    }
    public string AddTokenText
    {
        get
        {
            return this._addTokenText;
        }
        set
        {
            this.SetValue<string>("AddTokenText", ref this._addTokenText, value, null, null, false);
        }
    }
    public System.Windows.Input.ICommand AddMessageCommand
    {
        get
        {
            return new Pro.UI.Components.RelayCommand(this.OnAddMessageCommand);
        }
    }
    public System.Windows.Input.ICommand ShowMessageCommand
    {
        get
        {
            return this._showMessageCommand;
        }
    }
    public System.Windows.Input.ICommand ClearMessageCommand
    {
        get
        {
            return this._clearMessageCommand;
        }
    }
    public Pro.UI.Components.ICommand< ProPresenter.DO.Timer.TimerData > StartCommand
    {
        get
        {
            // The Start, Stop and Reset commands differ only in the action passed to
            // OnTriggerTime, and each refuses a null timer.
            return new Pro.UI.Components.RelayCommand<ProPresenter.DO.Timer.TimerData>(delegate(ProPresenter.DO.Timer.TimerData t)
            {
                this.OnTriggerTime(t, ProPresenter.DO.Actions.TimerActionType.Start);
            }, delegate(ProPresenter.DO.Timer.TimerData t)
            {
                return t != null;
            });
        }
    }
    public Pro.UI.Components.ICommand< ProPresenter.DO.Timer.TimerData > StopCommand
    {
        get
        {
            return new Pro.UI.Components.RelayCommand<ProPresenter.DO.Timer.TimerData>(delegate(ProPresenter.DO.Timer.TimerData t)
            {
                this.OnTriggerTime(t, ProPresenter.DO.Actions.TimerActionType.Stop);
            }, delegate(ProPresenter.DO.Timer.TimerData t)
            {
                return t != null;
            });
        }
    }
    public Pro.UI.Components.ICommand< ProPresenter.DO.Timer.TimerData > ResetCommand
    {
        get
        {
            return new Pro.UI.Components.RelayCommand<ProPresenter.DO.Timer.TimerData>(delegate(ProPresenter.DO.Timer.TimerData t)
            {
                this.OnTriggerTime(t, ProPresenter.DO.Actions.TimerActionType.Reset);
            }, delegate(ProPresenter.DO.Timer.TimerData t)
            {
                return t != null;
            });
        }
    }
    public Pro.UI.Components.ICommand< ProPresenter.DO.Themes.TemplateSlide > SelectTemplateCommand
    {
        get
        {
            return new Pro.UI.Components.RelayCommand<ProPresenter.DO.Themes.TemplateSlide>(new System.Action<ProPresenter.DO.Themes.TemplateSlide>(this.OnSelectTemplateCommand));
        }
    }
    public System.Windows.Input.ICommand ClearAllMessagesCommand
    {
        get
        {
            // Enabled while the manager has at least one message on screen.
            return new Pro.UI.Components.RelayCommand(new System.Action(this.OnClearAllMessagesCommand), () => System.Linq.Enumerable.Any<ProPresenter.DO.Messages.Message>(this.ActiveMessages));
        }
    }
    public System.Windows.Input.ICommand ClearSelectedMessagesCommand
    {
        get
        {
            // Enabled only if some on-screen message shares an ID with a selected message.
            // Matching is by ID, so a selected instance and an on-screen instance with the same ID
            // count as the same message.
            return new Pro.UI.Components.RelayCommand(new System.Action(this.OnClearSelectedMessagesCommand), () => System.Linq.Enumerable.Any<ProPresenter.DO.Messages.Message>(this.ActiveMessages, (ProPresenter.DO.Messages.Message a) => System.Linq.Enumerable.Any<ProPresenter.DO.Messages.Message>(this.SelectedMessages, (ProPresenter.DO.Messages.Message m) => m.ID == a.ID)));
        }
    }
    public Pro.UI.Components.ICommand< ProPresenter.DO.Messages.MessageClearType > SetMessageClearTypeCommand
    {
        get
        {
            // Both clear-setting commands require an active message because their handlers write
            // to it without a null check.
            return new Pro.UI.Components.RelayCommand<ProPresenter.DO.Messages.MessageClearType>(new System.Action<ProPresenter.DO.Messages.MessageClearType>(this.OnSetMessageClearTypeCommand), (ProPresenter.DO.Messages.MessageClearType c) => this.ActiveMessage != null);
        }
    }
    public Pro.UI.Components.ICommand< Pro.Common.Time.TimeSlice > SetMessageClearTimeCommand
    {
        get
        {
            return new Pro.UI.Components.RelayCommand<Pro.Common.Time.TimeSlice>(new System.Action<Pro.Common.Time.TimeSlice>(this.OnSetMessageClearTimeCommand), (Pro.Common.Time.TimeSlice t) => this.ActiveMessage != null);
        }
    }
    public System.Windows.Input.ICommand OpenNetworkMessagesCommand
    {
        get
        {
            return new Pro.UI.Components.RelayCommand(new System.Action(this.OpenNetworkMessages));
        }
    }
    public event System.Action<Pro.Common.Components.Reversibility.UndoStack> StackChanged;
    public System.Windows.Input.ICommand GotFocusCommand
    {
        get
        {
            return new Pro.UI.Components.RelayCommand(delegate
            {
                // Hands the messages undo stack to StackChanged subscribers when the view gains
                // focus.
                this.StackChanged?.Invoke(this.Messages.UndoStack);
            });
        }
    }
    public Pro.UI.Components.ICommand< bool > DocumentChangeStartedCommand
    {
        get
        {
            return new Pro.UI.Components.RelayCommand<bool>(new System.Action<bool>(this.OnDocumentChangedStarted));
        }
    }
    public Pro.UI.Components.ICommand< bool > DocumentChangeEndedCommand
    {
        get
        {
            return new Pro.UI.Components.RelayCommand<bool>(new System.Action<bool>(this.OnDocumentChangedEnded));
        }
    }
    public Pro.UI.Components.ICommand< ProPresenter.DO.Messages.Message > SelectMessageCommand
    {
        get
        {
            return new Pro.UI.Components.RelayCommand<ProPresenter.DO.Messages.Message>(delegate(ProPresenter.DO.Messages.Message m)
            {
                this.ActiveMessage = m;
            }, delegate(ProPresenter.DO.Messages.Message m)
            {
                return m != null;
            });
        }
    }
    #region Commands
    /// <summary>
    /// Cut, copy, duplicate and delete all require a non-empty selection; paste instead asks the
    /// clipboard helper whether the clipboard holds messages.
    /// </summary>
    public System.Windows.Input.ICommand CutCommand
    {
        get
        {
            return new Pro.UI.Components.RelayCommand(new System.Action(this.OnCutCommand), () => System.Linq.Enumerable.Any<ProPresenter.DO.Messages.Message>(this.SelectedMessages));
        }
    }
    public System.Windows.Input.ICommand CopyCommand
    {
        get
        {
            return new Pro.UI.Components.RelayCommand(new System.Action(this.OnCopyCommand), () => System.Linq.Enumerable.Any<ProPresenter.DO.Messages.Message>(this.SelectedMessages));
        }
    }
    public System.Windows.Input.ICommand PasteCommand
    {
        get
        {
            return new Pro.UI.Components.RelayCommand(new System.Action(this.OnPasteCommand), () => ProPresenter.UI.ClipboardManagerHelper.CanPasteIntoCollection<ProPresenter.DO.Messages.Message>());
        }
    }
    public System.Windows.Input.ICommand DuplicateCommand
    {
        get
        {
            return new Pro.UI.Components.RelayCommand(new System.Action(this.OnDuplicateCommand), () => System.Linq.Enumerable.Any<ProPresenter.DO.Messages.Message>(this.SelectedMessages));
        }
    }
    public System.Windows.Input.ICommand DeleteCommand
    {
        get
        {
            return new Pro.UI.Components.RelayCommand(new System.Action(this.OnDeleteCommand), () => System.Linq.Enumerable.Any<ProPresenter.DO.Messages.Message>(this.SelectedMessages));
        }
    }
    public Pro.UI.Components.ICommand< Pro.DO.Token.TokenBase > AddTokenCommand
    {
        get
        {
            // The token commands require an active message because AddToken reads its text and
            // token list directly.
            return new Pro.UI.Components.RelayCommand<Pro.DO.Token.TokenBase>(new System.Action<Pro.DO.Token.TokenBase>(this.OnAddTokenCommand), (Pro.DO.Token.TokenBase t) => this.ActiveMessage != null);
        }
    }
    public Pro.UI.Components.ICommand< string> AddCustomTokenCommand
    {
        get
        {
            return new Pro.UI.Components.RelayCommand<string>(new System.Action<string>(this.OnAddCustomTokenCommand), (string t) => this.ActiveMessage != null);
        }
    }
    #endregion
    public MessagesVM(ProPresenter.Controller.CoreManager manager, ProPresenter.Controller.Outputs.ssAPIOutput outputController)
    {
        // Assigns the field rather than the IsEditing setter, so the preference is not written
        // back during construction.
        this._isEditing = global::ProPresenter.DO.Preferences.MessagesPreferences.Settings.IsEditing;
        this._manager = manager;
        this.OutputController = outputController;
        this._service = new ProPresenter.Controller.TriggerService(manager, ProPresenter.Controller.TriggerSource.Message1);
        this._fallbackTemplate = global::ProPresenter.DO.DataVault.Themes == null ? null : System.Linq.Enumerable.FirstOrDefault<ProPresenter.DO.Themes.TemplateSlide>(global::ProPresenter.DO.DataVault.Themes.DefaultTheme);
        this.RemoveTimes = new[]
        {
            Pro.Common.Time.TimeSlice.FromSeconds(5.0),
            Pro.Common.Time.TimeSlice.FromSeconds(10.0),
            Pro.Common.Time.TimeSlice.FromSeconds(15.0),
            Pro.Common.Time.TimeSlice.FromSeconds(20.0),
            Pro.Common.Time.TimeSlice.FromSeconds(30.0),
            Pro.Common.Time.TimeSlice.FromSeconds(45.0),
            Pro.Common.Time.TimeSlice.FromSeconds(60.0),
        };
        this.Messages = global::ProPresenter.DO.DataVault.Messages;
        this.AvailableTokens = new Pro.DO.Token.TokenCollection();
        this.SelectedMessages = new System.Collections.ObjectModel.ObservableCollection<ProPresenter.DO.Messages.Message>();
        this.TransitionHandler = new Pro.DO.Transitions.TransitionHandler(global::ProPresenter.DO.DataVault.Transitions);

        // SetupManager runs before the show and clear commands exist. Its handler uses
        // null-conditional calls, so a collection change before they are assigned only raises
        // ActiveMessages.
        this.SetupManager();
        // Show is enabled for an active message that is not on screen (matched by ID), and clear
        // for one that is. So whenever there is an active message, exactly one of the two is
        // enabled.
        this._showMessageCommand = new Pro.UI.Components.RelayCommand(new System.Action(this.OnShowMessageCommand), () => this.ActiveMessage != null && !System.Linq.Enumerable.Any<ProPresenter.DO.Messages.Message>(this._manager.ActiveMessages, (ProPresenter.DO.Messages.Message m) => m.ID == this.ActiveMessage.ID));
        this._clearMessageCommand = new Pro.UI.Components.RelayCommand(new System.Action(this.OnHideMessageCommand), () => this.ActiveMessage != null && System.Linq.Enumerable.Any<ProPresenter.DO.Messages.Message>(this._manager.ActiveMessages, (ProPresenter.DO.Messages.Message m) => m.ID == this.ActiveMessage.ID));
        this.HookupLinkedProperties();
        this.LoadTransition();
        this.LoadAvailableTokens();
        // LoadMessages runs last because it sets ActiveMessage, whose callback refreshes the
        // commands created above.
        this.LoadMessages();
    }
    private void OnTokensCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Runs on any change to the active message's token list. ActiveMessageTokens is a copy and
        // would not update on its own.
        this.OnPropertyChanged("ActiveMessageTokens");
    }
    private void SetupManager()
    {
        // The manager is optional. With none, the show and clear CanExecute results are not
        // re-raised from manager changes.
        if(this._manager == null)
        {
            return;
        }
        // Each show or clear changes which messages are on screen, which can flip the show and
        // clear CanExecute results.
        this._manager.ActiveMessages.CollectionChanged += (s, e) =>
        {
            this.OnPropertyChanged("ActiveMessages");
            this._showMessageCommand?.NotifyCanExecuteChanged();
            this._clearMessageCommand?.NotifyCanExecuteChanged();
        };
        // Relays manager property changes through the names linked in HookupLinkedProperties, for
        // example MessagesTransition to SelectedTransition.
        this._manager.PropertyChanged += base.RaiseLinkedValues;
    }
    private void LoadMessages()
    {
        if(this.Messages == null)
        {
            return;
        }
        // Reselects the message saved in preferences by ID; if none matches, the first message is
        // used. An empty library leaves ActiveMessage null.
        this.ActiveMessage = System.Linq.Enumerable.FirstOrDefault<ProPresenter.DO.Messages.Message>(this.Messages, (ProPresenter.DO.Messages.Message m) => m.ID == global::ProPresenter.DO.Preferences.MessagesPreferences.Settings.SelectedMessageID) ?? System.Linq.Enumerable.FirstOrDefault<ProPresenter.DO.Messages.Message>(this.Messages);
        // When the collection reports a location change, SelectedMessage is reset to the first
        // message; the string argument is not used.
        this.Messages.LocationChanged += delegate(string p)
        {
            this.SelectedMessage = this.Messages == null ? null : System.Linq.Enumerable.FirstOrDefault<ProPresenter.DO.Messages.Message>(this.Messages);
        };
    }
    private void LoadTransition()
    {
        var globalMessageTransition = global::ProPresenter.DO.Preferences.App.Settings.GlobalMessageTransition;
        // The saved transition is a serialized string. When it is missing, the data vault's cut
        // transition is used; if transitions are not loaded either, SelectedTransition becomes
        // null and nothing is activated.
        Pro.DO.Transitions.TransitionParameters transition = globalMessageTransition == null ? null : global::Pro.DO.Transitions.TransitionHelper.ToTransition(globalMessageTransition);
        // Assigning through the property also writes the manager and re-saves the preference.
        this.SelectedTransition = transition ?? global::ProPresenter.DO.DataVault.Transitions?.CutTransition.LoadParameters();
        if(this.SelectedTransition != default(Pro.DO.Transitions.TransitionParameters))
        {
            this.TransitionHandler.ActivateTransition(this.SelectedTransition);
        }
        // Whenever the handler finalizes a transition, that transition becomes the selected one,
        // and the setter passes it to both the manager and preferences.
        this.TransitionHandler.TransitionFinalized += delegate(Pro.DO.Transitions.TransitionParameters t)
        {
            this.SelectedTransition = t;
        };
    }
    private void LoadAvailableTokens()
    {
        // Cleared first so that reruns triggered by DefaultTokens rebuild the list instead of
        // appending duplicates. The order is one TextToken per default entry, then the clock token
        // last; for example, two defaults give three tokens.
        this.AvailableTokens.Clear();
        global::ProPresenter.DO.Preferences.MessagesPreferences.Settings.DefaultTokens.ForEach(delegate(ProPresenter.DO.Messages.MessageTextData t)
        {
            this.AvailableTokens.Add(new ProPresenter.DO.Messages.TextToken(t));
        });
        this.AvailableTokens.Add(new ProPresenter.DO.Messages.ClockToken());
    }
    private void HookupLinkedProperties()
    {
        // Each call pairs a source property name with a property of this class that
        // RaiseLinkedValues raises. Text and SelectedTemplate keep their names, while TimeToRemove
        // or ClearType on the active message surface as DismissalLabel.
        base.LinkProperties("MessagesTransition", "SelectedTransition", null);
        base.LinkProperties(new string[] { "TimeToRemove", "ClearType" }, "DismissalLabel", null);
        base.LinkProperties("Text", "Text", null);
        base.LinkProperties("SelectedTemplate", "SelectedTemplate", null);
        // A DefaultTokens change reported to RaiseLinkedValues is linked to rerunning
        // LoadAvailableTokens rather than to a property name.
        base.LinkAction("DefaultTokens", new System.Action(this.LoadAvailableTokens), null);
        global::ProPresenter.DO.Preferences.MessagesPreferences.Settings.PropertyChanged += base.RaiseLinkedValues;
        // When no timer document or timer list is loaded, no hook is attached and Timers is never
        // re-raised.
        if(global::ProPresenter.DO.DataVault.TimerDocument?.Timers != null)
        {
            global::ProPresenter.DO.DataVault.TimerDocument.Timers.CollectionChanged += (s, e) =>
            {
                this.OnPropertyChanged("Timers");
            };
        }
    }
    private void OnShowMessageCommand()
    {
        // Both show and hide act on ActiveMessage, which their CanExecute checks require to be
        // non-null, and then publish the matching state analytics event.
        this._service.TriggerMessage(this.ActiveMessage);
        global::ProPresenter.DO.Analytics.MessagesStateEvent.Publish(ProPresenter.DO.Analytics.MessageState.Show);
    }
    private void OnHideMessageCommand()
    {
        this._service.ClearMessage(this.ActiveMessage);
        global::ProPresenter.DO.Analytics.MessagesStateEvent.Publish(ProPresenter.DO.Analytics.MessageState.Hide);
    }
    private void OnAddMessageCommand()
    {
        this.RenameNextItem = true;
        // The localized base name is made unique against the existing message names by
        // DuplicateName.
        ProPresenter.DO.Messages.Message message = this.Messages.AddNewMessage(Pro.Common.Strings.StringExtensions.DuplicateName<string>(Pro.Localization.LocalizedStrings.Get("MESSAGES_WINDOW_NEW_MESSAGE_name", new object[0]), System.Linq.Enumerable.Select(this.Messages, m => m.Name), s => s), false);
        // The new message inherits the current template, which is the previously active message's
        // template or the fallback, before it becomes active itself.
        message.SelectedTemplate = this.SelectedTemplate;
        this.ActiveMessage = message;
        global::ProPresenter.DO.Analytics.MessagesCreateEvent.Publish();
    }
    private void OnSelectTemplateCommand(ProPresenter.DO.Themes.TemplateSlide template)
    {
        // With no active message, the choice is kept in _fallbackTemplate, so it shows as
        // SelectedTemplate and is copied into the next message added.
        if(this.ActiveMessage != null)
        {
            this.ActiveMessage.SelectedTemplate = template;
        }
        else
        {
            this._fallbackTemplate = template;
        }
        this.OnPropertyChanged("SelectedTemplate");
        global::ProPresenter.DO.Analytics.MessagesEditEvent.Publish(ProPresenter.DO.Analytics.MessageEditAction.Template);
    }
    private void OnClearAllMessagesCommand()
    {
        this._service.ClearMessages();
    }
    private void OnClearSelectedMessagesCommand()
    {
        // Works from a copy of the on-screen list, so clearing messages during the loop does not
        // change what is being iterated. Each on-screen message whose ID appears in the selection
        // is cleared one at a time.
        ProPresenter.DO.Messages.Message[] activeMessages = System.Linq.Enumerable.ToArray(this.ActiveMessages);
        for(int i = 0; i < activeMessages.Length; i++)
        {
            ProPresenter.DO.Messages.Message activeMessage = activeMessages[i];
            if(System.Linq.Enumerable.Any<ProPresenter.DO.Messages.Message>(this.SelectedMessages, (ProPresenter.DO.Messages.Message m) => m.ID == activeMessage.ID))
            {
                this._service.ClearMessage(activeMessage);
            }
        }
    }
    private void OnSetMessageClearTypeCommand(ProPresenter.DO.Messages.MessageClearType clearType)
    {
        this.ActiveMessage.ClearType = clearType;
        // Manual and timer-driven dismissal set TimeToRemove to -1 seconds, while AfterTime keeps
        // whatever delay was already there. GetDismissalLabel ignores TimeToRemove for the first
        // two types.
        if(clearType == ProPresenter.DO.Messages.MessageClearType.Manual || clearType == ProPresenter.DO.Messages.MessageClearType.AfterTimerExpire)
        {
            this.ActiveMessage.TimeToRemove = Pro.Common.Time.TimeSlice.FromSeconds(-1.0);
        }
        global::ProPresenter.DO.Analytics.MessagesEditEvent.Publish(ProPresenter.DO.Analytics.MessageEditAction.RemovalTime);
    }
    private void OnSetMessageClearTimeCommand(Pro.Common.Time.TimeSlice time)
    {
        // Picking a delay implies timed dismissal, so ClearType is forced to AfterTime. For
        // example, choosing 15 seconds gives TimeToRemove of 15 s and a label built from 15.
        this.ActiveMessage.TimeToRemove = time;
        this.ActiveMessage.ClearType = ProPresenter.DO.Messages.MessageClearType.AfterTime;
        global::ProPresenter.DO.Analytics.MessagesEditEvent.Publish(ProPresenter.DO.Analytics.MessageEditAction.RemovalTime);
    }
    private void OnTriggerTime(ProPresenter.DO.Timer.TimerData timer, ProPresenter.DO.Actions.TimerActionType timerActionType)
    {
        this._service.TriggerTimerAction(timer, timerActionType, false);
    }
    private void OpenNetworkMessages()
    {
        // The port is looked up from the connected port of the static server state handler, which
        // AssignServerStateHandler has to have set before this runs.
        int port = global::ProPresenter.DO.Preferences.Network.Settings.GetPort(_serverStateHandler.State.ConnectedPort);
        // With networking enabled, the messages page built from the host name and port is started
        // through ProcessHelper. Otherwise an OK-only alert is shown and nothing is opened.
        if(global::ProPresenter.DO.Preferences.Network.Settings.EnableNetwork)
        {
            Pro.Common.Utility.ProcessHelper.StartProcess(string.Format(NetworkMessagesURLFormat, System.Net.Dns.GetHostName(), port), null);
            return;
        }
        string title = Pro.Localization.LocalizedStrings.Get("MESSAGES_WINDOW_NETWORK_ALERT_title", new object[0]);
        string label = Pro.Localization.LocalizedStrings.Get("MESSAGES_WINDOW_NETWORK_ALERT_label", new object[0]);
        Pro.UI.DialogService.MessageDialogService.ShowDialog<Pro.UI.DialogService.DefaultButtons>(title, label, Pro.UI.DialogService.DefaultButtons.OK, Pro.UI.DialogService.DefaultButtons.OK, null, null);
    }
    private void OnDocumentChangedStarted(bool isTokens)
    {
        // Opens an undo commit tagged as either a token change or a text change.
        // OnDocumentChangedEnded closes it, so the view pairs the two commands around each edit.
        this.Messages.UndoStack.BeginCommit(Pro.Common.Components.Reversibility.TaggedUndoActionExtensions.ToAction<ProPresenter.DO.UndoActionTypes>(isTokens ? ProPresenter.DO.UndoActionTypes.DocumentTokensChanged : ProPresenter.DO.UndoActionTypes.DocumentTextChanged, false));
    }
    private void OnDocumentChangedEnded(bool autoFinalize)
    {
        // Closes the commit opened by OnDocumentChangedStarted; autoFinalize is passed straight to
        // EndCommit.
        this.Messages.UndoStack.EndCommit(null, null, autoFinalize);
    }
    private string GetDismissalLabel()
    {
        // Returns null with no active message. Any clear type other than the three handled below
        // reaches the NotSupportedException.
        if(this.ActiveMessage == null)
        {
            return null;
        }
        switch(this.ActiveMessage.ClearType)
        {
            case ProPresenter.DO.Messages.MessageClearType.Manual:
            {
                return Pro.Localization.LocalizedStrings.Get("MESSAGES_WINDOW_DISMISS_OPTION_MANUAL_title", new object[0]);
            }
            case ProPresenter.DO.Messages.MessageClearType.AfterTimerExpire:
            {
                return Pro.Localization.LocalizedStrings.Get("MESSAGES_WINDOW_DISMISS_OPTION_AFTER_TIMER_EXPIRES_title", new object[0]);
            }
            case ProPresenter.DO.Messages.MessageClearType.AfterTime:
            {
                // The seconds are passed as the format argument; for example, a TimeToRemove of 30
                // s passes 30.0.
                double totalSeconds = this.ActiveMessage.TimeToRemove.TotalSeconds;
                return Pro.Localization.LocalizedStrings.Get("MESSAGES_WINDOW_DISMISS_OPTION_AFTER_TIME_label", new object[]
                {
                    totalSeconds
                });
            }
        }
        throw new System.NotSupportedException();
    }
    internal static void AssignServerStateHandler(global::ProPresenter.Controller.NetworkAPI.Receive.ServerStateHandler serverStateHandler)
    {
        // The field is static, so one handler is shared by every instance; OpenNetworkMessages
        // reads it.
        _serverStateHandler = serverStateHandler;
    }
    private static global::ProPresenter.Controller.NetworkAPI.Receive.ServerStateHandler _serverStateHandler;

    private void OnCutCommand()
    {
        // Copy runs first, while the selected messages are still in Messages, because copying
        // orders them by their index in that list.
        this.OnCopyCommand();
        this.OnDeleteCommand();
    }
    private void OnCopyCommand()
    {
        // Orders the selection by position in Messages, so the clipboard follows list order rather
        // than selection order. For example, selecting the items at indexes 5 and then 2 copies 2
        // then 5.
        System.Linq.IOrderedEnumerable<ProPresenter.DO.Messages.Message> orderedMessages = System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.ToArray(this.SelectedMessages), (ProPresenter.DO.Messages.Message m) => this.Messages.IndexOf(m));
        if(System.Linq.Enumerable.Any(orderedMessages))
        {
            ProPresenter.UI.ClipboardManagerHelper.CopyFromCollection<ProPresenter.DO.Messages.Message>(orderedMessages);
        }
    }
    private void OnPasteCommand()
    {
        // Pasted items go right after the selected message lowest in the list, or after the active
        // message when nothing is selected. For example, a selection at indexes 1 and 4 gives
        // insertIndex 5.
        ProPresenter.DO.Messages.Message anchorMessage = System.Linq.Enumerable.LastOrDefault(System.Linq.Enumerable.OrderBy(this.SelectedMessages, (ProPresenter.DO.Messages.Message s) => this.Messages.IndexOf(s))) ?? this.ActiveMessage;
        int insertIndex = this.Messages.IndexOf(anchorMessage) + 1;
        System.Collections.Generic.IEnumerable<ProPresenter.DO.Messages.Message> pastedMessages = ProPresenter.UI.ClipboardManagerHelper.PasteIntoCollection<ProPresenter.DO.Messages.MessageCollection, ProPresenter.DO.Messages.Message>(this.Messages, insertIndex);
        // The pasted items replace the selection, and they are added in list order.
        this.SelectedMessages.Clear();
        Pro.Common.Collections.CollectionExtensions.AddRange<ProPresenter.DO.Messages.Message>(this.SelectedMessages, System.Linq.Enumerable.Where(this.Messages, (ProPresenter.DO.Messages.Message m) => System.Linq.Enumerable.Contains(pastedMessages, m)), true);
    }
    private void OnDuplicateCommand()
    {
        // Duplicating copies the selection and then pastes it right after the lowest selected
        // message.
        this.OnCopyCommand();
        this.OnPasteCommand();
    }
    private void OnDeleteCommand()
    {
        // Iterates a copy of the selection, and after each removal the message above the removed
        // one becomes active. For example, deleting index 3 activates the message now at index 2.
        // Deleting index 0 gives -1, for which ElementAtOrDefault returns null, so the first
        // message is used.
        foreach(ProPresenter.DO.Messages.Message message in System.Linq.Enumerable.ToArray(this.SelectedMessages))
        {
            int previousIndex = this.Messages.IndexOf(message) - 1;
            this.Messages.RemoveMessage(message);
            this.ActiveMessage = System.Linq.Enumerable.ElementAtOrDefault(this.Messages, previousIndex) ?? System.Linq.Enumerable.FirstOrDefault(this.Messages);
        }
        global::ProPresenter.DO.Analytics.MessagesDeleteEvent.Publish();
    }
    private void OnAddTokenCommand(Pro.DO.Token.TokenBase token)
    {
        this.AddToken(token);
        // Only text and timer tokens publish an edit event; a clock token or any other type is
        // added without one.
        ProPresenter.DO.Analytics.MessageEditAction? editAction = null;
        if(token is ProPresenter.DO.Messages.TextToken)
        {
            editAction = ProPresenter.DO.Analytics.MessageEditAction.TextToken;
        }
        else if(token is ProPresenter.DO.Messages.TimerToken)
        {
            editAction = ProPresenter.DO.Analytics.MessageEditAction.TimerToken;
        }
        if(editAction.HasValue)
        {
            global::ProPresenter.DO.Analytics.MessagesEditEvent.Publish(editAction.Value);
        }
    }
    private void OnAddCustomTokenCommand(string name)
    {
        // The typed name becomes a TextToken whose second value is an empty string.
        this.AddToken(new ProPresenter.DO.Messages.TextToken(new ProPresenter.DO.Messages.MessageTextData(name, string.Empty)));
        global::ProPresenter.DO.Analytics.MessagesEditEvent.Publish(ProPresenter.DO.Analytics.MessageEditAction.CustomToken);
    }
    private void AddToken(Pro.DO.Token.TokenBase token)
    {
        // The index places the token after all current content by adding the text length to the
        // existing token count. For example, text of 12 characters with 2 tokens gives index 14.
        token.Index = this.ActiveMessage.Text.Length + this.ActiveMessage.Tokens.Count;
        this.ActiveMessage.Tokens.Add(token);
    }
}
}
