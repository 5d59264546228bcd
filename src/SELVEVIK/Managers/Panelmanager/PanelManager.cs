/*
 * Keeps a history list of opened panels and reports through onPanelHistoryAvailable whether it
 * holds any entries. AddPanelHistory pushes a panel, CloseLastPanel closes the newest one, and
 * OnClosedPanel drops a panel that was closed elsewhere. Instance is set only in Start.
 */
using UnityEngine;
using System.Collections.Generic;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;
using UnityEngine.Events;

namespace SELVEVIK.Managers.Panelmanager  {
	public class PanelManager : MonoBehaviour {
		public static PanelManager Instance;
		public List<Panel> PanelsHistory = new List<Panel>();
		public List<Panel> Panels = new List<Panel>();
		
		public UnityEventBool onPanelHistoryAvailable;

		// Use this for initialization
		void Start()
		{
			Instance = this;
		}

		// Update is called once per frame
		void Update ()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				
			}
		}

		/// <summary>
		/// The event fires true only when the list goes from empty to one entry, and the same panel
		/// can be added more than once.
		/// </summary>
		public void AddPanelHistory(Panel Panel) {
			
			PanelsHistory.Add(Panel);
			if (PanelsHistory.Count == 1)
			{
				onPanelHistoryAvailable?.Invoke(true);
			}
		}

		public void CloseLastPanel()
		{
			if (PanelsHistory.Count > 0) {
				
				// A destroyed entry fails this Unity object test and is dropped without calling
				// ClosePanel.
				if (PanelsHistory[PanelsHistory.Count - 1])
				{
					PanelsHistory[PanelsHistory.Count - 1].ClosePanel();
					
					if (PanelsHistory.Count > 0 && !PanelsHistory[PanelsHistory.Count - 1].AddToHistory)
					{
						// we dont want to keep Panel that dont need to be in history
						PanelsHistory.RemoveAt(PanelsHistory.Count - 1);
					}
				}
				else
				{
					PanelsHistory.RemoveAt(PanelsHistory.Count - 1);
				}
				
				if (PanelsHistory.Count == 0)
				{
					onPanelHistoryAvailable?.Invoke(false);
				}
			}
		}

		public void OnClosedPanel(Panel p)
		{
			// Searching from the end removes only the newest matching entry, and false fires
			// whenever the list is empty afterwards, even if p was not in it.
			for (int i = PanelsHistory.Count - 1; i >= 0; i--) {
				if (p == PanelsHistory[i])
				{
					PanelsHistory.RemoveAt(i);
					break;
				}
			}
			
			if (PanelsHistory.Count == 0)
			{
				onPanelHistoryAvailable?.Invoke(false);
			}
		}

		public void CloseAllPanels()
		{
			for (int i = PanelsHistory .Count - 1; i >= 0; i--) {
				PanelsHistory[i].ClosePanel();
			}
		}

		public void ResetAllPanels()
		{
			if (!SubSystemsManager.HasInstance || SubSystemsManager.Instance.Devices.Value == null)
				return;

			// Custom buttons that are on but not on by default are turned off, then every panel in
			// Panels is closed, not just those in the history.
			foreach(Device device in SubSystemsManager.Instance.Devices.Value)
			{
				// turn off all buttons that are on
				foreach (var button in device.CustomButtons)
				{
					if (button.DefaultOn == false && button.IsOn)
					{
						device.TurnOffCustomButton(button);
					}
				}
			}
			
			foreach (Panel panel in Panels)
			{
				panel.ClosePanel();
			}
		}
	}
}
