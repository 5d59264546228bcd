/*
 * Instance wrapper that writes a given message to Unity's console.
 */
using UnityEngine;

public class SceneDebug : MonoBehaviour
{
    public void Log(string message)
    {
        Debug.Log(message);
    }
}
