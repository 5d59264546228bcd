namespace SELVEVIK.Modules.ImmersiveRoom
{
    /// <summary>
    /// How room media is placed. Kept as an int in the "Immersive Room Placement Type" variable,
    /// where 0 is TwoD.
    /// </summary>
    public enum PlacementType
    {
        TwoD,
        ThreeD,
        Free
    }
}
