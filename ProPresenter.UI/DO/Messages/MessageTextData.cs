/*
 * Bindable name and text pair; the constructor sets the fields directly, so creating one raises no
 * change, while later edits through the properties do.
 */
using Pro.Common.Components;

namespace ProPresenter.DO.Messages
{
    /// <summary>A named text token's name and the text it shows.</summary>
    public class MessageTextData : NotifyPropertyChangedBase
    {
        private string _name;
        private string _text;

        public MessageTextData(string name, string text)
        {
            _name = name;
            _text = text;
        }

        public string Name
        {
            get => _name;
            set => SetValue(ref _name, value, nameof(Name));
        }

        public string Text
        {
            get => _text;
            set => SetValue(ref _text, value, nameof(Text));
        }
    }
}
