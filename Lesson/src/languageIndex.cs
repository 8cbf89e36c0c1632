/// <summary>
/// Names for the values of GlobalSettings.languageIndex (same order as GlobalSettings.LanguageCodes).
/// </summary>
public enum languageIndex
{
    english = 0,
    portuguese = 1
}
