/*
 * Drives a play toggle and a loader icon from shared scriptable values: the TTS playback state,
 * whether TTS is active and whether the procedure is at its end node. Start subscribes to these
 * values and to the clip-ended listener. A change of state, a change of the active flag or the end
 * of a clip redraws the whole view, while an end-node change only updates the toggle's visibility.
 * User changes to the toggle go the other way, straight into the onPlayClicked invoker.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using UnityEngine;

public class PlayTTSViewer : MonoBehaviour
{
    [SerializeField] private GameObject loaderIcon;
    [SerializeField] private FrontlineButton playToggle;
    [SerializeField] private ScriptableVariable<CloudTTSManager.TTSState> procedureButtonsState;
    [SerializeField] private ScriptableVariable<bool> isTTSActive;
    [SerializeField] private ScriptableVariable<bool> isInEndNode;
    [SerializeField] private ScriptableEventListener onClipEnded;
    [SerializeField] private ScriptableEventInvoker<bool> onPlayClicked;

    void Start()
    {
        procedureButtonsState.OnValueChanged += OnTTSStateChanged;
        isTTSActive.OnValueChanged += OnTTSActiveStateChanged;
        // onClipEnded is a listener object that takes Draw through +=, so the view also refreshes
        // when a clip finishes.
        onClipEnded += Draw;
        isInEndNode.OnValueChanged += OnEndNodeChanged;
        playToggle.onValueChanged += onPlayClicked.Invoke;
    }

    private void OnDestroy()
    {
        procedureButtonsState.OnValueChanged -= OnTTSStateChanged;
        isTTSActive.OnValueChanged -= OnTTSActiveStateChanged;
        isInEndNode.OnValueChanged -= OnEndNodeChanged;
        onClipEnded -= Draw;
    }

    private void OnEndNodeChanged(bool state)
    {
        // Sets the toggle's visibility directly, without going through Draw, using the same
        // end-node and active-flag rule that Draw applies.
        playToggle.gameObject.SetActive(state == false && isTTSActive.Value);
    }

    private void OnTTSStateChanged(CloudTTSManager.TTSState state)
    {
        Draw();
    }

    private void OnTTSActiveStateChanged(bool isActive)
    {
        Draw();
    }


    /// <summary>
    /// Recomputes everything from the current values, so it can run any number of times and in any
    /// order. Example: a Loading state with TTS active outside the end node shows a toggle that is
    /// off and not clickable, with its icon hidden and the loader visible.
    /// </summary>
    void Draw()
    {
        playToggle.gameObject.SetActive(isInEndNode.Value == false && isTTSActive.Value);
        var isPlaying = isPlayingState;
        // Setting the value without notify keeps the redraw from feeding back into onPlayClicked.
        playToggle.SetIsOnWithoutNotify(isPlaying);
        
        var loading = isLoadingState;
        playToggle.interactable = !loading;
        playToggle.iconRef.gameObject.SetActive(!loading);
        loaderIcon.SetActive(loading);
    }

    private bool isPlayingState => procedureButtonsState.Value == CloudTTSManager.TTSState.Play;
    private bool isLoadingState => procedureButtonsState.Value == CloudTTSManager.TTSState.Loading;
}
