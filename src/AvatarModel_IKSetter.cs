/*
 * Once the importer reports a loaded avatar, this points the LookAtIK solver on the same object at
 * the avatar's spine and neck bones. Start subscribes to the importer and caches the LookAtIK
 * component, and OnDestroy unsubscribes, so avatarImporter must be assigned before Start runs.
 */
using RootMotion.FinalIK;
using UnityEngine;

public class AvatarModel_IKSetter : MonoBehaviour
{
    public AvatarImporter avatarImporter;
    LookAtIK lookAtIK_component = null;
    void Start()
    {
        avatarImporter.OnAvatarLoaded += OnAvatarLoaded;
        lookAtIK_component = GetComponent<LookAtIK>();
    }

    private void OnDestroy()
    {
        avatarImporter.OnAvatarLoaded -= OnAvatarLoaded;
    }

    private void OnAvatarLoaded(GameObject avatar)
    {
        if(lookAtIK_component == null)
            return;
        // TrimEnd turns the prefix into the spine bone's own path, so slot 0 is
        // Armature/Hips/Spine and slot 1 is its Neck child.
        string prefix = "Armature/Hips/Spine/";
        // The spine array always has two slots; a slot stays null when its bone is not found.
        Transform bonePos = avatar.transform.Find(prefix.TrimEnd('/'));
        
        lookAtIK_component.solver.spine = new IKSolverLookAt.LookAtBone[2];
        if(bonePos != null)
            lookAtIK_component.solver.spine[0] = new IKSolverLookAt.LookAtBone(bonePos);

        bonePos = avatar.transform.Find(prefix + "Neck");
        if(bonePos != null)
            lookAtIK_component.solver.spine[1] = new IKSolverLookAt.LookAtBone(bonePos);
    }
}
