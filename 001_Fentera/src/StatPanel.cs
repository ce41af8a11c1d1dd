/*
 * Shows the player's health as current/max, and gold, food and fame as plain numbers. OnEnable
 * adds one handler to each stat's OnUpdated chain and fills the labels at once; OnDisable removes
 * the same handlers. Every handler ignores its arguments and re-reads the stat from
 * Player.Instance.
 */
using System;
using UnityEngine;

public class StatPanel : MonoBehaviour
{
	[SerializeField]
	private UILabel m_healthLabel;

	[SerializeField]
	private UILabel m_goldLabel;

	[SerializeField]
	private UILabel m_foodLabel;

	[SerializeField]
	private UILabel m_fameLabel;

	/// <summary>
	/// If no Player exists when this is enabled, nothing is subscribed and the labels keep their
	/// previous text.
	/// </summary>
	private void OnEnable()
	{
		Player instance = Player.Instance;
		if (instance != null)
		{
			PlayerHealthStat health = instance.Health;
			// Delegate.Combine appends to the handlers the stat already has, so other listeners
			// are kept.
			health.OnUpdated = (Stat<float>.DiffHandler)Delegate.Combine(health.OnUpdated, new Stat<float>.DiffHandler(OnHealthChanged));
			PlayerMaxHealthStat maxHealth = instance.MaxHealth;
			maxHealth.OnUpdated = (Stat<ModifiableFloat>.DiffHandler)Delegate.Combine(maxHealth.OnUpdated, new Stat<ModifiableFloat>.DiffHandler(OnMaxHealthChanged));
			UpdateHealthLabel();
			PlayerGoldStat gold = instance.Gold;
			gold.OnUpdated = (Stat<int>.DiffHandler)Delegate.Combine(gold.OnUpdated, new Stat<int>.DiffHandler(OnGoldChanged));
			UpdateGoldLabel();
			PlayerFoodStat food = instance.Food;
			food.OnUpdated = (Stat<int>.DiffHandler)Delegate.Combine(food.OnUpdated, new Stat<int>.DiffHandler(OnFoodChanged));
			UpdateFoodLabel();
			PlayerFameStat fame = instance.Fame;
			fame.OnUpdated = (Stat<int>.DiffHandler)Delegate.Combine(fame.OnUpdated, new Stat<int>.DiffHandler(OnFameChanged));
			UpdateFameLabel();
		}
	}

	private void OnDisable()
	{
		Player instance = Player.Instance;
		if (instance != null)
		{
			PlayerHealthStat health = instance.Health;
			// Delegate.Remove matches on target and method, so a newly built delegate removes the
			// one added in OnEnable.
			health.OnUpdated = (Stat<float>.DiffHandler)Delegate.Remove(health.OnUpdated, new Stat<float>.DiffHandler(OnHealthChanged));
			PlayerMaxHealthStat maxHealth = instance.MaxHealth;
			maxHealth.OnUpdated = (Stat<ModifiableFloat>.DiffHandler)Delegate.Remove(maxHealth.OnUpdated, new Stat<ModifiableFloat>.DiffHandler(OnMaxHealthChanged));
			PlayerGoldStat gold = instance.Gold;
			gold.OnUpdated = (Stat<int>.DiffHandler)Delegate.Remove(gold.OnUpdated, new Stat<int>.DiffHandler(OnGoldChanged));
			PlayerFoodStat food = instance.Food;
			food.OnUpdated = (Stat<int>.DiffHandler)Delegate.Remove(food.OnUpdated, new Stat<int>.DiffHandler(OnFoodChanged));
			PlayerFameStat fame = instance.Fame;
			fame.OnUpdated = (Stat<int>.DiffHandler)Delegate.Remove(fame.OnUpdated, new Stat<int>.DiffHandler(OnFameChanged));
		}
	}

	private void OnHealthChanged(StatModification a_mod, float a_diff)
	{
		UpdateHealthLabel();
	}

	private void OnMaxHealthChanged(StatModification a_mod, ModifiableFloat a_diff)
	{
		// Health and max health share one label, so a change to either one rebuilds the whole
		// text.
		UpdateHealthLabel();
	}

	private void UpdateHealthLabel()
	{
		// Reads Player.Instance without a null check; the handlers that call this are registered
		// only while a Player exists.
		Player instance = Player.Instance;
		// Both values round up: health 12.3 of max 20 shows "13/20".
		m_healthLabel.text = $"{Mathf.CeilToInt(instance.Health.Get())}/{Mathf.CeilToInt((float)instance.MaxHealth.Get())}";
	}

	private void OnGoldChanged(StatModification a_mod, int a_diff)
	{
		UpdateGoldLabel();
	}

	private void UpdateGoldLabel()
	{
		m_goldLabel.text = Player.Instance.Gold.Get().ToString();
	}

	private void OnFoodChanged(StatModification a_mod, int a_diff)
	{
		UpdateFoodLabel();
	}

	private void UpdateFoodLabel()
	{
		m_foodLabel.text = Player.Instance.Food.Get().ToString();
	}

	private void OnFameChanged(StatModification a_mod, int a_diff)
	{
		UpdateFameLabel();
	}

	private void UpdateFameLabel()
	{
		m_fameLabel.text = Player.Instance.Fame.Get().ToString();
	}
}
