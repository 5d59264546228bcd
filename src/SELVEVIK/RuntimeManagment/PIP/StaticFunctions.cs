/*
 * An empty MonoBehaviour; it holds no fields, methods or behaviour.
 */
namespace SELVEVIK.RuntimeManagment.PIP
{
    using UnityEngine;
    public class StaticFunctions : MonoBehaviour
    {
    }
}
