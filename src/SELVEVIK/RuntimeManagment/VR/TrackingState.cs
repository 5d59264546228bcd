namespace SELVEVIK.RuntimeManagment.VR
{
  /// <summary>
  /// The tracking mode a tracker asks RuntimeXrManager.SetTrackingState for when it becomes active,
  /// as ARTrackingMode values: the tracker that was placed by hand last keeps manual placement,
  /// any other tracker starts with object detection.
  /// </summary>
  public static class TrackingState
  {
    public const int CurrentTracker = (int) ARTrackingMode.Dynamic;
    public const int OtherTracker = (int) ARTrackingMode.Object;
  }
}
