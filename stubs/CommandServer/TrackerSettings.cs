// Stand-in for the command server's tracker settings (the real command server is not here).
namespace CommandServer
{
    /// <summary>
    /// Head-tracking settings sent to the phone along with the server settings.
    /// </summary>
    public class TrackerSettings
    {
        public int Controller { get; set; }
        public bool TrackVideo { get; set; }

        public int YawSensitivity { get; set; }
        public int YawOffset { get; set; }
        public bool InvertYaw { get; set; }

        public int PitchSensitivity { get; set; }
        public int PitchOffset { get; set; }
        public bool InvertPitch { get; set; }

        public int RollSensitivity { get; set; }
        public int RollOffset { get; set; }
        public bool InvertRoll { get; set; }
    }
}
