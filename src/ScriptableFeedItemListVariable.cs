/*
 * Concrete ScriptableVariable that holds a FeedItem list and can be created as an asset from the
 * given menu path.
 */
using UnityEngine;
using Frontline.ScriptableData.Variables;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Scriptable Data/Variables/Feed Item List")]
public class ScriptableFeedItemListVariable : ScriptableVariable<List<FeedItem>>
{
}
