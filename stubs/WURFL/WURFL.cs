// Stand-in for the WURFL device library, which no package registry serves here: the members the
// blog calls, over a device file of our own (user agents and their capabilities).
namespace WURFL
{
    public enum MatchMode
    {
        Accuracy,
        Performance
    }

    public interface IDevice
    {
        string NormalizedUserAgent { get; }
        string GetCapability(string name);
    }

    public interface IWURFLManager
    {
        IDevice GetDeviceForRequest(string userAgent, MatchMode matchMode);
    }
}
