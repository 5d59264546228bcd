/*
 * Names four file kinds, with none as the zero and default value.
 */
namespace SELVEVIK.Managers
{

  public enum FileType
  {
    none,
    image,
    pdf,
    mp4
  }
}
