using UnityEngine;

/// <summary>
/// The Hunter's Blade: holds its effects on the target and shows the hunter's vision on the
/// target's materials, as strong as the target's health is high.
/// </summary>
public class CombatEffectBuffHuntersBlade : CombatEffectBuff
{
    #region Inspector Variables

    [SerializeField]
    private string[] m_multiNodes = new string[0];

    #endregion

    #region Properties

    /// <summary>
    /// The multi nodes of the target's model whose renderers show the vision.
    /// </summary>
    public string[] MultiNodes
    {
        get { return m_multiNodes; }
    }

    #endregion

    #region CombatEffectBuff

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffHuntersBlade(this, a_targetController);
    }

    #endregion
}
