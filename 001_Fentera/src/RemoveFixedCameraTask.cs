/*
 * Removes the agent FixedCamera from the CardCamera singleton and ends only after the camera's
 * blend has finished. A coroutine waits on WaitForBlend before ending. With no agent, the action
 * ends at once through the same handler.
 */
using System.Collections;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Camera")]
[Name("Remove Fixed Camera")]
public class RemoveFixedCameraTask : ActionTask<FixedCamera>
{
	// PROPERTIES: ------------------------------------------------------------------

	protected override string info { get { return "Remove FixedCamera "+this.agentInfo; } }

	// OVERRIDES: -------------------------------------------------------------------

	protected override void OnExecute()
	{
		FixedCamera fixedCamera = this.agentObject;
		if(fixedCamera != null)
		{
			this.StartCoroutine(this.RemoveFixedCamera(fixedCamera));
		}
		else
		{
			this.OnBlendComplete();
		}
	}

	private IEnumerator RemoveFixedCamera(FixedCamera a_fixedCamera)
	{
		CardCamera cardCamera = CardCamera.Instance;
		cardCamera.Remove(a_fixedCamera);
		// The action stays running until this nested coroutine completes, so later graph nodes
		// only run once the camera has settled.
		yield return this.StartCoroutine(cardCamera.WaitForBlend());
		this.OnBlendComplete();
	}

	// HANLDERS: --------------------------------------------------------------------

	private void OnBlendComplete()
	{
		this.EndAction();
	}
}
