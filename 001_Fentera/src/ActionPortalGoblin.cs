/*
 * Opens a portal for a thief actor at the spot chosen by the linked summon action. Begin snaps
 * that spot to the navmesh, instantiates the controller's portal prefab there and makes it the
 * controller's destination, and Complete stops and releases the portal.
 */
using UnityEngine;
using Fentera;

public class ActionPortalGoblin : Action
{
	[SerializeField] public ActionPortalSummonGoblin m_portalAction;

	private Portal m_portal;
	public Portal Portal
	{
		get { return m_portal; }
	}

	private ThiefController Controller
	{
		get { return Actor.GetComponent<ThiefController>(); }
	}

	private Targetable Targetable
	{
		get { return Actor.GetComponent<Targetable>(); }
	}

	protected override void Start()
	{
		base.Start();
	}

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		PhysicsUtils.ClampTransformYToNavMesh(m_portalAction.PortalTransform);
		m_portal = ObjectUtils.Instantiate(Controller.PortalPrefab, m_portalAction.PortalTransform, worldPositionStays: true);
		Controller.Destination = m_portal.transform;

		return true;
	}

	public override void Complete()
	{
		m_portal.Stop();
		m_portal = null;

		base.Complete();
	}
}
