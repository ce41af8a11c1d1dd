/*
 * A ShaderProperty that shows or hides renderers on a model's attach nodes. Play ignores the model
 * passed in. It scans the children of this object's parent, this object included, and uses the
 * first active child that has a Model component. For each configured node name, it sets the
 * enabled flag of the MeshRenderer and the SkinnedMeshRenderer on that attach node to the node's
 * active value. IsActive is always false, so a controller that waits on this property does not
 * wait for it.
 */
using System;
using UnityEngine;

public class ShowHideRenderer : ShaderProperty
{
    [Serializable]
    public class AttachActive
    {
        public string attachNode;
        public bool active;
    }

    [SerializeField] private AttachActive[] m_nodes;

    public override bool IsActive
    {
        get
        {
            return false;
        }
    }

    public override void Play(Model a_model)
    {
        Model model = null;

        // An object with no parent, or no active sibling that has a Model, makes Play return
        // without changing anything.
        if ( transform.parent != null )
        {
            Transform parent = transform.parent;
            int numChildren = parent.childCount;
            for ( int i = 0; i < numChildren; ++i )
            {
                Transform child = parent.GetChild(i);

                if (child.gameObject.activeInHierarchy)
                {
                    Model childModel = child.GetComponent<Model>( );
                    if ( childModel != null )
                    {
                        model = childModel;
                        break;
                    }
                }
            }
        }

        if (model == null)
        {
            return;
        }

        for ( int i = 0; i < m_nodes.Length; ++i )
        {
            AttachActive attachActive = m_nodes[i];

            if (!string.IsNullOrEmpty( attachActive.attachNode ))
            {
                Transform attach = model.FindAttachNode( attachActive.attachNode );
                // Names that resolve to the model's own root transform are skipped, so the root's
                // renderers are never toggled.
                if ( attach != model.transform )
                {
                    MeshRenderer rend = attach.GetComponent<MeshRenderer>( );
                    if ( rend != null )
                    {
                        rend.enabled = attachActive.active;
                    }

                    SkinnedMeshRenderer skinnedRend = attach.GetComponent<SkinnedMeshRenderer>( );
                    if ( skinnedRend != null )
                    {
                        skinnedRend.enabled = attachActive.active;
                    }
                }
            }
        }
    }
}
