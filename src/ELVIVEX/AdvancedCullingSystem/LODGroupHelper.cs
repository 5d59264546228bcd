/*
 * Extension helpers that walk every renderer of every LOD level to count, or detect, the renderers
 * a caller-supplied predicate accepts; a renderer listed in several levels is checked once per
 * level.
 */
using System;
using UnityEngine;

namespace ELVIVEX.AdvancedCullingSystem
{
    public static class LODGroupHelper
    {
        public static int Count(this LODGroup group, Func<Renderer, bool> filter)
        {
            return Count(group.GetLODs(), filter);
        }

        public static int Count(this LOD[] lods, Func<Renderer, bool> filter)
        {
            int count = 0;
            for(int lodIndex = 0; lodIndex < lods.Length; lodIndex++)
            {
                Renderer[] renderers = lods[lodIndex].renderers;
                foreach(Renderer renderer in renderers)
                {
                    // Empty renderer slots are never counted and never reach the filter.
                    if(renderer == null)
                        continue;

                    if(filter(renderer))
                        count++;
                }
            }
            return count;
        }

        public static bool ContainsAny(this LOD[] lods, Func<Renderer, bool> filter)
        {
            for(int lodIndex = 0; lodIndex < lods.Length; lodIndex++)
            {
                Renderer[] renderers = lods[lodIndex].renderers;
                foreach(Renderer renderer in renderers)
                {
                    // There is no null check here, so the filter may receive null renderers; the
                    // search returns on the first match.
                    if(filter(renderer))
                        return true;
                }
            }
            return false;
        }
    }
}
