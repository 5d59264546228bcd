using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI; 
using SELVEVIK.Tools;
namespace SELVEVIK.Managers.Panelmanager {
	using PlayAnim = SELVEVIK.Tools.PlayAnim;
	public class Panel : MonoBehaviour
	{
		[SerializeField]
		bool isPanelOpen = false;
		
		public bool IsPanelOpen => isPanelOpen;

		public bool AddToHistory = false;

		public UnityEvent OnOpen;
		public UnityEvent OnClose;
		public UnityEvent OnCancelEvent;
		// Moved from the global Panel (src/Panel.cs), which is left out: PanelManager raises it.
		public UnityEvent OnFocusEvent;

		public int PosToKeep;
		public bool ChangePos = false;

		public PanelManager PanelManagerInstance;

		public bool UsePlayAnim = false;
		public PlayAnim PlayAnimObject;

		/// Prevents duplicate calls to OnClosed for when instant UI and animated UI need to close together, prevents unity events being fired multiple times.
		public bool preventDuplicateCbs;

		/// <summary>
		/// Automatically sets the alpha, blocksRaycasts and interaction bool on the canvas group if one attached
		/// </summary>
		public bool autoSetCanvasGroup = false;
		CanvasGroup canvasGroup;

		/// <summary>
		/// Looked up lazily, so the canvas group is found even if the panel opens before Start
		/// runs.
		/// </summary>
		private CanvasGroup CanvasGroup{
			get{
				if (canvasGroup == null)
				{
					TryGetComponent(out canvasGroup);
				}
				
				return canvasGroup;
			}
		}

		public void SetState(bool state) {
			Debug.Log("Panel SetState is " + state);
			if (state) {
				OpenPanel();
			} else {
				ClosePanel();
			}
		}

		public void Toggle(){
			if(IsPanelOpen)
				ClosePanel();
			else
				OpenPanel();
		}

		public virtual void Start()
		{
			CheckSetPanelHistory();

			// setup initial state		
		    if (!PlayAnimObject) {
				PlayAnimObject = transform.GetComponent<SELVEVIK.Tools.PlayAnim>();
			}

			TryGetComponent(out canvasGroup);

			if(canvasGroup && autoSetCanvasGroup){
				// With autoSetCanvasGroup on, the open flag comes from the current alpha and
				// overrides the serialized value.
				isPanelOpen = canvasGroup.alpha > 0;
			}
		}

		void CheckSetPanelHistory()
		{
			if (!PanelManagerInstance) {
				PanelManagerInstance = PanelManager.Instance;
			}
		}

		public virtual void OpenPanel()
		{
			// Opening is idempotent, so a panel is added to the history at most once per open.
			if (isPanelOpen)
			{
				// if panel is already open do nothing
				return;
			}
			
			if (!PanelManagerInstance) {
				CheckSetPanelHistory();
			}

			if (AddToHistory && PanelManagerInstance) {
				// Skipped while PanelManager.Instance is not set yet.
				PanelManagerInstance.AddPanelHistory(this);
			}

			isPanelOpen = true;

			if (UsePlayAnim)
			{
				if(PlayAnimObject) {
					// Animations cannot run on an inactive object, so their callbacks are raised
					// directly to keep listeners in sync.
					if(gameObject.activeInHierarchy)
						PlayAnimObject.open();
					else{
						PlayAnimObject.OnOpen.Invoke();
						PlayAnimObject.OnOpenDone.Invoke();
					} 
				}
			}

			if (autoSetCanvasGroup && CanvasGroup != null)
			{
				CanvasGroup.alpha = 1;
				CanvasGroup.blocksRaycasts = true;
				CanvasGroup.interactable = true;
			}

			if (ChangePos)
			{
				SetChieldIndexFromLast();
			}

			// If an OnOpen listener throws, the error is logged and the layout rebuild still
			// happens.
			try{
				OnOpen.Invoke();
			}catch(Exception ex){
				Debug.LogError(ex);
			}
			ForceRebultUI();
		}

		public void ForceRebultUI(){
			RectTransform rt = GetComponent<RectTransform>();
			if(rt!=null)
				LayoutRebuilder.ForceRebuildLayoutImmediate(rt);
		}

		public virtual void ClosePanel() {
			ClosePanel(true);
		}

		public virtual void ClosePanel(bool cb) {
			if (!isPanelOpen)
				return;

			// The early return above means this is always true at this point, so the
			// preventDuplicateCbs test never blocks the callback.
			bool wasPanelOpen = isPanelOpen;

			CheckSetPanelHistory();
			if (AddToHistory && PanelManagerInstance) {
				PanelManagerInstance.OnClosedPanel(this);
			}
			isPanelOpen = false;

			if (UsePlayAnim) {
				if(PlayAnimObject) {
					if(gameObject.activeInHierarchy)
						PlayAnimObject.Close();
					else{
						PlayAnimObject.OnClose.Invoke();
						PlayAnimObject.OnCloseDone.Invoke();
					}
				}
			}

			if (autoSetCanvasGroup && CanvasGroup != null)
			{
				CanvasGroup.alpha = 0;
				CanvasGroup.blocksRaycasts = false;
				CanvasGroup.interactable = false;
			}

			if (cb && (!preventDuplicateCbs || wasPanelOpen))OnClose.Invoke();
		}

		public void SetChieldIndexFromLast() {
			if(ChangePos)
				transform.SetSiblingIndex(transform.parent.childCount - PosToKeep);
		}
		
		public void OnCancel() {
			OnCancelEvent.Invoke();
		}

		public void OnFocus() {
			OnFocusEvent.Invoke();
		}
	}
}
