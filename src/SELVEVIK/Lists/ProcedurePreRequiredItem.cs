/*
 * One row in the prerequisite list, holding the procedure it stands for and its index in the
 * owning list.
 */
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Lists
{
    using Procedure = SELVEVIK.Data.Procedure;
    public class ProcedurePreRequiredItem : MonoBehaviour
    {
        public Text PreRequiredName;
        public int ListId;

        public ProcedurePreRequiredList ListManager;
        public Procedure ProcedureRef;

        public void Init(string procedureName, int id, Procedure procedure)
        {
            ListId                  = id;
            PreRequiredName.text = procedureName;
            ProcedureRef            = procedure;
        }

        /// <summary>
        /// ListId must match the item's position in AllPreRequiredItems, because removal goes by
        /// that index.
        /// </summary>
        public void OnRemove() { ListManager.RemovePreRequired(ListId); }
    }
}
