using NodeCanvas.Framework;
using ParadoxNotion.Design;

/// <summary>
/// The token staked on the current bet is won: it joins the pending tokens in the bowl. Without a
/// bet nothing happens. Ends at once.
/// </summary>
[Name("Win Token")]
[Category("Token")]
public class WinTokenTask : ActionTask
{
    protected override void OnExecute()
    {
        TokenManager tokenManager = TokenManager.Instance;
        if (tokenManager != null && tokenManager.HasBet)
        {
            tokenManager.BetTokenToPending(tokenManager.CurrentBet);
        }

        EndAction();
    }

    protected override string info
    {
        get { return "Win Token\n(of the current bet)"; }
    }
}
