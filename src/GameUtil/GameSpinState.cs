/*
 * Lists the spin states a game can be in.
 */
namespace GameUtil
{
    public enum GameSpinState
    {
        /// <summary>
        /// NONE means neither a session nor a spin is running.
        /// </summary>
        NONE,
        SESSION,
        SPINNING
    }
}
