/*
 * Shows a title, an icon and an optional silver or gold border for the targeted challenge. Each
 * part is tweened in only when its content changes. Owners control visibility through Transition
 * and fill the content through Set.
 */
using UnityEngine;

public class UIChallengeNavDisplay : MonoBehaviour
{
	[SerializeField] private UILabel m_title;
	[SerializeField] private UISprite m_icon;
	[SerializeField] private UISprite m_silverBorder;
	[SerializeField] private UISprite m_goldBorder;
	[SerializeField] private Transition m_transition;

	/// <summary>
	/// The border currently shown, or null when there is none, so a change to None tweens the old
	/// border out.
	/// </summary>
	private UISprite m_currentBorder;

	public Transition Transition {get{return m_transition;}}

    public class Data
    {
    	public IStringLibraryReader Reader;
    	public StringLibrary StringLib;
    	public string SpriteName;
    	public BorderType Border;
    }

    public enum BorderType
    {
    	None,
    	Silver,
    	Gold,
    }

	public void Set(Data a_data)
	{
		//Title
		if(m_title != null)
		{
			UILocalize loc = m_title.GetComponent<UILocalize>();

			//Only tween if needed
			if(!UILocalize.ContainsReader(loc, a_data.Reader))
			{
				TweenIn(m_title);
				UIUtils.SetLabelText(m_title, a_data.Reader, a_data.StringLib, new object[0]);
			}
		}

		//Icons
		if(m_icon != null && a_data.SpriteName != m_icon.spriteName)
		{
			TweenIn(m_icon);
			m_icon.spriteName = a_data.SpriteName;
		}

		//Border
		UISprite newBorder = null;
		// None leaves newBorder null.
		switch(a_data.Border)
		{
			case BorderType.Silver: newBorder = m_silverBorder; break;
			case BorderType.Gold: newBorder = m_goldBorder; break;
		}

		if(m_currentBorder != newBorder)
		{
			if(m_currentBorder != null)
			{
				TweenOut(m_currentBorder);
				m_currentBorder = null;
			}

			if(newBorder != null)
			{
				m_currentBorder = newBorder;
				TweenIn(newBorder);
			}
		}
	}

	/// <summary>
	/// The direction is set before the reset so each tween restarts from the beginning of its
	/// forward play; enabling it makes it run.
	/// </summary>
	private void TweenIn(Component a_component)
	{
		UITweener[] tweens = a_component.GetComponents<UITweener>();
		
		foreach(UITweener tween in tweens)
		{
			tween.PlayForward();
			tween.ResetToBeginning();
			tween.enabled = true;
		}
	}

	/// <summary>
	/// The same restart as TweenIn, but played in reverse, so the component tweens back out.
	/// </summary>
	private void TweenOut(Component a_component)
	{
		UITweener[] tweens = a_component.GetComponents<UITweener>();
		
		foreach(UITweener tween in tweens)
		{
			tween.PlayReverse();
			tween.ResetToBeginning();
			tween.enabled = true;
		}
	}
}
