/*
 * Holds a gender pair and a set of voice identifiers. Each identifier is a locale code with its
 * hyphen removed, followed by a voice name.
 */
namespace CognitiveServicesTTS
{
    public enum Gender
    {
        Female,
        Male,
    }

    public enum VoiceName
    {
        enUSSaraNeural,
        enGBLibbyNeural,
        frFRBrigitteNeural,
        deDEElkeNeural,
        esESElviraNeural,
        esMXDaliaNeural,
        itITElsaNeural,
        ptPTFernandaNeural,
        ptBRFranciscaNeural,
        enUSJennyMultilingualNeural,
        jaJPNanamiNeural,
        koKRJiMinNeural,
        zhHKHiuGaaiNeural,
        zhCNXiaoxiaoNeural,
        ruRURussianNeural
    }
}
