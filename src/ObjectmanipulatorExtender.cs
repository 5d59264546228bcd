/*
 * Passes manipulation start and end from an ObjectManipulator to the active main menu control as
 * its manipulated state; when no manipulator is assigned, the one on this object is used.
 */
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine;

public class ObjectmanipulatorExtender : MonoBehaviour
{
    public bool UpdateActiveMainMenu = true;
    


    public ObjectManipulator ObjectManipulatorRef;

    // Start is called before the first frame update
    void Start()
    {
        if(!ObjectManipulatorRef)
        {
            ObjectManipulatorRef = GetComponent<ObjectManipulator>();
        }

        // Listeners are added once in Start, so changing UpdateActiveMainMenu later has no effect.
        if (ObjectManipulatorRef && UpdateActiveMainMenu)
        {
            ObjectManipulatorRef.OnManipulationStarted.AddListener((data)=> {
                    ArStandaloneAppManager.ActiveMainMenuControl.SetIsManipulatedState(true, true);
            });

            ObjectManipulatorRef.OnManipulationEnded.AddListener((data)=> {
                ArStandaloneAppManager.ActiveMainMenuControl.SetIsManipulatedState(false);
            });
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
