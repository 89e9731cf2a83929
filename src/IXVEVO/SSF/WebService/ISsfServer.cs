/*
 * Start and Stop contract for the web service host.
 */
namespace IXVEVO.SSF.WebService
{
    public interface ISsfServer
    {
        void Start();
        void Stop();
    }
}
