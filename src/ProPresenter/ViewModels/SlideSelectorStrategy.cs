/*
 * Collects the custom slides that the current selection refers to, based on which inline editor is
 * active in the main layout. Any other view, or the immersive editor outside slide mode, yields an
 * empty array.
 */
using ProPresenter.DO.Slide.Custom;
using ProPresenter.UI;
using ProPresenter.UI.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace ProPresenter.ViewModels
{
	public class SlideSelectorStrategy : ISlideSelectorStrategy
	{
		private IMainLayoutVM _mainLayoutVM;

		public SlideSelectorStrategy(IMainLayoutVM mainLayoutVM)
		{
			_mainLayoutVM = mainLayoutVM;
		}

		public IEnumerable<CustomSlide> GetSelectedSlides()
		{
			switch (_mainLayoutVM.ActiveInlineView)
			{
				case InlineType.PresentationEditor:
				case InlineType.MessagesPresentationEditor:
					// Maps each selected menu item to its action's slide and drops slides that are
					// not CustomSlide. Distinct then collapses items that point at the same slide.
					return _mainLayoutVM.PresentationVM.CustomSlideMenuVM.SelectedSlides.Select(s => s.Source.SlideAction.Slide).OfType<CustomSlide>().Distinct();
				case InlineType.ImmersiveSlideEditor:
					if (_mainLayoutVM.PresentationEditorVM.EditMode != DO.EditMode.Slides)
					{
						return System.Array.Empty<CustomSlide>();
					}
					// ToArray takes a snapshot of the editor's current selection.
					return _mainLayoutVM.PresentationEditorVM.SelectedSlides.ToArray();
				default:
					return System.Array.Empty<CustomSlide>();
			}
		}
	}
}
