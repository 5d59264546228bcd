using Microsoft.MixedReality.Toolkit.UI;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.Events;

public class IkExtander : MonoBehaviour
{
    public LimbIK LimbIkRef;
    public float LimbIkWeight;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Applied every frame so the weight set in the inspector overrides the solver's own
        // weight.
        LimbIkRef.GetIKSolver().SetIKPositionWeight(LimbIkWeight);
    }
}
