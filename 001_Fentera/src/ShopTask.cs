/*
 * Creates the encounter's shop with buy and sell price multipliers taken from blackboard
 * parameters, both defaulting to 1, then ends at once.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Shop")]
[Name("Begin Shop")]
public class ShopTask : ActionTask
{
    [SerializeField]
    [HideInInspector]
    public BBParameter<float> m_buyMultiplier = new BBParameter<float>(1f);

    [SerializeField]
    [HideInInspector]
    public BBParameter<float> m_sellMultiplier = new BBParameter<float>(1f);

    protected override void OnExecute()
    {
        Shop.ShopData data = new Shop.ShopData()
        {
            BuyMultiplier = m_buyMultiplier,
            SellMultiplier = m_sellMultiplier,
        };

        Encounter.Instance.CreateShop(data);
        EndAction();
    }
}
