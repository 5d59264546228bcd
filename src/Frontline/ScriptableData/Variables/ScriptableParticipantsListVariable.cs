/*
 * Closes ScriptableVariable over a generic List of Participant, so a variable holding the whole
 * participant list can be created as an asset.
 */
using System.Collections.Generic;
using UnityEngine;
using Frontline.ScriptableData.Variables;
using Frontline.Data;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Participants/Participants List")]
    public class ScriptableParticipantsListVariable : ScriptableVariable<List<Participant>>
    {

    }
}
