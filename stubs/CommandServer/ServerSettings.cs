// Stand-in for the command server's settings (the real command server is not here).
using System;

namespace CommandServer
{
    /// <summary>
    /// What the command server tells the connected phone.
    /// </summary>
    public class ServerSettings
    {
        public Guid InstanceId { get; set; }
        public Version Version { get; set; }
        public bool FullWidth { get; set; }
        public string PromoCode { get; set; }
        public TrackerSettings Tracker { get; set; }
    }
}
