/*
 * Maps keys to UnityEvents that fire when the key is released. It also provides methods those
 * events can call, either to toggle one GameObject in Machines or to enable only a leading number
 * of them.
 */
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace SELVEVIK.Generic
{
	[System.Serializable]
	public class InputActionKey
	{
		
		public KeyCode ActiveKey;
		
		public UnityEvent OnKeyEvent;
		
		
	}
	
    
    public class InputAction : MonoBehaviour
    {
	    public InputActionKey[] ActivationKey;
	    public GameObject[] Machines;
	    public void SetToggleMachine(int machineId)
	    {
		    // An out-of-range id logs an error and leaves every machine unchanged.
		    if (machineId >= Machines.Length || machineId < 0)
		    {
			    Debug.LogError("IDIOT");
			    return;
		    }

		    Machines[machineId].SetActive(!Machines[machineId].activeSelf);
	    }
	    
	    public void SetActivemachines(int machineCount)
	    {
		    // Every machine is switched off first, so exactly the first machineCount end up
		    // active; for example, 2 enables indices 0 and 1.
		    foreach (var machine in Machines)
		    {
			    machine.SetActive(false);
		    }
		    
		    for (int i = 0; i < machineCount; i++)
		    {
			    Machines[i].SetActive(true);
		    }
		    
	    }
	    
	    // Start is called before the first frame update
	    void Start()
	    {
		    
	    }

	    // Update is called once per frame
	    void Update()
	    {
		    foreach (var VARIABLE in ActivationKey)
		    {
			    // GetKeyUp is true only on the frame the key is released, so holding a key fires
			    // its event once.
			    if (Input.GetKeyUp(VARIABLE.ActiveKey))
			    {
				    VARIABLE.OnKeyEvent.Invoke();
			    }
		    }
	    }
    }
}
