using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Language helper held by MiscManagers: formats numbers the way the current Localization language
/// writes them.
/// </summary>
public class Lang : MonoBehaviour
{
	private string _cultureLanguage;
	private CultureInfo _culture = CultureInfo.InvariantCulture;

	/// <summary>
	/// The culture is the one whose English name is the language's name ("French" gives fr);
	/// an unknown language formats with the invariant culture.
	/// </summary>
	public string FormatNumberAccordingToCulture(int number, string format)
	{
		string language = Localization.instance.currentLanguage;
		if (language != _cultureLanguage)
		{
			_cultureLanguage = language;
			_culture = Array.Find(CultureInfo.GetCultures(CultureTypes.NeutralCultures),
				c => string.Equals(c.EnglishName, language, StringComparison.OrdinalIgnoreCase)) ?? CultureInfo.InvariantCulture;
		}
		return number.ToString(format, _culture);
	}
}
