/*
 * A TMP_InputField validator whose rule is the injected LoginController's token check, applied to
 * each text change.
 */
using GalnoRex;
using Zenject;

namespace Common.Login
{
    public class PasswordTokenValidator : TMP_InputFieldValidator
    {
        [Inject]
        private readonly LoginController _loginController;

        protected override bool CheckValidity(string input)
        {
            return _loginController.IsValidToken(input);
        }
    }
}
