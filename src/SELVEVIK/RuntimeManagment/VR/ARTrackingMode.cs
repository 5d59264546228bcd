/*
 * Names three AR tracking modes, with Dynamic as the zero value.
 */
namespace SELVEVIK.RuntimeManagment.VR
{
  [System.Serializable]
  public enum ARTrackingMode
  {
    Dynamic,
    Image,
    Object
  }
}
