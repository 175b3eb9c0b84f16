/*
 * Stores the message transition as a serialized string; the setter only records the change and
 * does not write the settings file.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private string _globalMessageTransition;

        /// <summary>The transition of messages, as TransitionParameters.Serialize wrote it.</summary>
        public string GlobalMessageTransition
        {
            get => _globalMessageTransition;
            set => SetValue(ref _globalMessageTransition, value, nameof(GlobalMessageTransition));
        }
    }
}
