/*
 * Action task that adds its FixedCamera agent to the card camera and ends after the camera's blend
 * finishes; with no camera it ends at once.
 */
using System.Collections;

using NodeCanvas.Framework;
using NodeCanvas.BehaviourTrees;
using ParadoxNotion.Design;

[Category("Camera")]
[Name("Add Fixed Camera")]
public class AddFixedCameraTask : ActionTask<FixedCamera>
{
	public AddFixedCameraTask() {}

	protected override string info
	{
		get
		{
			return string.Format("Add FixedCamera {0}", agentInfo);
		}
    }

    protected override void OnExecute()
    {
        FixedCamera fixedCamera = agentObject;
        if (fixedCamera != null)
        {
            StartCoroutine(AddFixedCamera(fixedCamera));
        }
        else
        {
            OnBlendComplete();
        }
    }

    private IEnumerator AddFixedCamera(FixedCamera a_fixedCamera)
    {
        CardCamera cardCamera = CardCamera.Instance;
        cardCamera.Add(a_fixedCamera);

        // Waits on the camera's own blend coroutine so the tree does not move on mid-transition.
        yield return StartCoroutine(cardCamera.WaitForBlend());
        OnBlendComplete();
    }

    private void OnBlendComplete()
    {
        EndAction();
    }
} // class AddFixedCameraTask
