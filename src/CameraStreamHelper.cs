#if (UNITY_IOS && !UNITY_EDITOR) || (UNITY_IOS && UNITY_EDITOR)
#endif
using Cysharp.Threading.Tasks;
using FM.LiveSwitch;
using FM.LiveSwitch.Vp8;
using FM.LiveSwitch.Yuv;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Invoker = FM.LiveSwitch.Invoker;


public class CameraStreamHelper : MonoBehaviour
{
	public CameraStreamHelper()
	{
	}
}
