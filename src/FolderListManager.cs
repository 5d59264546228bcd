using UnityEngine;

public class FolderListManager : MonoBehaviour
{
}
