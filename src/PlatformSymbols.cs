/*
 * Platform flags; every property here returns false unconditionally.
 */
using UnityEngine;

public static class PlatformSymbols
{
    // AR
  public  static  bool IsARStandalone=>false;
    // VR
    public static bool IsVRStandalone => false;
    // XR
    public static bool IsXRStandAlone => false;
    // ML2
    public static bool IsML2 => false;
    
}
