/*
 * Keeps one instantiated user line per id under this transform and reports the new count through
 * OnUsersChange after each add, remove or clear. A new line shows its host buttons only when
 * VirtualRoomManager reports this client as host, and showLineBtns switches every existing line
 * later. Adding an id twice, or removing an unknown id, only logs a warning and raises no count
 * event.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELVEVIK.VirtualRooms
{
    public class VirtualRoomUserLIst : MonoBehaviour
    {
        public VirtualRoomUserLine linePrefab;
        public VirtualRoomsUIManager UIMan;

        private Dictionary<string, VirtualRoomUserLine> userLines = new Dictionary<string, VirtualRoomUserLine>();
        public UnityEventInt OnUsersChange;

        public void addUser(string id, string name, string icon, Color bgclr)
        {
            if (!userLines.ContainsKey(id))
            {
                // The id is assigned before the line is parented, so it is set by the time either
                // row button can be clicked.
                VirtualRoomUserLine line = Instantiate(linePrefab);
                line.id = id;
                line.SetName(name);
                line.SetIcon(icon, bgclr);
                // Passing false for worldPositionStays keeps the prefab's local layout values
                // under the list's transform, instead of converting its world position.
                line.transform.SetParent(transform, false);
                userLines.Add(id, line);

                line.ShowBtns(SingletonMonoBehavior<VirtualRoomManager>.Instance.isHost);
                OnUsersChange?.Invoke(userLines.Count);
            }
            else
            {
                Debug.LogWarning(id + " already exists in userLines!");
            }
        }

        public void removeUser(string id)
        {
            if (userLines.ContainsKey(id))
            {
                Destroy(userLines[id].gameObject);
                userLines.Remove(id);
                
                OnUsersChange?.Invoke(userLines.Count);
            }
            else
            {
                Debug.LogWarning(id + " does not exists in userLines!");
            }
        }

        public void Clear()
        {
            foreach (var item in userLines)
            {
                Destroy(item.Value.gameObject);
            }
            // Destroy only takes effect at the end of the frame, but the dictionary is emptied
            // now, so ids can be added again at once.
            userLines.Clear();

            // This fires even when the list was already empty, reporting a count of 0.
            OnUsersChange?.Invoke(userLines.Count);
        }

        public void showLineBtns(bool show)
        {
            foreach (var item in userLines)
            {
                item.Value.ShowBtns(show);
            }
        }
    }
}
