namespace Aptitude
{
    /// <summary>
    /// The terminal's settings as the server sends them at login: deviceType "D", "P", "M" or "MP"
    /// (desktop or mobile, P for printing) and spinType "2" for short rounds, else long.
    /// </summary>
    public class DeviceConfig
    {
        public string deviceType;
        public string spinType;
    }
}
