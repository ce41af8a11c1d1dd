/*
 * Runs the helper's scene customisation coroutine on entry and, once it finishes, switches the
 * game to GameState_Customisation_Out. Exit only logs.
 */
using UnityEngine;
using System.Collections;

public class GameState_Customisation : GameState
{
	[SerializeField] private CustomisationHelper m_CustomisationHelper;

	protected override void OnEnter()
	{
		Debug.Log("GameState_Customisation.OnEnter");
		StartCoroutine(DoCustomisation());
	}

	protected override void OnExit()
	{
		Debug.Log("GameState_Customisation.OnExit");
	}

	private IEnumerator DoCustomisation()
	{
		yield return StartCoroutine(m_CustomisationHelper.DoSceneCustomisation());
		Game.Instance.SetActiveGameState<GameState_Customisation_Out>();
	}
}
