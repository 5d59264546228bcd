/*
 * A serializable entry holding a Name, a PipCamera field and a PipUi GameObject.
 */
using System;
using UnityEngine;

namespace SELVEVIK.RuntimeManagment.Managers
{
    [System.Serializable]
    public class PIPItem
    {
        public string Name;
        public camera PipCamera;
        public GameObject PipUi;
    }
}
