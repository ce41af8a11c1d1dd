/*
 * Records which addon a scene object belongs to through a serialized link, and answers parent,
 * membership and unlock queries by resolving that link. A missing or empty link means no parent,
 * membership in no addon, and locked.
 */
using UnityEngine;

public class AddonContent : MonoBehaviour {
	[SerializeField] private AddonLink m_parentAddon = null;

	//Properties:
	public Addon Parent { get {
		if ( m_parentAddon != null && m_parentAddon.IsNull == false ) {
			return m_parentAddon.Resolve();
		}
		return null;
	}}

	//Instance methods:
	public void Set( Addon a_addon ) {
		Debug.Log( "Setting " + name + " to be part of addon: " + a_addon.AssetId );
		m_parentAddon = new AddonLink( a_addon );
	}

	public bool IsInAddon( Addon a_addon ) {
		return m_parentAddon != null && m_parentAddon.IsNull == false && m_parentAddon.Id == a_addon.AssetId;
	}

	public bool IsUnlocked() {
		if ( m_parentAddon != null && m_parentAddon.IsNull == false ) {
			Addon parent = m_parentAddon.Resolve();
			if ( parent != null ) {
				return parent.IsAvailable();
			}
		}
		return false;
	}
}
