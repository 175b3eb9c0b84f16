using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Common.Utility;
using Pro.UI.Controls;
using ProPresenter.DO.Actions;

namespace ProPresenter.DO.ClearGroups
{
    /// <summary>
    /// A named set of layers to clear and timelines to stop at once, with its icon; its edits go on its collection's undo stack.
    /// </summary>
    [JsonConverter(typeof(ClearGroupJsonConverter))]
    public partial class ClearGroup : ReversibleObject, ICloneable
    {
        private object _icon;

        public ClearGroup(string name = null)
            : this(new ClearGroupData { Name = name })
        {
        }

        public ClearGroup(ClearGroupData data)
        {
            Data = data;
        }

        /// <summary>The stored form.</summary>
        public ClearGroupData Data { get; }

        public string Name
        {
            get => Data.Name;
            set => Set(Data.Name, value, v => Data.Name = v);
        }

        /// <summary>The layers the group clears.</summary>
        public IReadOnlyList<ClearType> ClearTargets => Data.ClearTargets;

        /// <summary>The destinations whose timelines the group stops.</summary>
        public IReadOnlyList<OutputDestination> TimelineTargets => Data.TimelineTargets;

        /// <summary>Whether clearing the presentation lets the next trigger go on to the following slide.</summary>
        public bool ClearNextSlide
        {
            get => Data.ClearNextSlide;
            set => Set(Data.ClearNextSlide, value, v => Data.ClearNextSlide = v);
        }

        public bool IsHiddenInPreview
        {
            get => Data.IsHiddenInPreview;
            set => Set(Data.IsHiddenInPreview, value, v => Data.IsHiddenInPreview = v);
        }

        public ImageType ImageType
        {
            get => Data.ImageType;
            set => Set(Data.ImageType, value, v => Data.ImageType = v);
        }

        /// <summary>The custom icon; null for a built-in one.</summary>
        public BitmapSource Icon
        {
            get => (BitmapSource)(_icon ??= Data.IconData == null ? null : ImageHelper.ToBitmapSource(Data.IconData));
            set
            {
                var old = Icon;
                _icon = value;
                Data.IconData = value == null ? null : ImageHelper.ToPngBytes(value);
                OnPropertyChanged(nameof(Icon));
                UndoStack?.Record(() => Icon = old, () => Icon = value);
            }
        }

        public bool IsIconTinted
        {
            get => Data.IsIconTinted;
            set => Set(Data.IsIconTinted, value, v => Data.IsIconTinted = v);
        }

        public Color IconTint
        {
            get => Color.FromArgb((byte)(Data.IconTint >> 24), (byte)(Data.IconTint >> 16), (byte)(Data.IconTint >> 8), (byte)Data.IconTint);
            set => Set(Data.IconTint, (uint)value.A << 24 | (uint)value.R << 16 | (uint)value.G << 8 | value.B, v => Data.IconTint = v);
        }

        /// <summary>The colour the icon is drawn in: the tint when tinted, white otherwise.</summary>
        public Color IconFill => IsIconTinted ? IconTint : Colors.White;

        public void ToggleClearTarget(ClearType target)
        {
            if (!Data.ClearTargets.Remove(target))
            {
                Data.ClearTargets.Add(target);
            }
            OnPropertyChanged(nameof(ClearTargets));
            UndoStack?.Record(() => ToggleClearTarget(target), () => ToggleClearTarget(target));
        }

        public void ToggleTimelineTarget(OutputDestination target)
        {
            if (!Data.TimelineTargets.Remove(target))
            {
                Data.TimelineTargets.Add(target);
            }
            OnPropertyChanged(nameof(TimelineTargets));
            UndoStack?.Record(() => ToggleTimelineTarget(target), () => ToggleTimelineTarget(target));
        }

        /// <summary>A copy with the same name, targets and icon.</summary>
        public ClearGroup Clone() => new ClearGroup(Data.Clone());

        object ICloneable.Clone() => Clone();

        private void Set<T>(T current, T value, Action<T> store, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(current, value))
            {
                store(value);
                OnPropertyChanged(propertyName);
                UndoStack?.Record(() => Set(value, current, store, propertyName), () => Set(current, value, store, propertyName));
            }
        }
    }
}
