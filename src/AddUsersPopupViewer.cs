/*
 * Start and Update have empty bodies, so attaching it adds no behaviour.
 */
using UnityEngine;

public class AddUsersPopupViewer : MonoBehaviour
{
    private void Start()
    {
    }

    void Update()
    { 
    }
}
