/*
 * Graph action that sets the running challenge's status to the configured StatusType and ends at
 * once. The failure title and subtitle links are passed on whatever the status is. StatusType
 * exposes the choice read-only, and the task also implements ITransitionCardTask.
 */
using ParadoxNotion.Design;
using UnityEngine;

[Name("Challenge Status")]
[Category("Challenge")]
public class ChallengeStatusTask : NodeCanvas.Framework.ActionTask, ITransitionCardTask
{
    [SerializeField, HideInInspector]
    public Challenge.StatusType m_statusType = Challenge.StatusType.Success;
    [SerializeField, HideInInspector]
    public StringLink m_failureTitle = new StringLink();
    [SerializeField, HideInInspector]
    public StringLink m_failureSubtitle = new StringLink();


    public ChallengeStatusTask()
        : base()
    {
    }

    // Properties

    protected override string info
    {
        get
        {
            return "Challenge Status: " + m_statusType;
        }
    }

    public Challenge.StatusType StatusType
    {
        get
        {
            return m_statusType;
        }
    }

    private StringLibrary StringLibrary
    {
        get
        {
            // Yields null when the owning graph system does not implement IStringLibraryOwner.
            IStringLibraryOwner stringLibraryOwner = ownerSystem as IStringLibraryOwner;
            return stringLibraryOwner == null ? null : stringLibraryOwner.StringLibrary;
        }
    }

    // Methods

    protected override void OnExecute()
    {
        Challenge.Instance.SetStatus(m_statusType, m_failureTitle, m_failureSubtitle);
        EndAction();
    }
}
