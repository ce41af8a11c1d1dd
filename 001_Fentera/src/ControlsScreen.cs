/*
 * Settings screen that holds the binding grids. It builds them once in Start, pauses a running
 * level while shown and resumes it when hidden, and will not leave while any binding row is marked
 * invalid.
 */
using UnityEngine;
using InControl;

public class ControlsScreen : SettingsScreen
{
    [SerializeField]
    private ControlsBindingsGrid[] m_bindingsGrids;

    [SerializeField]
    private PauseMenuButton m_defaultsItem;

    [SerializeField]
    private UIPanel m_panel;

    [SerializeField]
    private ControllerScreen m_controllerScreen;

    [SerializeField]
    private Dialogue m_invalidDialoguePrefab;

    protected override void Awake()
    {
        base.Awake();

        m_defaultsItem.OverrideOnClick = (b) => { this.OnDefaults(); };
    }

    private void Start()
    {
    	for (int i = 0; i < m_bindingsGrids.Length; ++i)
    	{
            // The first grid gets no upper neighbour; each later grid is linked under the one
            // before it, so array order sets navigation order.
            m_bindingsGrids[i].Init(i <= 0 ? null : m_bindingsGrids[i - 1].SelectableGroup);
    	}

        m_controllerScreen.Refresh();
    }

    public override void OnTransitionStart(Menu a_menu, bool a_showing)
    {
        base.OnTransitionStart(a_menu, a_showing);

        if (a_showing)
        {
            // Only a level in play is paused. On hide, any pause state returns to play, whether or
            // not this screen set it.
            GameState_Level_Play levelPlayGameState = Game.Instance.ActiveGameState as GameState_Level_Play;
        
            if (levelPlayGameState != null)
            {
                Game.Instance.SetActiveGameState<GameState_Level_Pause>();
            }

            UISelection.UnlockGroup(this.SelectableGroup);
            UISelection.TrySetGroup(this.SelectableGroup);

            RefreshGrids();
        }
        else
        {
            GameState_Level_Pause levelPauseGameState = Game.Instance.ActiveGameState as GameState_Level_Pause;

            if (levelPauseGameState != null)
            {
                Game.Instance.SetActiveGameState<GameState_Level_Play>();
            }
        }
    }

    public void OnBack()
    {
        bool valid = true;

        // check for duplicate bindings
        for (int i = 0; i < m_bindingsGrids.Length; ++i)
        {
	        ControlsBindingsGrid grid = m_bindingsGrids[i];

	        for (int j = 0; j < grid.BindElements.Count; ++j)
	        {
	        	ControlBindElement bind = grid.BindElements[j];

        		if (bind.Invalid == true)
        		{
        			// The break only leaves the current grid's loop; later grids are still
        			// scanned, but valid cannot return to true.
        			valid = false;

        			break;
        		}
	        }
        }

        MenuManager mm = MenuManager.Instance;

        if (valid == true)
        {
            mm.PauseMenuManager.SetState(PauseMenuManager.State.StateName.Pause);
        }
        else
        {
        	Dialogue.Show(m_invalidDialoguePrefab);
        }
    }

    private void OnDefaults()
    {
        RefreshGrids();
    }

    private void RefreshGrids()
    {
        for (int i = 0; i < m_bindingsGrids.Length; ++i)
        {
            m_bindingsGrids[i].Refresh();
        }
    }
}
