/*
 * Per-part options keyed by part guid: activator and breadcrumb flags, and a highlight override
 * color defaulting to Color.clear.
 */
using UnityEngine;

namespace SELVEVIK.Data
{
    public class PartOptionData
    {
        public string PartGuid = "";
        public bool CanBeActivator = true;
        public bool IsShowBreadcrumbs = true;
        public Color HighlightOverrideColor = Color.clear;
    }
}
