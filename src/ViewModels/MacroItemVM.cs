/*
 * Wraps a macro for display, passing name and color through to it and raising change notifications
 * when the macro, its action list or calendar events change. Property links map source property
 * names to this object's properties, and RaiseLinkedValues is attached to the macro and to each
 * calendar event's Main so their changes flow through those links. A validator checks the macro's
 * actions to produce the warning text.
 */
using System.Linq;
using System.Windows.Media;
using Pro.Common.Collections;
using Pro.Common.Components;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Macros;
using ProPresenter.DO.Calendar;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    public class MacroItemVM : LinkedNotifyPropertyChangedBase, IMacroItemVM
    {
        #region Private Fields

        private string _warningToolTip;

	    private IActionValidator _actionValidator;

        private bool _isTriggering;

        private readonly EventCalendar _events;

        #endregion Private Fields

        #region Public Properties

        public ProPresenterMacro Macro { get; }

		public string Name
		{
			get { return this.Macro.Name; }
			set { this.Macro.Name = value; }
		}

        public Color Color { get { return Macro.Color; } set { Macro.Color = value; } }

        public bool TriggerOnStartup
        {
            get { return Macro.TriggerOnStartup; }
        }

        public bool IsValid => Macro.IsValid;

	    public string WarningMessage
        {
            get { return _warningToolTip; }
            private set { this.SetValue(nameof(WarningMessage), ref _warningToolTip, value); }
        }

        public bool IsTriggering
        {
            get { return _isTriggering; }
            set { SetValue(nameof(IsTriggering), ref _isTriggering, value); }
        }

        /// <summary>
        /// Returns a fresh array snapshot each call; the Actions handler in the constructor signals
        /// when it may differ.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IScrimSource> ScrimItems => Macro.Actions.OfType<IScrimSource>().ToArray();

        /// <summary>
        /// Matches by macro ID; a null calendar, Main or TargetMacro counts as no match, giving
        /// false.
        /// </summary>
        public bool IsSetToTriggerInCalendar => _events?.Any(m => m.Main?.TargetMacro?.ID == Macro.ID) ?? false;

        #endregion Public Properties

        #region Ctor

        public MacroItemVM(ProPresenterMacro macro, IActionValidator actionValidator = null, EventCalendar events = null)
		{
            this.Macro = macro;

            Macro.Actions.CollectionChanged += (s, e) => OnPropertyChanged(nameof(ScrimItems));
            
            _actionValidator = actionValidator ?? new ActionValidator();

            // The shared calendar may itself be null, so subscriptions below are guarded.
            _events = events ?? DataVault.Calendar;

            LinkProperties(nameof(Name), nameof(this.Macro.Name));
            LinkProperties(nameof(Color), nameof(Macro.Color));
            // TargetMacro changes arrive from event Mains, which are subscribed to
            // RaiseLinkedValues further down.
            LinkProperties("TargetMacro", nameof(IsSetToTriggerInCalendar));
            LinkProperties(nameof(TriggerOnStartup), nameof(TriggerOnStartup));

            // The warning is recomputed before IsValid is raised so listeners reading both see
            // matching values.
            LinkAction(nameof(IsValid), () =>
            {
                UpdateWarningMessage();
                OnPropertyChanged(nameof(IsValid));
            });

            Macro.PropertyChanged += RaiseLinkedValues;

            // No change has fired yet, so the initial warning is computed here.
            UpdateWarningMessage();

            if (_events != null)
            {
                _events.CollectionChanged += (s, e) =>
                {
                    // Removed events are unsubscribed so they stop triggering notifications here.
                    e.OldItems?.OfType<EventCollection>().ForEach(m => m.Main.PropertyChanged -= RaiseLinkedValues);

                    e.NewItems?.OfType<EventCollection>().ForEach(m => m.Main.PropertyChanged += RaiseLinkedValues);
                };

                // Events already in the calendar are subscribed, since the collection handler only
                // sees later changes.
                _events.ForEach(m => m.Main.PropertyChanged += RaiseLinkedValues);
            }
        }

        #endregion Ctor

        #region Private Methods

        private void UpdateWarningMessage()
        {
            _actionValidator.Validate(Macro.Actions, out var message);
            WarningMessage = message;
        }

        #endregion Private Methods
    }
}
