namespace IXVEVO.SSF.WebService
{
    /// <summary>
    /// A controller answers /&lt;name&gt;/&lt;action&gt;, where the action is one of these methods. An
    /// empty action runs DefaultAction, and a void action replies with Results().
    /// </summary>
    public interface IController
    {
        void DefaultAction();
        object Results();
    }

    public interface ISoftwareController : IController
    {
    }
}
