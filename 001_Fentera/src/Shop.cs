/*
 * Runs a shop as a small state machine over two modes, buy and sell, which the constructor creates
 * with buy active. Pricing, affordability checks, transactions and UI strings are all forwarded to
 * the active state along with the shop's ShopData, so switching with SetActivateState changes
 * every result. The shop also acts as the stat-mod source that the states pass when they change a
 * stat.
 */
using NodeCanvas.Framework;
using System;
using System.Collections.Generic;

public class Shop : IStatModSource
{
    public class ShopData
    {
        /// <summary>
        /// A null multiplier leaves the item's Value unscaled.
        /// </summary>
        public BBParameter<float> BuyMultiplier;
        public BBParameter<float> SellMultiplier;
    }

    ShopData m_data;
    ShopState m_activeState;
    List<ShopState> m_states = new List<ShopState>();
    public ShopState ActiveState { get { return m_activeState; } }

    public Shop(ShopData a_shopData)
    {
        m_data = a_shopData;
        m_states.Add(new ShopState_Buy());
        m_states.Add(new ShopState_Sell());

        SetActivateState(ShopState.StateType.Buy);
    }

    public void SetActivateState(ShopState.StateType a_state)
    {
        for (int iState = 0; iState < m_states.Count; ++iState)
        {
            ShopState state = m_states[iState];
            // The first state with the requested type wins; an unmatched type leaves the active
            // state unchanged.
            if (state.Type == a_state)
            {
                m_activeState = state;
                return;
            }
        }
    }

    public int GetActiveValue(IPurchasable a_purchasable)
    {
        return m_activeState.GetValue(a_purchasable, m_data);
    }

    public IStringLibraryReader GetNavbarText()
    {
        return m_activeState.GetNavbarText();
    }

    public IStringLibraryReader GetButtonText()
    {
        return m_activeState.GetButtonText();
    }
    #region IStateState Passthrough
    public bool CanTransact(IPurchasable a_purchasable)
    {
        return m_activeState.CanTransact(a_purchasable, m_data);
    }

    public void ApplyTransaction(IPurchasable a_purchasable, System.Action a_callback)
    {
        m_activeState.ApplyTransaction(a_purchasable, m_data, a_callback);
    }
    #endregion

    #region IStatModSource
    public IStatModSource StatModSource
    {
        get { return this; }
    }
    #endregion
}
