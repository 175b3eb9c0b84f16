/*
 * Lists a fixed set of action types and starts a copy drag of the selected one while the left
 * button is held. Closing only hides the window, so it can be shown again.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Pro.DO.Triggering;

namespace ProPresenter.UI
{
    /// <summary>The kinds of action, dragged from here onto slides and macros (which make the action); it hides on close.</summary>
    public partial class ActionPaletteWindow : Window
    {
        public ActionPaletteWindow()
        {
            InitializeComponent();
            // This array sets the palette's contents and order; a type not listed here can't be
            // dragged from the palette.
            DataContext = new[] { ActionType.Clear, ActionType.ClearGroup, ActionType.StageLayout, ActionType.SlideDestination, ActionType.Timer, ActionType.Message,
                ActionType.Prop, ActionType.Playlist, ActionType.Communication, ActionType.AudioLook, ActionType.AudioInput, ActionType.Macro };
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && Kinds.SelectedItem is ActionType type)
            {
                // The data is a one-element ActionType array under that array type's format.
                // DoDragDrop blocks until the drop ends.
                DragDrop.DoDragDrop(Kinds, new DataObject(typeof(ActionType[]), new[] { type }), DragDropEffects.Copy);
            }
        }
    }
}
