/*
 * Base class for player stat effects that are switched by boss wave. OnBossPlayerEquipmentChanged
 * tests the given wave against the serialized flag mask and calls OnApply or OnRevert only when
 * the applied state flips, so repeating the same wave does nothing.
 */
using UnityEngine;

public abstract class BossBattlePlayerStatEffect : MonoBehaviour
{
	[ System.Flags ]
	public enum BossWave
	{
		First  = 1 << 0,
		Second = 1 << 1,
		Third  = 1 << 2,
	}

	// Members.
	[ SerializeField, EnumFlag ] private BossWave m_wave;
	private bool m_applied = false;

	// Methods.

	protected virtual void OnApply()
	{
	}

	protected virtual void OnRevert()
	{
	}

	public void OnBossPlayerEquipmentChanged( BossWave a_wave )
	{
		bool shouldApply = ( m_wave & a_wave ) > 0;
		if( shouldApply != m_applied )
		{
			m_applied = shouldApply;

			if( m_applied )
			{
				OnApply();
			}
			else
			{
				OnRevert();
			}
		}
	}
}
