/*
 * Lays the slices of one shard type out on a small circle and turns the whole group so the next
 * empty slot sits in a fixed place. Init builds one slice per unit of the type's CurrentProgress.
 * ArrangeSlices spaces the slices 360 / ShardsPerToken degrees apart, and AlignEmpty tweens the
 * group's rotation. AddSlice later appends slices at the next free index, kept in m_nextAngle. The
 * type is looked up by id through ShardManager each time, so that manager must hold it whenever
 * these methods or the gizmo run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class ShardGroup : MonoBehaviour {

    [SerializeField]
    private float m_shardDistance = 0.005f;
    private List<Shard> m_shardSlices;
    private string m_shardId;
    private float m_anglePerShard;
    private float m_anglePerShardDeg;

    /// <summary>
    /// The slot index the next added slice takes. ArrangeSlices sets it to the slice count and
    /// Clear resets it to 0.
    /// </summary>
    private int m_nextAngle;

    public string Id {
        get { return m_shardId; }
    }

    //Shards have id "type:index"

    public static ShardGroup BuildShardGroup( ShardType a_shardType) {
        GameObject go = new GameObject( "ShardGroup (" + a_shardType.name + ")" );
        go.layer = LayerMask.NameToLayer( "3DUI" );

        ShardGroup shardGroup = go.AddComponent<ShardGroup>();
        shardGroup.Init( a_shardType.Id );

        return shardGroup;
    }

    public void Init( string a_shardId ) {
        m_shardId = a_shardId;
        m_shardSlices = new List<Shard>();


        ShardType shardType = ShardManager.Instance.GetShardType( m_shardId );
        int sliceCount = shardType.CurrentProgress;
        for ( int i = 0; i < sliceCount; ++i ) {
            Shard shardSlice = Shard.Build( shardType, i );

            shardSlice.transform.SetParent( transform, false );

            m_shardSlices.Add(shardSlice);
        }

        // ArrangeSlices must run before AddSlice or GetSlicePosition is used, because it sets the
        // per-slice angles they read.
        ArrangeSlices();
        AlignEmpty();
    }

    public void Clear() {
        foreach ( Shard shardSlice in m_shardSlices ) {
            ObjectUtils.Destroy( shardSlice.gameObject );
        }

        m_shardSlices.Clear();

        m_nextAngle = 0;
    }

    void ArrangeSlices() {

        ShardType shardType = ShardManager.Instance.GetShardType(m_shardId);

        // Integer division: 6 shards per token gives 60 degrees, but 7 gives 51, and 0 throws
        // DivideByZeroException.
        m_anglePerShardDeg = 360 / shardType.ShardsPerToken;

        m_anglePerShard = m_anglePerShardDeg * Mathf.Deg2Rad;

        for ( int i = 0; i < m_shardSlices.Count; ++i ) {
            m_shardSlices[ i ].transform.localPosition = GetSlicePosition( i );
            m_shardSlices[ i ].transform.localRotation = Quaternion.Euler( 0, 0, m_anglePerShardDeg * i - 90f); // - 90f on Z so we start at the top
        }

        m_nextAngle = m_shardSlices.Count;
    }

    void AlignEmpty() {
        ShardType shardType = ShardManager.Instance.GetShardType(m_shardId);

        int angleCount = 360 / shardType.ShardsPerToken;
        int sliceCount = shardType.CurrentProgress;

        // With 6 shards per token and a progress of 2, the group turns to 90 - 60 * 2 = -30
        // degrees over half a second.
        Go.to( transform, 0.5f, new GoTweenConfig().localRotation( new Vector3( 0, 0, 90f - angleCount * sliceCount ), false ) );

    }

    Vector3 GetSlicePosition( int a_sliceIndex ) {
        // Slice i sits i angle steps counterclockwise from the +X axis. With 60-degree steps and
        // the default radius of 0.005, slice 1 lands at about (0.0025, 0.0043, 0).
        return new Vector3( Mathf.Cos( m_anglePerShard * a_sliceIndex) * m_shardDistance, Mathf.Sin( m_anglePerShard * a_sliceIndex) * m_shardDistance, 0 );
    }

    /// <summary>
    /// Places the given slice in the next slot at once, then waits one second before realigning and
    /// another second before finishing, so a caller yielding on it waits for the whole sequence.
    /// </summary>
    public IEnumerator AddSlice( Shard a_shardSlice ) {
        Debug.Log("Adding Slice at " + m_nextAngle + ". " + m_anglePerShard + "/shard");
        a_shardSlice.transform.SetParent( transform, false );
        a_shardSlice.transform.localPosition = GetSlicePosition( m_nextAngle );
        a_shardSlice.transform.localRotation = Quaternion.Euler( 0, 0, m_anglePerShardDeg * m_nextAngle - 90f);

        m_shardSlices.Add( a_shardSlice );

        ++m_nextAngle;

        yield return new WaitForSeconds( 1f );

        // AlignEmpty reads CurrentProgress from the shard type rather than counting the slices
        // held here, so the turn reflects the type's progress at this moment.
        AlignEmpty();

        yield return new WaitForSeconds( 1f );

    }

    public IEnumerator ConvertToToken() {
        yield return null;
    }

    public void Show() {
        gameObject.SetActive(true);
        foreach (Shard shard in m_shardSlices) {
            // Showing the group again retriggers idle on every slice it holds.
            shard.AnimatedProp.Animator.SetTrigger("idle");
        }

    }

    public void Hide() {
        gameObject.SetActive( false );
    }
		
    void OnDrawGizmosSelected() {
        Gizmos.matrix = transform.localToWorldMatrix;


        ShardType shardType = ShardManager.Instance.GetShardType(m_shardId);

        int shardCountNow = shardType.CurrentProgress;
        for ( int i = 0; i < shardCountNow; ++i ) {
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine( Vector3.zero, GetSlicePosition( i ) );
        }

        // draw the next one
        Gizmos.color = Color.green;
        // Green marks the slot at index CurrentProgress, where the next slice would go.
        Gizmos.DrawLine( Vector3.zero, GetSlicePosition( shardCountNow ) );


    }
}
