/*
 * Static counters for the current run, shared across the game. Clear sets both back to zero.
 */
namespace Gameplay
{
    public static class SessionInfo
    {
        public static uint animalsOnScreen = 0;
        public static uint animalsKilled = 0;

        public static void Clear()
        {
            animalsOnScreen = 0;
            animalsKilled = 0;
        }
    }
}
