/*
 * Shows the encounter detail panel of the configured type when m_visible is true, and hides it
 * otherwise.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using ParadoxNotion;
using UnityEngine;

[Name("Display Encounter UI")]
[Category("UI")]
public class DisplayEncounterUITask : ActionTask
{
  [SerializeField, HideInInspector] public BBParameter<EncounterDetailUI.EncounterDetailType> m_encounterDetailType = new BBParameter< EncounterDetailUI.EncounterDetailType>();
  [SerializeField, HideInInspector] public BBParameter<bool> m_visible = new BBParameter<bool>();

  public DisplayEncounterUITask()
  {

  }

  protected override void OnExecute()
  {
    base.OnExecute();

    if (m_visible.value)
    {
      EncounterDetailUI.Instance.Show(m_encounterDetailType);
    }
    else
    { 
      EncounterDetailUI.Instance.Hide();
    }

    // Ends in the same call, so the graph moves on as soon as Show or Hide returns.
    EndAction(); 
  }
}
