using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Pro.Common.Collections;
using Pro.Editor;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Themes;

namespace ProPresenter.DO.Masks
{
    /// <summary>The masks a screen look can lay over a screen, each a slide; changes go on its undo stack.</summary>
    public class MaskCollection : ReversibleObservableCollection<SlideCue>, ICutPasteCollection<SlideCue>, IClipboardTarget<SlideCue>
    {
        /// <summary>Pastes copies of the masks (their slides copied too, with IDs of their own) at the index.</summary>
        public IEnumerable<SlideCue> Paste(IEnumerable<SlideCue> data, int index) => this.PasteCopies(data, index);

        /// <summary>Removes the masks, but never the last one.</summary>
        public void RemoveRange(IEnumerable<SlideCue> masks)
        {
            foreach (var mask in masks.ToList().Where(m => Count > 1))
            {
                Remove(mask);
            }
        }

        /// <summary>Adds a blank mask at the end.</summary>
        public SlideCue Add() => Insert(Count, null);

        /// <summary>Inserts a mask at the index: a copy of the template's slide, or a blank slide.</summary>
        public SlideCue Insert(int index, TemplateSlide template)
        {
            var slide = template == null
                ? new CustomSlide()
                : JsonSerializer.Deserialize<CustomSlide>(JsonSerializer.Serialize<CustomSlide>(template));
            slide.ID = Guid.NewGuid();
            var mask = new SlideCue { Name = Pro.Common.Strings.StringExtensions.DuplicateName("Mask", this, m => m.Name) };
            mask.SlideAction.Slide = slide;
            Insert(Math.Max(0, Math.Min(index, Count)), mask);
            return mask;
        }
    }
}
