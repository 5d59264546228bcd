/*
 * MonoBehaviour whose Start and Update bodies are empty, so it adds no behavior.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CreateTaskProcedureController : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
