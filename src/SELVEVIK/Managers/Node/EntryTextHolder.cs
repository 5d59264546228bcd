using JetBrains.Annotations;
using SELVEVIK.Managers.Node;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Managers.Node
{
    /// <summary>
    /// Mirrors the name of one node connection, picked by NodeEntryID, into the Text on this
    /// object.
    /// </summary>
    public class EntryTextHolder : MonoBehaviour
    {
        public NodeEntryManager NodeEntryRef;
        private Text TextRef;

        // Start is called before the first frame update
        void Start() { TextRef = GetComponent<Text>(); }

        // Update is called once per frame
        void Update()
        {
            // Polls every frame so the label follows a connection rename; the text is only
            // assigned when it differs, which avoids dirtying the UI each frame.
            if (TextRef.text != NodeEntryRef.RelatedNode.ThisNodeInfo.ConnectionsData[NodeEntryRef.NodeEntryID].ConnectionName)
                TextRef.text = NodeEntryRef.RelatedNode.ThisNodeInfo.ConnectionsData[NodeEntryRef.NodeEntryID].ConnectionName;
        }
    }
}
