namespace ProPresenter.ViewModels.Editor
{
    public partial class TextInspectorVM
    {
        /// <summary>Whether the copy and paste text style controls show: while a presentation's slides are edited.</summary>
        public bool ShowTextStyleControls => EditMode == DO.EditMode.Edit;
    }
}
