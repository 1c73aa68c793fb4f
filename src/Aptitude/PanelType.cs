/*
 * Nine panel kinds, from the lobby and login to the password and settings panels.
 */
namespace Aptitude
{
    // the panels UIManager.EnablePanel switches
    public enum PanelType
    {
        Lobby,
        Login,
        Loader,
        RetryConnection,
        NetworkError,
        Update,
        Bulletin,
        Password,
        Settings
    }
}
