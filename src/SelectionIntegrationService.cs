/*
 * Wraps the ShowInPartsListManager instance in an Option and passes the LocateSelection request on
 * to it through Option.Do.
 */
using Frontline.ScriptableData;
using Frontline.ScriptableData.Services;
using JetBrains.Annotations;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Tools;
using UnityEngine;

[CreateAssetMenu (
    fileName = "Selection Integration Service",
    menuName = "Scriptable Data/Services/Selection Integration Service"
)]
public class SelectionIntegrationService : Frontline.ScriptableData.SelectionIntegrationService {
    public override void LocateSelection () {
        ValidateInstance ().Do (instance => {
            instance.LocateSelection ();
        });
    }

    /// <summary>
    /// The returned manager becomes an Option through an implicit conversion, since the return
    /// types differ.
    /// </summary>
    private Option<ShowInPartsListManager> ValidateInstance () {
        return ShowInPartsListManager.Instance;
    }
}
