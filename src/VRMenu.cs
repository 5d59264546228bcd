/*
 * The first opening activates the subsystems content through the incremental helper; all other
 * calls just set it active or inactive.
 */
using UnityEngine;
using SELVEVIK.Tools;

public class VRMenu : MonoBehaviour
{
	[SerializeField] private GameObject subSystemsContent;

	bool wasSubSystemsOpened = false;
	
	public void SetSubsystemsContent(bool state)
	{
		if (state && !wasSubSystemsOpened)
		{
			Functions.instance.SetGameObjectActiveIncremental(subSystemsContent);
			wasSubSystemsOpened = true;
		}
		else
		{
			subSystemsContent.SetActive(state);
		}
	}

}
