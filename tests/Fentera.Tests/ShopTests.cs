using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// A shop card met on the map: its stock bought and sold for gold, at the shop's prices, and what the gold does not
    /// reach refused.
    /// </summary>
    public class ShopTests : EngineTest
    {
        [Fact]
        public void AShopMetOnTheMapSellsACardBuysItBackAndRefusesOneTooDear()
        {
            Random.InitState(9);
            List<string> states = StartGame(Campaign, 8800, Path.Combine(DataFolder, "shop.input"));

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Intro", "GameState_Map", "GameState_Post" }, states);
            // Thirteen gold on reaching level 1 (DungeonMapTests), three paid for the cheap card, one back for it sold at
            // half price; the dear card's twenty stay out of reach.
            Assert.Equal(11, Player.Instance.Gold.Get());
            Assert.Equal(new[] { "Shop_TestCheap" }, DeckManager.Instance.BanishDeck.Cards.Select(a_card => a_card.CardData.Id));
            Assert.Empty(DeckManager.Instance.GainDeck.Cards);
            // The dear card was refused: it stays in the shop's strip.
            Assert.Equal(new[] { "Shop_TestDear" }, UI3D.Instance.CardChoice.Container.Cards.Select(a_card => a_card.CardData.Id));
            Assert.Equal(1, Encounter.DungeonEncounterHistory["Shop_Test"]);
        }

        [Fact]
        public void PricesAreTheCardsValueTimesTheShopsMultiplierAndABuyNeedsTheGold()
        {
            StartGame(Campaign, 60);
            IPurchasable cheap = (FortuneCard)CardManager.Instance.GetCardById("Shop_TestCheap");
            IPurchasable dear = (FortuneCard)CardManager.Instance.GetCardById("Shop_TestDear");
            var shop = new Shop(new Shop.ShopData { BuyMultiplier = 1.5f, SellMultiplier = 0.5f });
            Player.Instance.Gold.Set(30);

            Assert.Equal(ShopState.StateType.Buy, shop.ActiveState.Type);
            Assert.Equal(4, shop.GetActiveValue(cheap));
            Assert.Equal(30, shop.GetActiveValue(dear));
            Assert.True(shop.CanTransact(dear));
            Player.Instance.Gold.Set(29);
            Assert.False(shop.CanTransact(dear));
            Assert.True(shop.CanTransact(cheap));

            shop.SetActivateState(ShopState.StateType.Sell);
            Assert.Equal(1, shop.GetActiveValue(cheap));
            Assert.Equal(10, shop.GetActiveValue(dear));
            Player.Instance.Gold.Set(0);
            Assert.True(shop.CanTransact(dear));
        }
    }
}
