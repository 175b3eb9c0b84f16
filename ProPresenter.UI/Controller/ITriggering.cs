namespace ProPresenter.Controller
{
    /// <summary>
    /// What can be triggered on the controller. Each area adds its members in ITriggering.&lt;Area&gt;.cs.
    /// </summary>
    public partial interface ITriggering
    {
    }
}
