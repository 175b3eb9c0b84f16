using Pro.Common.Components.Reversibility;

namespace ProPresenter.DO
{
    /// <summary>ToAction for the files that import ProPresenter.DO without the reversibility namespace.</summary>
    public static class UndoActionTypesExtensions
    {
        public static UndoAction ToAction(this UndoActionTypes type, bool isHidden = false) => TaggedUndoActionExtensions.ToAction(type, isHidden);
    }
}
