/*
 * Holds the device identifier passed as remote support page data.
 */
namespace InnovationJam.UI.ScriptableData
{
    public class RemoteSupportPageData
    {
        public string DeviceId;
    }
}
