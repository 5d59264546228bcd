/*
 * Flips a shared flag that marks the recording panel open when the toggle key goes down this frame
 * while the radial menu key is held.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

public class RecordingManager : SingletonMonoBehavior<RecordingManager>
{

	[SerializeField]
	private ScriptableVariable<bool> isRecordingPanelOpen;



	public void onRecordingPanelToggle()
	{
		isRecordingPanelOpen.Value = !isRecordingPanelOpen.Value;
	}

	
	void Update()
    {
        if (!HotkeyManager.IsKey(HotKey.RadialMenu))
            return;
        
        if (HotkeyManager.IsKeyDown(HotKey.ToggleRecordingPanel))
		{
			onRecordingPanelToggle();
		}
	    

    }

}
