/*
 * Drives a quick-edit prompt for the custom slide of one arranged cue. Edit stores the cue, its
 * presentation and the sizes, then shows the prompt. The bound properties read the slide through
 * the stored cue, and the break command splits the slide's text at a character index. Edit must
 * run first, because Slide, BackgroundColor and TextElements read the cue with no null check.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Pro.Common.Components;
using Pro.Common.Mathematics;
using Pro.UI.Components;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
	public class QuickEditVM : LinkedNotifyPropertyChangedBase, IQuickEditVM
	{
		/// <summary>
		/// Enlarges the given container size by half, so a 400x300 container becomes 600x450.
		/// </summary>
		private const double SizeScalar = 1.5;

		private readonly IQuickEditPrompt _prompt;

		private CustomPresentation _presentation;

		private ArrangedCue _cue;

		public Vector2<double> TargetContainerSize { get; private set; }

		public Vector2<double> RenderSize { get; private set; }

		/// <summary>
		/// Divides the slide size by the enlarged container size, one component at a time.
		/// </summary>
		public Vector2<double> ScaleRatio => Slide.Size.ComponentwiseQuotient(TargetContainerSize);

		public Color BackgroundColor
		{
			get
			{
				// Uses the slide colour first, then the presentation colour, then black.
				if (Slide.UseBackgroundColor)
				{
					return Slide.BackgroundColor;
				}
				if (_cue.Source.ParentPresentation.UseBackgroundColor)
				{
					return _cue.Source.ParentPresentation.BackgroundColor;
				}
				return Colors.Black;
			}
		}

		public IEnumerable<ClosedBezierPath> TextElements => GetTextElements(Slide);

		/// <summary>
		/// Builds a new command on each read. It can run only after Edit has stored a cue and a
		/// custom presentation.
		/// </summary>
		public ICommand<(ClosedBezierPath element, int charIndex)> BreakToNewSlideCommand => new RelayCommand<(ClosedBezierPath, int)>(OnBreakToNewSlideCommand, ((ClosedBezierPath element, int charIndex) p) => _presentation != null && _cue != null);

		internal CustomSlide Slide => _cue.Source.SlideAction.Slide as CustomSlide;

		public QuickEditVM(IQuickEditPrompt prompt = null)
		{
			// When no prompt is passed in, one is built around this view model.
			_prompt = prompt ?? new QuickEditPrompt(this);
		}

		public bool CanEdit(CustomSlide slide)
		{
			if (slide != null)
			{
				return GetTextElements(slide).Any();
			}
			return false;
		}

		public void Edit(ArrangedCue cue, Vector2<double> position, Vector2<double> containerSize, Vector2<double> renderSize)
		{
			if (cue == null)
			{
				return;
			}
			// Null when the parent presentation is not a CustomPresentation, which turns off the
			// break command.
			_presentation = cue.Source.ParentPresentation as CustomPresentation;
			_cue = cue;
			TargetContainerSize = containerSize * SizeScalar;
			RenderSize = renderSize;
			_prompt.Show(position);
		}

		public void HideQuickEditWindow()
		{
			_prompt.Hide();
		}

		private void OnBreakToNewSlideCommand((ClosedBezierPath element, int charIndex) param)
		{
			_presentation.BreakSlideDocument(_cue.Source, param.charIndex, param.element, true);
		}

		private IEnumerable<ClosedBezierPath> GetTextElements(CustomSlide slide)
		{
			// Keeps closed paths whose geometry is overridden or whose text has content. A null
			// Text counts as having no text.
			return from e in slide.Elements.OfType<ClosedBezierPath>()
				where e.AdditionalInfo.HasFlag(AdditionalInfo.OverriddenGeometry) || (e.Text?.HasText).GetValueOrDefault()
				select e;
		}
	}
}
