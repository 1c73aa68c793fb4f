using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class Settings : MonoBehaviour {

    // the game server as "host:httpPort:socketPort", from the GAME_SERVER environment variable;
    // unset, the client keeps the addresses written in its code
    public static string server = Environment.GetEnvironmentVariable("GAME_SERVER");

    /// <summary>
    /// For GAME_SERVER "h:81:9933", Host is "h" and Port reads the third field, 9933. A value with
    /// fewer than three fields throws when Port is read.
    /// </summary>
    public static string Host { get { return server != null ? server.Split(':')[0] : "203.0.113.10"; } }
    public static int Port { get { return server != null ? int.Parse(server.Split(':')[2]) : 9933; } }

    // points an "http://host:port/..." address of the code at the game server
    public static string Url(string url) {
        return server == null ? url : Regex.Replace(url, "^http://[^/]+/", "http://" + Host + ":" + server.Split(':')[1] + "/");
    }
}
