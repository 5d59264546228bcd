// Stand-in for RTL TextMesh Pro (RTLTMPro): the right-to-left text component. It is a TextMesh Pro
// text that holds its text as set (nothing is shaped or drawn).
using TMPro;

namespace RTLTMPro
{
    public class RTLTextMeshPro : TextMeshProUGUI
    {
    }
}
