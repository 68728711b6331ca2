/*
 * Contract for a store that is started with Go and then polled through IsReady.
 */
namespace Ixrito.ResourceManagement
{
    public interface IObjectStore
    {
        void Go();
        bool IsReady();
    }
}
