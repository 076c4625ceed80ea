// Stand-in for the Rewired input system (an input device that cannot be had here): player 0 is a
// player who presses every button at once.
namespace Rewired
{
    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();
    }

    public class PlayerHelper
    {
        public Player GetPlayer(int playerId) => new Player();
    }

    public class Player
    {
        public bool GetButtonDown(string actionName) => true;
    }
}
