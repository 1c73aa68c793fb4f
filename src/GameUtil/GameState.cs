namespace GameUtil
{
    /// <summary>
    /// Where a game is in its round. The last eight are each named by one game only.
    /// </summary>
    public enum GameState
    {
        INITIATED,
        COUNTDOWN,
        STOP_COUNTDOWN,
        STOP_BETTING,
        SPINNING,
        SHOWING_RESULT,
        NONE,
        INIT,
        STOP,
        OFF,
        PENDING,
        NULL,
        WAITING,
        UNINITIALIZED
    }
}
