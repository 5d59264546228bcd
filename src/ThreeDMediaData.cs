/*
 * Describes one media library entry: its title, thumbnail, category, and either an addressable
 * prefab reference or a direct prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

[CreateAssetMenu(fileName = "ThreeDMediaData", menuName = "ScriptableObjects/Media Object")]
public class ThreeDMediaData : ScriptableObject
{
    /// <summary>
    /// Set on runtime copies that stand for placed scene objects.
    /// </summary>
    [HideInInspector]
    public bool isUsed;

    public string title;
    public Sprite thumbnailImage;
    public MediaCategoryType category;
    public AssetReference prefabReference;
    [HideInInspector] public GameObject customPrefab;
    public List<string> tags;

    /// <summary>
    /// Delete behaviour and attached object lookup, filled in at runtime by MediaLibraryController.
    /// </summary>
    public Action OnDelete;
    public Func<string> attachedSceneObjectGuid;
}
