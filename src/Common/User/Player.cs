using GalnoRex;

namespace Common.User
{
    /// <summary>
    /// The signed-in player. The state is empty while nobody is signed in.
    /// </summary>
    public class Player
    {
        public Player()
        {
            PlayerState = new PlayerStateVO();
        }

        public PlayerStateVO PlayerState { get; set; }
    }
}
