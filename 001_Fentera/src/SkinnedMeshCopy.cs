/*
 * Retargets this SkinnedMeshRenderer onto the skeleton used by m_copyFrom. Copy replaces each
 * current bone with the same-named transform found under the source's root bone, keeping the
 * original order. It then copies the source's local bounds and root bone.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (SkinnedMeshRenderer))]
public class SkinnedMeshCopy : MonoBehaviour {

    [SerializeField]
    private SkinnedMeshRenderer m_copyFrom;

    private SkinnedMeshRenderer CopyFrom { get { return m_copyFrom; } }
    private SkinnedMeshRenderer CopyTo { get { return GetComponent<SkinnedMeshRenderer>(); } }

    public void Copy() {
        SkinnedMeshRenderer from = this.CopyFrom;
        SkinnedMeshRenderer to = this.CopyTo;
        List<Transform> bones = new List<Transform>();
        // Bone names are read from the current bones, so those must still reference transforms
        // when Copy runs.
        for (int i = 0; i < to.bones.Length; ++i) {
            string boneName = to.bones[i].name;
            Transform transform = ObjectUtils.FindChild(from.rootBone, boneName);
            bones.Add(transform);
        }
        to.bones = bones.ToArray();
        to.localBounds = from.localBounds;
        to.rootBone = from.rootBone;
    }
}
