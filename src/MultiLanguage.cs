/*
 * Maps fifteen languages to short string keys in both directions and picks the starting language
 * for a procedure. The two dictionaries are written out by hand and must stay mirror images of
 * each other. A new enum value needs an entry in both, or HasLanguage and the lookups will
 * disagree. Keys use the default case-sensitive comparer, so "en-us" does not match "EN-US".
 */
using System.Collections.Generic;
using SELVEVIK.Data;
using SELVEVIK.Static;
using Object = UnityEngine.Object;

public static class MultiLanguage
{
    public enum Language
    {
        ENGLISH_US,
        ENGLISH_GB,
        FRENCH,
        ITALIAN,
        GERMAN,
        SPANISH_ES,
        SPANISH_MX,
        PORTUGUESE_PT,
        PORTUGUESE_BR,
        JAPANESE,
        KOREAN,
        CHINESE_CN,
        CHINESE_HK,
        RUSSIAN,
        INDONESIAN
    }

    public static Dictionary<string, Language> KeyToLanguage { get; } = new Dictionary<string, Language>()
    {
        {"EN-US", Language.ENGLISH_US},
        {"EN-GB", Language.ENGLISH_GB},
        {"FR", Language.FRENCH},
        {"IT", Language.ITALIAN},
        {"DE", Language.GERMAN},
        {"ES-ES", Language.SPANISH_ES},
        {"ES-MX", Language.SPANISH_MX},
        {"PT-PT", Language.PORTUGUESE_PT},
        {"PT-BR", Language.PORTUGUESE_BR},
        {"JP", Language.JAPANESE},
        {"KR", Language.KOREAN},
        {"CN-CN", Language.CHINESE_CN},
        {"CN-HK", Language.CHINESE_HK},
        {"RU", Language.RUSSIAN},
        {"ID-ID", Language.INDONESIAN}
    };
    
    public static Dictionary<Language, string> LanguageToKey { get; } = new Dictionary<Language, string>()
    {
        {Language.ENGLISH_US, "EN-US"},
        {Language.ENGLISH_GB, "EN-GB"},
        {Language.FRENCH, "FR"},
        {Language.ITALIAN, "IT"},
        {Language.GERMAN, "DE"},
        {Language.SPANISH_ES, "ES-ES"},
        {Language.SPANISH_MX, "ES-MX"},
        {Language.PORTUGUESE_PT, "PT-PT"},
        {Language.PORTUGUESE_BR, "PT-BR"},
        {Language.JAPANESE, "JP"},
        {Language.KOREAN, "KR"},
        {Language.CHINESE_CN, "CN-CN"},
        {Language.CHINESE_HK, "CN-HK"},
        {Language.RUSSIAN, "RU"},
        {Language.INDONESIAN, "ID-ID"} 
    };


    /// <summary>
    /// Both overloads only check whether the matching dictionary holds the key.
    /// </summary>
    public static bool HasLanguage(string key) => KeyToLanguage.ContainsKey(key);
    public static bool HasLanguage(Language key) => LanguageToKey.ContainsKey(key);
    /// <summary>
    /// Tries the user's preferred key first, but only when availableLanguages is given and contains
    /// it. Next comes the procedure's default key, and ENGLISH_US is the final fallback. Example:
    /// preferred "FR" with available ["FR","DE"] gives FRENCH. With available null, a default of
    /// "DE" gives GERMAN, and an unknown default gives ENGLISH_US.
    /// </summary>
    public static Language GetInitialLanguage(Procedure procedure, List<string> availableLanguages = null)
    {
        if(availableLanguages != null && KeyToLanguage.ContainsKey(ApplicationConfig.ActiveUser.PreferredLanguage) && availableLanguages.Contains(ApplicationConfig.ActiveUser.PreferredLanguage))
        {
            return KeyToLanguage[ApplicationConfig.ActiveUser.PreferredLanguage];
        }

        if(KeyToLanguage.ContainsKey(procedure.DefaultLanguage))
        {
            return KeyToLanguage[procedure.DefaultLanguage];
        }

        return Language.ENGLISH_US;
    }
}
