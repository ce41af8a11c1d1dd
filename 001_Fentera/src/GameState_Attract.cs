/*
 * Shows the attract screen. On entry it fills the card container with challenge card instances up
 * to the layout's limit and covers any overflow with fake cards. It then adds the attract camera,
 * starts the dealer animation and music, and waits for the camera blend before pushing the menu
 * and showing the button. The first entry builds every card in one frame and posts the initial
 * voice trigger, while later entries spread card creation over frames. Dealer animation events
 * drive the card pulse effects, and exit pops the primary menus and disables the attract camera.
 */
using Fentera.EnvironmentalStates;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameState_Attract : GameState
{
	[UnityEngine.SerializeField] private Menu m_attractMenu;
	[UnityEngine.SerializeField] private AttractScreen m_attractScreen;
	[UnityEngine.SerializeField] private SoundSet m_music;
	[UnityEngine.SerializeField] private AttractCardContainerController m_cardController;

	/// <summary>
	/// Cleared on the first Startup, so only that first entry takes the single-frame path with the
	/// voice trigger.
	/// </summary>
	private bool m_isFirstAttract = true;

	protected override void OnEnter()
	{
		MenuManager.Instance.PopAll(MenuManager.StackPriority.Primary);
		StartCoroutine(Startup());
	}

	protected override void OnExit()
	{
		MenuManager.Instance.PopAll(MenuManager.StackPriority.Primary);
		CardCamera.Instance.AttractCamera.enabled = false;
	}

	private IEnumerator Startup()
	{
		LimitCardContainerLayout cardLimitLayout = m_cardController.Container.Layout as LimitCardContainerLayout;
		int cardLimit = cardLimitLayout.Limit;
		List<ChallengeCard> cards = ChallengeManager.Instance.ChallengeCardPrefabs.ToList();
		// Example: 12 prefabs with a limit of 8 gives 4 fake cards, and 5 prefabs gives 0 because
		// Max stops a negative count.
		int fakeCardCount = UnityEngine.Mathf.Max(0, cards.Count - cardLimit);
		cardLimitLayout.LayoutModel.SetFakeCardCount(fakeCardCount, m_cardController.Container.Cards);

		m_cardController.CardParticleWorld.RespawnAllParticles();

		if (m_isFirstAttract)
		{
			m_isFirstAttract = false;
			for (int i = 0; i < cards.Count && i < cardLimit; ++i)
			{
				Card cardInstance = Card.Create(cards[i], m_cardController.Container, true);
				cardInstance.MotionController.Cancel();
				m_cardController.Add(cardInstance);
			}
			Voice.Instance.PostTrigger(Voice.Trigger.Initial);
		}
		else
		{
			// One frame passes first, then another after each even index, so the cards arrive as
			// card 0, then cards 1 and 2, then 3 and 4, each group in its own frame.
			yield return null;
			for (int i = 0; i < cards.Count && i < cardLimit; ++i)
			{
				Card cardInstance = Card.Create(cards[i], m_cardController.Container, true);
				cardInstance.MotionController.Cancel();
				m_cardController.Add(cardInstance);

				if (i % 2 == 0)
				{
					yield return null;
				}
			}
		}

		DeckManager.Instance.StartingDeck.Clear();

		float cameraDuration = -1.0f;
		CardCamera cardCamera = CardCamera.Instance;

		if (cardCamera.TopCamera == cardCamera.StartCamera)
		{
			// A 4 second duration is used only when the start camera is on top; otherwise -1 is
			// passed to Add unchanged.
			cameraDuration = 4.0f;
		}
		cardCamera.Add(cardCamera.AttractCamera, cameraDuration);

		Dealer.Instance.PlayAnimation(Dealer.Animation.Attract, OnDealerAttractAnimationEvent);

		MusicManager.Instance.Push(m_music);

		while (cardCamera.IsActiveCameraBlending)
		{
			yield return null;
		}

		// The attract camera component is enabled only after the blend has finished.
		cardCamera.AttractCamera.enabled = true;

		// Push is retried every frame until the menu manager accepts it, and only then is the
		// button shown.
		while (!MenuManager.Instance.Push(m_attractMenu))
		{
			yield return null;
		}

		m_attractScreen.ShowButton();
	}

	private void OnDealerAttractAnimationEvent(AnimatorEvents a_animatorEvents, UnityEngine.AnimationEvent a_animationEvent)
	{
		// Events with any other string parameter are ignored.
		switch (a_animationEvent.stringParameter)
		{
			case "speed":
				m_cardController.PulseSpeed();
				break;
			case "size":
				m_cardController.PulseSize();
				break;
		}
	}
}
