/*
 * A trial card that carries an Adventure and saves and loads its state alongside the base card
 * data. Activation chains three steps through callbacks: a zoomed confirmation view, then
 * equipping into the player trial deck, then beginning the adventure, whose completion calls
 * EndActivate with the original callback.
 */
using System;
using Fentera.Data;
using UnityEngine;

public class AdventureCard : TrialCard
{
  [SerializeField] private Adventure m_adventure;

  public override CardType    CardType       { get { return CardType.Adventure; } }
  public override IStringLibraryReader CardTypeString { get { return GlobalStrings.Instance.Adventure;  } }
  public Adventure            Adventure      { get { return m_adventure;        } }



  public override Fentera.Data.CardData Save()
  {
    // The base card data is wrapped so its fields are kept, with the adventure's saved state added
    // on top.
    var data      = new AdventureCardData(base.Save());
    data.AdventureData  = m_adventure.Save();
    return data;
  }

  public override void Load(Fentera.Data.CardData a_data)
  {
    base.Load(a_data);

    // When the data is not AdventureCardData, only the base fields load and the adventure keeps
    // its current state.
    var data  = a_data as AdventureCardData;
    if (data != null)
    {
      m_adventure.Load(data.AdventureData);
    }
  }

  // ActivateCard Callbacks.
  protected override void OnActivate_Equip(Action<Card> a_callback)
  {
    var zoomData        = new CardZoom.ZoomData();
    zoomData.Card       = this;
    zoomData.ConfirmAction  = (Card c) => OnActivate_ConfirmEquip(c as AdventureCard, a_callback);
    zoomData.InfoPanel  = UI2D.Instance.NewCardInfoPanel;
    zoomData.ConfirmText  = UIStrings.Instance.Continue;

    UI3D.Instance.CardZoom.Zoom(zoomData);
  }

  private void OnActivate_ConfirmEquip(AdventureCard a_card, Action<Card> a_callback)
  {
    var equipData             = new PlayerTrials.EquipData();
    equipData.Card            = a_card;
    equipData.TargetContainer = DeckManager.Instance.PlayerTrialDeck;
    // The equipped card is cast back to AdventureCard before the adventure begins.
    equipData.Callback        = (TrialCard c) => OnActivate_BeginAdventure(c as AdventureCard, a_callback);

    PlayerTrials.Equip(equipData);
  }

  private void OnActivate_BeginAdventure(AdventureCard a_card, Action<Card> a_callback)
  {
    m_adventure.Begin(a_card, () => EndActivate(a_callback) );
  }
}
