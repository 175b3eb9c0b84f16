using System;
using System.Collections.Generic;
using System.Linq;
using Pro.Common.Time;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Slide;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        /// <summary>When the slide on screen was last shown.</summary>
        public DateTime SlideShownAt { get; private set; }

        /// <summary>The enabled slides of the item (or presentation) on screen, in the order they play.</summary>
        public List<ArrangedCue> ActiveItemSlides
        {
            get
            {
                var item = ActiveSlideParent as IDocumentCue ?? ActivePlaylistItem as IDocumentCue;
                var presentation = ActiveSlidePresentation ?? ActiveSlide?.Source.ParentPresentation;
                var arrangement = item?.DocumentAction?.ActiveArrangement ?? presentation?.ActiveArrangement ?? presentation?.DefaultArrangement;
                return arrangement?.ArrangedCues.Where(c => c.Source.IsEnabled).ToList() ?? new List<ArrangedCue>();
            }
        }

        /// <summary>The slide on screen, or the one after it for FollowingSlide.</summary>
        public ArrangedCue LinkedSlide(SlideTargetSourceMode target)
        {
            if (target != SlideTargetSourceMode.FollowingSlide)
            {
                return ActiveSlide;
            }
            var slides = ActiveItemSlides;
            var index = slides.FindIndex(c => c.Source == ActiveSlide?.Source);
            return index < 0 ? null : slides.ElementAtOrDefault(index + 1);
        }

        /// <summary>The slide went out: the slide layer shows, for each element with a text link, its linked object's text now.</summary>
        public void ShowLinkedTexts(SlideBase slide)
        {
            SlideShownAt = Clock.Now();
            var linked = (slide as CustomSlide)?.Elements.OfType<ClosedBezierPath>().Where(p => p.TextLink.IsEnabled);
            ProCore.SetSlideLayerTexts(linked?.ToDictionary(p => p.ID, p => p.TextLink.LinkedObject.GetText()) ?? new Dictionary<Guid, string>());
        }
    }
}
