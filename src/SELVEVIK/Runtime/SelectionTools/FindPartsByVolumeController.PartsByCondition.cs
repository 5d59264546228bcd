using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static SELVEVIK.FunctionalPatterns.Option;

namespace SELVEVIK.Runtime.SelectionTools
{
    public partial class FindPartsByVolumeController
    {
        /// <summary>
        /// The ids of the parts whose bounding-box volume meets the condition, as SelectParts takes
        /// them; a part the service has no id for is left out.
        /// </summary>
        private IEnumerable<string> GetPartsByCondition(IEnumerable<GameObject> gameObjects, Func<float, bool> condition)
        {
            return gameObjects
                .Where(gameObject => CheckVolume(gameObject, condition))
                .Bind(interactableObjectsIntegrationService.GetId);
        }
    }
}
