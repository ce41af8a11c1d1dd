/*
 * Rebinds this SkinnedMeshRenderer to another skeleton. RemapBones looks up the root bone and each
 * bone by name under the given root, using ObjectUtils.FindChild. It then assigns the bones in
 * m_boneNames order, which has to match the order the mesh was bound in.
 */
using UnityEngine;

[RequireComponent(typeof(SkinnedMeshRenderer))]
public class SkinnedAttachment : MonoBehaviour {
    [SerializeField]
    private string m_rootName;
    [SerializeField]
    private string[] m_boneNames;

    private SkinnedMeshRenderer m_skinnedAttach;

    static Transform FindBone(Transform root, string boneName) {
        Transform bone = ObjectUtils.FindChild(root, boneName);
        return bone;
    }

    public void RemapBones(Transform root) {
        SkinnedMeshRenderer attach = GetComponent<SkinnedMeshRenderer>();
        attach.rootBone = FindBone(root, m_rootName);
        // The array is built fresh and assigned whole, because the renderer's bones property takes
        // an array.
        Transform[] bones = new Transform[m_boneNames.Length];
        for (int i = 0; i < m_boneNames.Length; ++i) {
            bones[i] = FindBone(root, m_boneNames[i]);
        }
        attach.bones = bones;
    }
}
