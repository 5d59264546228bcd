#if (UNITY_IOS && !UNITY_EDITOR) || (UNITY_IOS && UNITY_EDITOR)
#endif
using Cysharp.Threading.Tasks;
using FM.LiveSwitch.Vp8;
using Microsoft.MixedReality.Toolkit.Utilities;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

public class WebCamStream : MonoBehaviour
{
	public static WebCamStream Instance;
}
