/*
 * Attaches three command properties to a Slider and hooks its thumb's drag events. Drag start runs
 * the begin command, each drag step runs the main command with the slider's current Value, and
 * drag end runs the end command. On any element other than a Slider the properties are stored but
 * do nothing. Commands are read at each event, so replacing one later needs no rehooking, and one
 * left unset is skipped.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ProPresenter.UI.Behaviors
{
    /// <summary>Turns dragging a slider's thumb into a transport's scrub: its begin command, its command with each value (0-100), its end command.</summary>
    public static class ScrubBehavior
    {
        public static readonly DependencyProperty BeginCommandProperty = DependencyProperty.RegisterAttached("BeginCommand", typeof(ICommand), typeof(ScrubBehavior), new PropertyMetadata(null, OnCommandChanged));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(ScrubBehavior), new PropertyMetadata(null, OnCommandChanged));

        public static readonly DependencyProperty EndCommandProperty = DependencyProperty.RegisterAttached("EndCommand", typeof(ICommand), typeof(ScrubBehavior), new PropertyMetadata(null, OnCommandChanged));

        public static ICommand GetBeginCommand(DependencyObject element) => (ICommand)element.GetValue(BeginCommandProperty);

        public static void SetBeginCommand(DependencyObject element, ICommand value) => element.SetValue(BeginCommandProperty, value);

        public static ICommand GetCommand(DependencyObject element) => (ICommand)element.GetValue(CommandProperty);

        public static void SetCommand(DependencyObject element, ICommand value) => element.SetValue(CommandProperty, value);

        public static ICommand GetEndCommand(DependencyObject element) => (ICommand)element.GetValue(EndCommandProperty);

        public static void SetEndCommand(DependencyObject element, ICommand value) => element.SetValue(EndCommandProperty, value);

        /// <summary>
        /// This runs for each of the three properties, so one slider can get here three times or
        /// more. Removing the handlers before adding them keeps exactly one of each; otherwise
        /// every drag step would run the command once for each property set.
        /// </summary>
        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Slider slider)
            {
                slider.RemoveHandler(Thumb.DragStartedEvent, (DragStartedEventHandler)OnDragStarted);
                slider.RemoveHandler(Thumb.DragDeltaEvent, (DragDeltaEventHandler)OnDragDelta);
                slider.RemoveHandler(Thumb.DragCompletedEvent, (DragCompletedEventHandler)OnDragCompleted);
                // Thumb drag events bubble up from the slider's thumb, so handlers added on the
                // slider get the slider as sender, which the handlers below cast to Slider.
                slider.AddHandler(Thumb.DragStartedEvent, (DragStartedEventHandler)OnDragStarted);
                slider.AddHandler(Thumb.DragDeltaEvent, (DragDeltaEventHandler)OnDragDelta);
                slider.AddHandler(Thumb.DragCompletedEvent, (DragCompletedEventHandler)OnDragCompleted);
            }
        }

        private static void OnDragStarted(object sender, DragStartedEventArgs e) => GetBeginCommand((Slider)sender)?.Execute(null);

        /// <summary>
        /// Slider's own class handler for the drag delta runs before this instance handler and has
        /// already moved Value, so the command gets the new position.
        /// </summary>
        private static void OnDragDelta(object sender, DragDeltaEventArgs e) => GetCommand((Slider)sender)?.Execute(((Slider)sender).Value);

        private static void OnDragCompleted(object sender, DragCompletedEventArgs e) => GetEndCommand((Slider)sender)?.Execute(null);
    }
}
