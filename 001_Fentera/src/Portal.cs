/*
 * Builds its model in Awake and fires the effect set's "start" effect on Start. After Stop fires
 * "stop", Update destroys the object once neither effects nor audio are alive.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
	[SerializeField()]
	Model m_modelPrefab;

	[SerializeField()]
	EffectSet m_effectSet;

	Model m_model;

	bool m_isExpiring;

	void Awake()
	{
		m_model = Model.Create(m_modelPrefab, transform);
	}

	void Start()
	{
		if (m_effectSet != null)
		{
			m_effectSet.Init();
			m_effectSet.Trigger("start", m_model);
		}
	}

	void Update()
	{
		if (m_isExpiring && !EffectUtils.IsAlive(this) && !EffectUtils.IsAudioAlive(this))
		{
			ObjectUtils.Destroy(gameObject);
		}
	}

	public void Stop()
	{
		m_isExpiring = true;

		if (m_effectSet != null)
		{
			m_effectSet.Trigger("stop", m_model);
		}
	}
}
