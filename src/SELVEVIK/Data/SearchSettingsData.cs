/*
 * Search settings: word separator, multi-word search, and contextual filtering, on by default.
 */
using System;

namespace SELVEVIK.Data
{
    [Serializable]
    public class SearchSettingsData
    {
        public char Separator;
        public bool IsSearchMultipleWords;
        public bool IsContextualFilteringEnabled = true;
    }
}
