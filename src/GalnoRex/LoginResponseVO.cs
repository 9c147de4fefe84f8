namespace GalnoRex
{
    /// <summary>
    /// The server's answer to a login or registration: the session token for later requests and
    /// the player's state.
    /// </summary>
    public class LoginResponseVO
    {
        public string token;
        public PlayerStateVO player;
    }
}
