namespace evdarex
{
  /// <summary>
  /// Values are ordered from coarse to fine, so comparing them by ordinal ranks quality.
  /// </summary>
  public enum MeshQuality
  {
    //! Defines the mesh quality as coarse.
    Coarse,

    //! Defines the mesh quality as medium.
    Medium,

    //! Defines the mesh quality as fine.
    Fine
  };
}
