using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.Animations;

public class ValveController : MonoBehaviour
{
}
