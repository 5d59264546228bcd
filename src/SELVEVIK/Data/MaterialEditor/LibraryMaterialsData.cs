/*
 * Serializable store of library materials as nested dictionaries, mapping an outer string key to
 * an inner map of string keys to LocalMaterialData.
 */
using System;
using System.Collections.Generic;

namespace SELVEVIK.Data.MaterialEditor
{
    [Serializable]
    public class LibraryMaterialsData
    {
        public Dictionary<string, Dictionary<string, LocalMaterialData>> LibraryMaterialsDictionary = new Dictionary<string, Dictionary<string, LocalMaterialData>>();
    }
}
