/*
 * Each member has an explicit integer, so the numbers stay fixed if members are reordered.
 * Animation sits at -1, below Bool at 0, and the rest run from 1 to 22.
 */
namespace SELVEVIK.Data
{
  public enum InteractionValueTypeEnum
  {
    Animation = -1,
    Bool = 0,
    Texture = 1,
    Number = 2,
    SayText = 3,
    GoToProcedure = 4,
    String = 5,
    HighlightObject = 6,
    Isolate = 7,
    playanimation = 8,
    MoveToCameraLocation = 9,
    MoveObjectFromTo = 10,
    setActive = 11,
    ActivateState = 12,
    xray = 13,
    focusCameraOnObject = 14,
    AddFloatingTextToObject = 15,
    Wait = 16,
    ScrewAnimimation = 17,
    MoveObjectTo = 18,
    RotateTo = 19,
    ScaleTo = 20,
    PlaceMediaOnObject = 21,
    Video = 22
  }
}
