/*
 * Marks itself valid each time it is enabled, so its Selectables become interactable.
 */
namespace Common.Login
{
    public class ConfirmValidator : BaseValidator
    {
        private void OnEnable()
        {
            IsValid = true;
        }
    }
}
