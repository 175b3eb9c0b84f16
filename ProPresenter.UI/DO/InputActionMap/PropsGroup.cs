using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The shortcuts of the props: one PropInputAction per prop that has one.</summary>
    public class PropsGroup : InputActionGroupBase
    {
        public PropsGroup()
            : base("Props")
        {
        }
    }
}
