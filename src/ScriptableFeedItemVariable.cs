/*
 * Concrete ScriptableVariable that holds one FeedItem and can be created as an asset from the
 * given menu path.
 */
using UnityEngine;
using Frontline.ScriptableData.Variables;

[CreateAssetMenu(menuName = "Scriptable Data/Variables/Feed Item")]
public class ScriptableFeedItemVariable : ScriptableVariable<FeedItem>
{
}
