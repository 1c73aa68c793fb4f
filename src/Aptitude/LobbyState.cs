/*
 * Lobby states, from login through network error to reconnecting.
 */
namespace Aptitude
{
    public enum LobbyState
    {
        LOGIN,
        LOBBY,
        IN_GAME,
        NETWORK_ERROR,
        UPDATE_PANEL,
        STOPPED,
        RECONNECTING
    }
}
