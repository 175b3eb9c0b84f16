using ProPresenter.DO.OutputConfiguration;

namespace ProPresenter.ViewModels
{
	public class RemoveScreenOperation : IRemoveScreenOperation
	{
		private readonly IRemoveScreenValidator _validator;

		public RemoveScreenOperation(IRemoveScreenValidator validator = null)
		{
			_validator = validator;
		}

		/// <summary>
		/// Executes the operation: removes the specified screen if it is valid and possible.
		/// </summary>
		/// <param name="target">The target <see cref="ScreenArrangementBase"/>.</param>
		/// <param name="newSelection">Out: The new screen to be selected after the target has been deleted.</param>
		/// <returns>
		/// A boolean value indicating whether removing was successful.
		/// </returns>
		/// <remarks>
		/// This method is the combination of validating that removing is valid, determining what to select instead, and carrying out the removal.
		/// </remarks>
		public bool Execute(ScreenArrangementBase target, ScreenArrangementCollectionBase collection, out ScreenArrangementBase newSelection)
		{
			newSelection = null;

			if (_validator != null && !_validator.CanRemoveScreen(target))
			{
				return false;
			}

			if (target.ScreenTargetType == ScreenTargetType.Video
				|| collection.Count > 1)
			{
				newSelection = collection.GetPrevious(target) ?? collection.GetNext(target);

				collection.RemoveScreen(target);

				return true;
			}

			return false;
		}
	}
}
