/*
 * Shows or hides its own GameObject as blockUIEvent reports true or false, starting hidden.
 */
using UnityEngine;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using UnityEngine.UI;

public class UIBlockerPanel : MonoBehaviour
{
     [SerializeField] private ScriptableEventListener<bool> blockUIEvent = default;

     void Start() {
        this.blockUIEvent += OnBlockUI;
        // Hiding comes after subscribing, and the handler stays subscribed while the object is
        // inactive, so the event can show the panel again.
        this.gameObject.SetActive(false);
    }

    private void OnDestroy () {
        this.blockUIEvent -= OnBlockUI;
    }

    private void OnBlockUI(bool value) {
        this.gameObject.SetActive(value);
    }
}
