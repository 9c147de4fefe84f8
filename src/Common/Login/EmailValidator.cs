/*
 * A TMP_InputField validator whose rule is the injected LoginController's email check, applied to
 * each text value.
 */
using GalnoRex;
using Zenject;

namespace Common.Login
{
    public class EmailValidator : TMP_InputFieldValidator
    {
        [Inject]
        private readonly LoginController _loginController;

        protected override bool CheckValidity(string input)
        {
            return _loginController.IsValidEmail(input);
        }
    }
}
