/*
 * Thin wrapper that sets bool parameters on an Animator, so UI events or other scripts can switch
 * animator states by parameter hash or by name. Start falls back to the sibling Animator when none
 * is assigned.
 */
using UnityEngine;

public class AnimatorControls : MonoBehaviour
{
    public Animator AnimatorRef;

    void Start()
    {
        // Uses Unity's overloaded bool test, so a destroyed Animator also counts as missing.
        if (!AnimatorRef)
        {
            AnimatorRef = gameObject.GetComponent<Animator>();
        }
    }

    public void SetBoolStateTrue(int boolId)
    {
        AnimatorRef.SetBool(boolId, true);
    }

    public void SetBoolStateFalse(int boolId)
    {
        AnimatorRef.SetBool(boolId, false);
    }

    /// <summary>
    /// The string overloads look the parameter up by name on each call.
    /// </summary>
    public void SetBoolStateTrue(string boolId)
    {
        AnimatorRef.SetBool(boolId, true);
    }

    public void SetBoolStateFalse(string boolId)
    {
        AnimatorRef.SetBool(boolId, false);
    }

    void Update()
    {
    }
}
