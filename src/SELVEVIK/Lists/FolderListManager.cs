/*
 * Declares an empty MonoBehaviour with no fields or methods of its own.
 */
using SELVEVIK.NetworkManager;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Lists
{
    public class FolderListManager : MonoBehaviour
    {
    }
}
