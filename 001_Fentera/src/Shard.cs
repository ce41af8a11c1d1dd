/*
 * Builds one shard slice as its own GameObject on the 3DUI layer, carrying a MotionController and
 * an AnimatedProp. The prop's model and effect set come from the shard type's appearance. Build
 * creates the object and calls Init, which sets up the prop and starts the idle animation.
 */
using System;
using UnityEngine;

public class Shard : MonoBehaviour {
    [Serializable]
    public class Data {
        public ShardTypeLink a_shardTypeLink;
    }

    private AnimatedProp m_animatedProp;

    // Motion
    private MotionController m_tokenMotionController;

    public MotionController MotionController {
        get { return m_tokenMotionController; }
        set { m_tokenMotionController = value; }
    }

    public AnimatedProp AnimatedProp {
        get { return m_animatedProp; }
    }

    /// <summary>
    /// The object's name combines the type name and the slice index: type Fire with index 2 gives
    /// "Shard (Fire:2)".
    /// </summary>
    public static Shard Build( ShardType a_shardType, int a_index ) {
        string tokenId = a_shardType.name + ":" + a_index;

        GameObject tokenGO = new GameObject( "Shard (" + tokenId + ")" );
        tokenGO.layer = LayerMask.NameToLayer( "3DUI" );

        Shard token = tokenGO.AddComponent<Shard>();
        token.MotionController = tokenGO.AddComponent<MotionController>();

        token.Init(a_shardType);

        return token;

    }

    /// <summary>
    /// Each call adds a new AnimatedProp component, so Build calls it exactly once per object.
    /// </summary>
    public void Init(ShardType a_shardType) {

        m_animatedProp = gameObject.AddComponent<AnimatedProp>();
        m_animatedProp.Setup(a_shardType.ShardAppearance.ModelPrefab, a_shardType.ShardAppearance.EffectSetPrefab);
        m_animatedProp.Animator.SetTrigger("idle");

    }


}
