/*
 * A singleton that assembles the scene's options menu entries. Each Add method pairs a label with
 * an action through AddOption. The VR and AR entries relabel themselves from the runtime XR
 * manager's state events. The knowledge-base entry closes the procedure and unloads this scene's
 * content in a fixed order before returning to the knowledge base.
 */
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using MaterialUI;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using SELVEVIK.VirtualRooms;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using Frontline.ScriptableData.Events;

namespace SELVEVIK
{
    public class SetOptions : MonoBehaviour
    {
        public static SetOptions Instance;
        MaterialUI.MaterialDropdown dropdown;
        public Managers.Panelmanager.Panel QualitySettingsObject;
        public Managers.Panelmanager.Panel MouseSettingsObject;
        public PlayAnim catalogObject;
        public PlayAnim RecordingObject;
        List<OptionData> origOptions;

        [HideInInspector] public OptionData resetSceneOption;
        [HideInInspector] public OptionData PartsCatalogOption;
        [HideInInspector] public OptionData toggleTooltipOption;
        [HideInInspector] public OptionData toggleTTSOption;
        [HideInInspector] public OptionData virtualRoomOption;

        [SerializeField] private ScriptableEventInvoker closeProcedureEvent;
        private void Awake()
        {
            // The first instance wins. A later one only logs a warning and does not replace
            // Instance.
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Debug.LogWarning("SetOptions already exists");
            }
        }
        // Start is called before the first frame update
        void Start()
        {
            SetList();
        }

        void SetList()
        {
        }
        void AddVR()
        {
            // The label starts from the current VR state and is rewritten on each OnVrEventBool
            // state, so it also follows VR toggles made elsewhere.
            var VROption = AddOption(GetVROptionLabel(RuntimeXrManager.Instance.IsVrActive), 
                () => {
                    // Toggles every XR manager, iterating over an array copy of the list.
                    System.Array.ForEach(RuntimeXrManager.AllXrManagers.ToArray(), (xrManager) => xrManager.ToggleVrState());
                }
            );
            RuntimeXrManager.Instance.OnVrEventBool.AddListener((state) =>
            {
                VROption.text = GetVROptionLabel(state);
            });
        }
        void AddAR()
        {
            var AROption = AddOption(GetAROptionLabel(RuntimeXrManager.Instance.IsArActive),
                () => {
                    // Works like the VR entry, but it iterates the live list with List.ForEach and
                    // calls the AR toggle.
                    RuntimeXrManager.AllXrManagers.ForEach((xrManager) => xrManager.ToggleArState());
                }
            );
            RuntimeXrManager.Instance.OnArEventBool.AddListener((state) =>
            {
                AROption.text = GetAROptionLabel(state);
            });
        }

        void AddVirtualRoom()
        {
            virtualRoomOption = AddOption("Create Virtual Room",
                () => {
                    VirtualRoomsUIManager.Instance.vroomMan.ToggleRoom();
                }
            );
        }
        void AddRemoteSupportOpen()
        {
            AddOption("RemoteSupport",
                () => {
                    RemoteConnectionInterface.OpenRemoteSupportMenu();
                }
            );
        }

        void AddDynamicContentQuit()
        {
            System.Action optAction;
            // A scene that is not in the build settings has a negative build index. In that case
            // the unload callback is raised instead of unloading this scene through SceneManager.
            if (this.gameObject.scene.buildIndex < 0)
            {
                optAction = () => Functions.OnUnloadData?.Invoke();
            } else
            {
                optAction = () => SceneManager.UnloadSceneAsync(this.gameObject.scene);
            }

            AddOption("Back to KnowledgeBase",
                () => {
                    // Order of steps: close the procedure, clear both procedure references, turn
                    // AR off, remove snackbars, signal the 3D close, unload, then press the
                    // knowledge-base button.
                    closeProcedureEvent.Invoke();
                    ApplicationConfig.LoadedProcedure = null;
                    ApplicationConfig.ActiveProcedure = null;
                    RuntimeXrManager.AllXrManagers.ForEach((xrManager) =>
                        // Deactivate everything except the remote support 
                        {
                            // With no active support room, every XR manager turns AR off. With
                            // one, only managers in this scene do, so the support session's
                            // manager is left as it is.
                            if (ApplicationConfig.activeSupportRoom == null || xrManager.gameObject.scene == this.gameObject.scene)
                            {
                                xrManager.SetArState(false);
                            }
                        }
                    );
                    var snackbarAnimations = UnityEngine.Object.FindObjectsOfType<SnackbarAnimator>();

                    if (snackbarAnimations != null)
                    {
                        // Destroy remaining snacks when we close knowledge base procedure
                        snackbarAnimations.ToList().ForEach((snackbarAnimator) =>
                        {
                            Object.Destroy(snackbarAnimator.gameObject);
                        });
                    }
                    ApplicationConfig.InvokeOn3DClose();
                    optAction();
                    // The button is looked up by object name. If it is absent only an error is
                    // logged, and by then the unload has already started.
                    if (GameObject.Find("Knowledge base") != null)
                    {
                        GameObject.Find("Knowledge base").GetComponent<Button>().onClick?.Invoke();
                    } else
                    {
                        Debug.LogError("The gameobject 'Knowledge base' isnt exist in the hierarchy!");
                    }
                }
                );
        }

        OptionData AddOption(string label, System.Action action)
        {
            Debug.LogError("DEPRECATED");
            return null;
        }

        public void ShowOption(OptionData option, bool show)
        {
            Debug.LogError("DEPRECATED");
        }

        /// <summary>
        /// True gives the shutdown label, and false gives the start label.
        /// </summary>
        internal static string GetVROptionLabel(bool IsVRActive)
        {
            return IsVRActive ? "Shutdown VR" : "Start VR";
        }

        internal static string GetAROptionLabel(bool IsARActive)
        {
            return IsARActive ? "Shutdown AR" : "Start AR";
        }
    }
}
