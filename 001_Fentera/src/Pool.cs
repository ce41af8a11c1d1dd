/*
 * Recycles instances of one prefab, which may be a GameObject or a Component on one, by keeping
 * inactive GameObjects on a stack. Get pops a free instance or instantiates a new one, and Free
 * deactivates an instance, reparents it under the pool and pushes it back. Whether pooling is
 * allowed is decided once, from the first instance created: a TrailRenderer anywhere in its
 * hierarchy or a CameraShake on its root turns it off. Free and reuse both read the PoolItem that
 * creation adds, which is added only while pooling is allowed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Pool : MonoBehaviour
{
	/// <summary>
	/// Inactive instances ready for reuse; Get takes the most recently freed one first.
	/// </summary>
	Stack<GameObject> m_freeList = new Stack<GameObject>();

	/// <summary>
	/// Either a GameObject or a Component; every cast in this class tries GameObject first, then
	/// falls back to the component's GameObject.
	/// </summary>
	[SerializeField()]
    UnityEngine.Object m_prefab = null;

	Transform m_transform;
	Transform m_prefabTransform;

	/// <summary>
	/// PoolManager reads this on each scene load and destroys the pools that leave it false.
	/// </summary>
	bool m_keepAliveOnSceneChange;

	/// <summary>
	/// Once set, neither flag is ever reset, so the pooling decision holds for the pool's whole
	/// life.
	/// </summary>
	bool m_canPoolSet;
	bool m_canPool;

	public UnityEngine.Object Prefab
	{
		get { return m_prefab; }
		set { m_prefab = value; }
	}

	public bool KeepAliveOnSceneChange
	{
		get { return m_keepAliveOnSceneChange; }
		set { m_keepAliveOnSceneChange = value; }
	}

	/// <summary>
	/// Lazily caches the prefab root's transform, whose local pose and scale are copied onto
	/// instances placed under a parent other than the pool.
	/// </summary>
	Transform PrefabTransform
	{
		get
		{
			if (ReferenceEquals(m_prefabTransform, null))
			{
				GameObject prefabGameObject = m_prefab as GameObject;

				if (ReferenceEquals(prefabGameObject, null))
				{
					prefabGameObject = (m_prefab as Component).gameObject;
				}

				m_prefabTransform = prefabGameObject.transform;
			}

			return m_prefabTransform;
		}
	}

	/// <summary>
	/// The Get overloads that default to the pool's own transform depend on this having run.
	/// </summary>
	void Awake()
	{
		m_transform = transform;
	}

    public UnityEngine.Object Get()
    {
        return Get(m_transform, Vector3.zero, Quaternion.identity);
    }

    public UnityEngine.Object Get(Vector3 a_position, Quaternion a_rotation)
    {
        return Get(m_transform, a_position, a_rotation);
    }

	/// <summary>
	/// A null parent means the pool itself at the origin. For any other parent, the pose passed on
	/// is overwritten by the prefab's local pose, because that parent differs from the pool.
	/// </summary>
	public UnityEngine.Object Get(Transform a_parent)
	{
		if (a_parent == null)
		{
			return Get(m_transform, Vector3.zero, Quaternion.identity);
		}
		else
		{
			return Get(a_parent, a_parent.position, a_parent.rotation);
		}
	}

	/// <summary>
	/// Pre-warms one inactive instance, or returns null when pooling is off. On the very first
	/// call, the instance made to decide pooling is the one pushed; later calls instantiate a fresh
	/// one.
	/// </summary>
	public UnityEngine.Object CreateInPool()
	{
		UnityEngine.Object obj = null;
		GameObject go = null;

		if (!m_canPoolSet)
		{
			obj = Instantiate(m_prefab, Vector3.zero, Quaternion.identity, m_transform);
			go = obj as GameObject;

			if (go == null)
			{
				go = (obj as Component).gameObject;
			}

            m_canPool = go.GetComponentInChildren<TrailRenderer>() == null && go.GetComponent<CameraShake>() == null;

            m_canPoolSet = true;
		}

		if (m_canPool)
		{
			if (go == null)
			{
				obj = Instantiate(m_prefab, Vector3.zero, Quaternion.identity, m_transform);
				go = obj as GameObject;

				if (go == null)
				{
					go = (obj as Component).gameObject;
				}
			}

			var poolItem = go.AddComponent<PoolItem>();
			poolItem.Prefab = m_prefab;
			poolItem.Init();

			poolItem.gameObject.SetActive(false);

			// Instances made here are already parented to the pool, so reparenting only runs when
			// that has changed.
			if (go.transform.parent != transform)
			{
				ObjectUtils.SetParent(poolItem, transform);
			}

			m_freeList.Push(go);

			return obj;
		}

		return null;
	}

	/// <summary>
	/// An empty stack means a new instance, which gets a PoolItem only if pooling is allowed.
	/// Otherwise the top instance is reparented, posed, activated and restarted through its
	/// PoolItem.
	/// </summary>
	UnityEngine.Object Get(Transform a_parent, Vector3 a_position, Quaternion a_rotation)
	{
		bool isEmpty = m_freeList.Count == 0;

		if (isEmpty)
		{
			var obj = Instantiate(m_prefab, a_position, a_rotation, a_parent);
			GameObject go = obj as GameObject;

			if (go == null)
			{
				go = (obj as Component).gameObject;
			}

			// True for every parent except the pool itself, including null.
			if (a_parent != m_transform || a_parent == null )
			{
				Transform prefabTransform = PrefabTransform;

				go.transform.localPosition = prefabTransform.localPosition;
				go.transform.localRotation = prefabTransform.localRotation;
				go.transform.localScale = prefabTransform.localScale;
			}

            if (!m_canPoolSet)
            {
                m_canPool = go.GetComponentInChildren<TrailRenderer>() == null && go.GetComponent<CameraShake>() == null;

                m_canPoolSet = true;
            }

			if (m_canPool)
			{
				var poolItem = go.AddComponent<PoolItem>();
				poolItem.Prefab = m_prefab;
				poolItem.Init();
			}

			return obj;
		}
		else
		{
			GameObject go = m_freeList.Pop();

			Transform t = go.transform;

			if (!ReferenceEquals(t.parent, a_parent))
			{
				t.parent = a_parent;
			}

			// Under a foreign parent the instance mirrors the prefab's local pose. Under the pool
			// it takes the requested world pose with unit scale.
			if (a_parent != m_transform || a_parent == null)
			{
				Transform prefabTransform = PrefabTransform;

				t.localPosition = prefabTransform.localPosition;
				t.localRotation = prefabTransform.localRotation;
				t.localScale = prefabTransform.localScale;
			}
			else
			{
				t.localScale = Vector3.one;
				t.SetPositionAndRotation(a_position, a_rotation);
			}

			t.gameObject.SetActive(true);

			var poolItem = t.GetComponent<PoolItem>();

			poolItem.OnReuse();

			// GameObject and Component are both Objects, so type checking has to be done that way.
			GameObject prefabGameObject = poolItem.Prefab as GameObject;
			UnityEngine.Object output = null;
			// A GameObject prefab yields the instance itself; a component prefab yields the
			// instance root's component of the prefab's type.
			if (!ReferenceEquals(prefabGameObject, null))
			{
				output = go;
			}
			else
			{
				output = go.GetComponent(poolItem.Prefab.GetType());
			}

			return output;
		}
	}

	/// <summary>
	/// Reads the PoolItem added at creation, deactivates the instance, moves it under the pool and
	/// makes it the next one Get returns.
	/// </summary>
	public void Free(UnityEngine.Object a_obj)
	{
		GameObject go = a_obj as GameObject;

		if (go == null)
		{
			go = (a_obj as Component).gameObject;
		}

		var poolItem = go.GetComponent<PoolItem>();

		poolItem.gameObject.SetActive(false);

		if (go.transform.parent != transform)
		{
			ObjectUtils.SetParent(poolItem, transform);
		}

		m_freeList.Push(go);
	}

}
