/*
 * Serializable set of prefab references, one per scene-object kind, edited in the Inspector as a
 * nested field.
 */
using Frontline.Modules.ImmersiveRoom.SceneObjects;
using UnityEngine;

[System.Serializable]
public class SceneObjectsPrefabList
{
    public ImageSceneObject ImageSceneObject;
    public VideoSceneObject VideoSceneObject;
    public PDFSceneObject PDFSceneObject;
    public TextNodeSceneObject TextNodeSceneObject;
    public SceneObject3D SceneObject3D;
    public InternalModelSceneObject InternalModelSceneObject;
}
