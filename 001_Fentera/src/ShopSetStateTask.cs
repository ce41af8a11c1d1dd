/*
 * Sets the current encounter's shop to the state chosen in the inspector and ends at once. The
 * label shows that state's name in upper case.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category ("Shop")]
[Name ("Set State")]
public class ShopSetStateTask : ActionTask
{
    [SerializeField]
    [HideInInspector]
    public ShopState.StateType m_stateType;

    protected override string info
    {
        get
        {
            return "Set Shop to " + m_stateType.ToString ().ToUpper ();
        }
    }

    protected override void OnExecute ()
    {
        Encounter.Instance.Shop.SetActivateState (m_stateType);
        EndAction ();
    }
}
