/*
 * Contract for a service that returns the selected parts as a string-keyed map of GameObjects.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData.Services
{
    public interface IPartsSelectedService
    {
        Dictionary<string, GameObject> GetSelectedParts();
    }
}
