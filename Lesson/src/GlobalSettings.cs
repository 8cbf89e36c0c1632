/*
 * Holds static app settings: a raw app name lazily loaded from a text resource, a composed app
 * name, version numbers, language options and flags. The raw name stays cached after the first
 * load until Reset clears it.
 */
using UnityEngine;
using System;

public static class GlobalSettings
{

    public static readonly string posSufix = string.Empty;
    private static string sulfix = "Apk";
    private static string myRawName = string.Empty;

    public static string rawAppName
    {
        get
        {
            // An empty cache means nothing is loaded yet. If the resource is missing, empty is
            // returned, and the next read tries to load it again.
            if (myRawName == string.Empty)
            {
                var appConfig = ZalreviaResources.Load<TextAsset>("Config/AppConfig");

                if (appConfig == null)
                    return string.Empty;
                else
                    myRawName = appConfig.text.Trim();

            }
            return myRawName;
        }
    }
	public static string appDisplayName = string.Empty;

	/// <summary>
	/// Rebuilt on each read from the raw name, followed by sulfix and posSufix.
	/// </summary>
	public static string appName { get { return GlobalSettings.rawAppName + sulfix + posSufix; } }

    public static readonly int macroVersion = 1;
    public static readonly int microVersion = 0;
    public static readonly string miniVersion = "a1";
    public static readonly string shelfVersion = "1.0";

    public static int languageIndex = 1;
    public static int[] supportedLanguages = new int[] { 0, 1 }; 
    public static bool allowInAppPurchaseMessage = true;
	public static bool indiVersion = false;

    public static readonly bool checkSecurity = false;
    public static string[] LanguageCodes = new string[3] { "EN", "PT", "ES" };

    public static void Reset()
    {
        myRawName = string.Empty;
    }

}
