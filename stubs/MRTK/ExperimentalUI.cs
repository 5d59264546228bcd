// Stand-in for the Mixed Reality Toolkit's experimental UI (Microsoft.MixedReality.Toolkit.Experimental.UI):
// the system keyboard component (no keyboard is shown) and the TextMesh Pro input field it types into.
using TMPro;
using UnityEngine;

namespace Microsoft.MixedReality.Toolkit.Experimental.UI
{
    public class MixedRealityKeyboard : MonoBehaviour
    {
    }

    /// <summary>A TextMesh Pro input field that a mixed reality keyboard types into: the field itself.</summary>
    public class MRTKTMPInputField : TMP_InputField
    {
    }
}
