using System;

namespace Pro.UI.DialogService
{
    /// <summary>What a message dialog shows: its title, message and buttons.</summary>
    public class MessageDialogRequest
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string Details { get; set; }

        public Enum[] Buttons { get; set; }

        public Enum DefaultButton { get; set; }

        public object Owner { get; set; }
    }
}
