/// <summary>
/// Contract for UI prefabs that reapply their visual style on request.
/// </summary>
public interface IUIPrefab
{
    void ApplyStyle();
}
