namespace Localization
{
	public static class LocalizationExtensions
	{
		/// <summary>
		/// Fills the {name} placeholder of a localized text, e.g. "Step {step}" with step 2 gives
		/// "Step 2".
		/// </summary>
		public static string WithParam(this string text, string name, object value)
		{
			return text.Replace("{" + name + "}", value != null ? value.ToString() : string.Empty);
		}
	}
}
