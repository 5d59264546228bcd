/*
 * Component whose Start and Update are empty, so attaching it changes nothing.
 */
using UnityEngine;

namespace SELVEVIK.Tools
{
public class FixMissingFonts : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {

    }
}
}
