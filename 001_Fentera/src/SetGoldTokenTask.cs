using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Name("Set Gold Challenge Token")]
[Category("Challenge")]
public class SetGoldTokenTask : ActionTask
{
    [SerializeField, HideInInspector]
    public BBParameter<bool> m_winToken = new BBParameter<bool>(false);

    protected override string info
    {
        get
        {
            return "Win Gold: " + m_winToken;
        }
    }

    protected override void OnExecute()
    {
        base.OnExecute();
        StartCoroutine(UpdateTokenState());
    }

    // If we're losing a challenge with secret token (aka "Spicy Steak Challenge")
    // Make goldie jump back from table to player's pocket
    private IEnumerator UpdateTokenState()
    {
        // The outcome is stored before any animation, so readers of WinGoldToken see it while the
        // animation plays.
        Challenge.Instance.WinGoldToken = m_winToken.value;

        // The animation plays only on a loss, on a card that can give tokens, and with an existing
        // token instance; otherwise the action ends right away.
        if (!m_winToken.value               // lose
            && Challenge.Instance.Card.CanGiveTokens // secret token
            && Challenge.Instance.Card.TokenOwner.TokenInstance != null // goldie
        ) {
            TokenManager tokenMgr = TokenManager.Instance;
            List<Token> tokens = new List<Token>();
            tokens.Add(Challenge.Instance.Card.TokenOwner.TokenInstance);
            // The action waits for the animation to finish before EndAction, so the graph does not
            // move on mid-animation.
            yield return StartCoroutine(tokenMgr.PlayLoseBetAnimation(
                tokens, Challenge.Instance.Card, null));
        }

        // Done
        EndAction();
    }
}
