// Stand-in for the WURFL device library, which no package registry serves here: the members the
// blog calls, over a device file of our own (user agents and their capabilities).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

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

    public static class WURFLManagerBuilder
    {
        /// <summary>Loads a device file: &lt;device user_agent="…"&gt; elements holding
        /// &lt;capability name="…" value="…"/&gt;.</summary>
        public static IWURFLManager Build(string path)
        {
            return new Manager(XDocument.Load(path).Root.Elements("device").Select(d => new Device
            {
                NormalizedUserAgent = (string)d.Attribute("user_agent"),
                Capabilities = d.Elements("capability").ToDictionary(c => (string)c.Attribute("name"), c => (string)c.Attribute("value"))
            }).ToList());
        }
    }

    internal class Device : IDevice
    {
        public string NormalizedUserAgent { get; set; }
        public Dictionary<string, string> Capabilities { get; set; }

        public string GetCapability(string name)
        {
            string value;
            return Capabilities.TryGetValue(name, out value) ? value : null;
        }
    }

    /// <summary>Picks the device whose user agent shares the longest start with the request's (both
    /// modes alike); one sharing less than MinimumMatch characters (most agents share
    /// "Mozilla/5.0 (") is no match.</summary>
    internal class Manager : IWURFLManager
    {
        private const int MinimumMatch = 24;
        private readonly List<Device> _devices;

        public Manager(List<Device> devices)
        {
            _devices = devices;
        }

        public IDevice GetDeviceForRequest(string userAgent, MatchMode matchMode)
        {
            userAgent = userAgent ?? string.Empty;
            Device best = null;
            var bestLength = MinimumMatch - 1;
            foreach (var device in _devices)
            {
                var length = 0;
                while (length < userAgent.Length && length < device.NormalizedUserAgent.Length && userAgent[length] == device.NormalizedUserAgent[length])
                {
                    length++;
                }
                if (length > bestLength)
                {
                    best = device;
                    bestLength = length;
                }
            }
            return best;
        }
    }
}
