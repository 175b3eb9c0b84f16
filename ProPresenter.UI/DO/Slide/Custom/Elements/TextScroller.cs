/*
 * Keeps the scrolling options of a text element and makes each change undoable without being a
 * ReversibleObject itself. Every setter goes through the private Change, which sets the field with
 * SetValue. When SetValue reports a change, Change records an undo that sets the old value back
 * and a redo that sets the new one, on the owner's undo stack.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using ProPresenter.DO.Slide.Custom.Elements.Scrollers;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>The scrolling settings of a text element; changes go on its element's undo stack.</summary>
    public class TextScroller : NotifyPropertyChangedBase, ITextScroller
    {
        /// <summary>
        /// Must not be null, because UndoStack reads through it on each change. The scroller
        /// therefore follows whatever stack the owner has at that moment.
        /// </summary>
        private readonly SlideElement _owner;
        private bool _shouldScrollText;
        private double _scrollRate = 5;
        private bool _shouldRepeat;
        private double _repeatDistance;
        private ScrollingType _scrollDirection = ScrollingType.Rightward;
        private bool _startsOffScreen;
        private double _fadeLeft;
        private double _fadeRight;

        public TextScroller(SlideElement owner)
        {
            _owner = owner;
        }

        [JsonIgnore]
        public UndoStack UndoStack => _owner.UndoStack;

        public bool ShouldScrollText { get => _shouldScrollText; set => Change(ref _shouldScrollText, value, v => ShouldScrollText = v); }
        public double ScrollRate { get => _scrollRate; set => Change(ref _scrollRate, value, v => ScrollRate = v); }
        public bool ShouldRepeat { get => _shouldRepeat; set => Change(ref _shouldRepeat, value, v => ShouldRepeat = v); }
        public double RepeatDistance { get => _repeatDistance; set => Change(ref _repeatDistance, value, v => RepeatDistance = v); }
        public ScrollingType ScrollDirection { get => _scrollDirection; set => Change(ref _scrollDirection, value, v => ScrollDirection = v); }
        public bool StartsOffScreen { get => _startsOffScreen; set => Change(ref _startsOffScreen, value, v => StartsOffScreen = v); }
        public double FadeLeft { get => _fadeLeft; set => Change(ref _fadeLeft, value, v => FadeLeft = v); }
        public double FadeRight { get => _fadeRight; set => Change(ref _fadeRight, value, v => FadeRight = v); }

        private void Change<T>(ref T field, T value, Action<T> apply, [CallerMemberName] string propertyName = null)
        {
            // Taken before SetValue overwrites the field. For example, setting ScrollRate from 5
            // to 8 records an undo to 5 and a redo to 8.
            var old = field;
            if (SetValue(propertyName, ref field, value))
            {
                // With no undo stack the value still changes, just without a record.
                UndoStack?.Record(() => apply(old), () => apply(value));
            }
        }
    }
}
