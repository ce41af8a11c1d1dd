/*
 * Global holder of camera modifiers. Each LateUpdate, every modifier in the list is applied to
 * this object's transform in order, so later modifiers see earlier changes. Instance is set in
 * Awake and cleared on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICamera3D : MonoBehaviour, IModifiableCamera {
	public static UICamera3D Instance { get; private set; }

	private List<ICameraModifier> m_cameraModifiers = new List<ICameraModifier>();

	//Instance methods:
	private void Awake() {
		Instance = this;
	}

	private void OnDestroy() {
		Instance = null;
	}

	private void LateUpdate() {
		for ( int i = 0; i < m_cameraModifiers.Count; ++i ) {
			m_cameraModifiers[i].Apply( transform );
		}
	}

	//IModifiableCamera implementation:
	public void Add( ICameraModifier a_modifier ) {
		m_cameraModifiers.Add( a_modifier );
	}

	public void Remove( ICameraModifier a_modifier ) {
		m_cameraModifiers.Remove( a_modifier );
	}
}
