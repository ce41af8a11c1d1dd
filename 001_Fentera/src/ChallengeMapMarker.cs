/*
 * A screen-space marker that follows a location model's "head" attach node and shows the card
 * title and icon. Set binds it to a location, and UpdateState colours it by whether the challenge
 * has been completed. Show and Hide tween the Offset property, and Update copies that offset to
 * the pivot each frame, so the tween moves the pivot. Each call cancels the opposite tweens first.
 */
using UnityEngine;

public class ChallengeMapMarker : MonoBehaviour
{
	[SerializeField]
	private UILabel m_label;

	[SerializeField]
	private Transition m_transition;

	[SerializeField]
	private UIPanel m_clippingPanel;

	[SerializeField]
	private float m_labelClippingOffset;

	[SerializeField]
	private UISprite m_iconSprite;

	[SerializeField]
	private UIButtonColor[] m_spriteColours;

	[SerializeField]
	private WorldToScreenAnchor m_anchor;

	[SerializeField]
	private WorldToScreenAnchor m_bottomAnchor;

	[SerializeField]
	private Transform m_pivot;

	[SerializeField]
	private float m_clipDelay;

	[SerializeField]
	private Vector2 m_hoverOffset = Vector2.up;

	[SerializeField]
	private float m_offsetDuration = 0.3f;

	[SerializeField]
	private float m_clipDuration = 0.3f;

	private ChallengeMapLocation m_location;

	/// <summary>
	/// Current pivot offset, written by the tweens through the Offset property and applied in
	/// Update.
	/// </summary>
	private Vector2 m_offset;

	private GoTween m_showOffsetTween;

	private GoTween m_showClippingTween;

	private GoTween m_hideOffsetTween;

	private GoTween m_hideClippingTween;

	public ChallengeMapLocation Location
	{
		get
		{
			return m_location;
		}
	}

	public Vector2 Offset
	{
		get
		{
			return m_offset;
		}
		set
		{
			m_offset = value;
		}
	}

	private void Update()
	{
		m_pivot.localPosition = m_offset;
	}

	public void Set(ChallengeMapLocation a_location)
	{
		m_location = a_location;
		Camera uICamera = UI3D.Instance.UICamera.cachedCamera;
		Transform transform = m_location.AnimatedProp.Model.FindAttachNode("head");
		// Both anchors follow the same head node through the UI camera.
		m_anchor.Set(uICamera, transform.gameObject);
		m_bottomAnchor.Set(uICamera, transform.gameObject);
		UIUtils.SetLabelText(m_label, m_location.CardPrefab.Title, m_location.CardPrefab.StringLibrary);
		UpdateState();
	}

	public void UpdateState()
	{
		// The Hover colour state marks a challenge completed at least once; without a
		// ChallengeManager it stays Normal.
		UIButtonColor.State state = UIButtonColor.State.Normal;
		if (ChallengeManager.Instance != null)
		{
			int timesCompleted = ChallengeManager.Instance.GetTimesCompleted(m_location.CardPrefab);
			if (timesCompleted > 0)
			{
				state = UIButtonColor.State.Hover;
			}
		}
		for (int i = 0; i < m_spriteColours.Length; i++)
		{
			m_spriteColours[i].state = state;
		}
		m_iconSprite.spriteName = m_location.CardPrefab.ChallengePrefab.SpriteName;
	}

	public void Show()
	{
		// A show tween reference is kept after the tween finishes and is cleared only by Hide, so
		// repeated Show calls with no Hide between them do nothing.
		if (m_showOffsetTween != null || m_showClippingTween != null)
		{
			return;
		}
		if (m_hideOffsetTween != null)
		{
			m_hideOffsetTween.destroy();
			m_hideOffsetTween = null;
		}
		if (m_hideClippingTween != null)
		{
			m_hideClippingTween.destroy();
			m_hideClippingTween = null;
		}
		m_transition.SetAutoShow();
		m_showOffsetTween = AnimateOffset(m_hoverOffset);
	}

	/// <summary>
	/// Mirror of Show: ignored while hide tweens are held, it cancels show tweens and tweens the
	/// offset back to zero.
	/// </summary>
	public void Hide()
	{
		if (m_hideOffsetTween != null || m_hideClippingTween != null)
		{
			return;
		}
		if (m_showOffsetTween != null)
		{
			m_showOffsetTween.destroy();
			m_showOffsetTween = null;
		}
		if (m_showClippingTween != null)
		{
			m_showClippingTween.destroy();
			m_showClippingTween = null;
		}
		m_hideOffsetTween = AnimateOffset(Vector2.zero);
		m_transition.SetAutoHide();
	}

	private GoTween AnimateOffset(Vector2 a_offset)
	{
		// The property name must match Offset for the tween to find it; the ease is QuadIn over
		// m_offsetDuration.
		GoTweenConfig goTweenConfig = new GoTweenConfig().vector2Prop("Offset", a_offset).setEaseType(GoEaseType.QuadIn);
		GoTween goTween = Go.to(this, m_offsetDuration, goTweenConfig);
		goTween.autoRemoveOnComplete = true;
		return goTween;
	}

	/// <summary>
	/// Adjusts the pivot's depth, then after m_clipDelay tweens only the z component of the panel's
	/// clip region, keeping the other components.
	/// </summary>
	private GoTween AnimateClippingPanel(float a_clipZ, int a_panelDepth)
	{
		NGUITools.AdjustDepth(m_pivot.gameObject, a_panelDepth);
		UnityEngine.Vector4 baseClipRegion = m_clippingPanel.baseClipRegion;
		baseClipRegion.z = a_clipZ;
		GoTweenConfig goTweenConfig = new GoTweenConfig().vector4Prop("baseClipRegion", baseClipRegion).setEaseType(GoEaseType.QuadIn).setDelay(m_clipDelay);
		GoTween goTween = Go.to(m_clippingPanel, m_clipDuration, goTweenConfig);
		goTween.autoRemoveOnComplete = true;
		return goTween;
	}
}
