using Teldazo.Modules.WELSANIA;

namespace Frontline.Modules.WELSANIA
{
    /// <summary>
    /// The file version the exporter writes as the last four bytes of a twin file; the importer and
    /// the file service refuse files of a newer one.
    /// </summary>
    public static class WELSANIAExportingConstants
    {
        public const int VERSION = DigitalTwinUtils.CurrentWelsaniaVersion;
    }
}
