/*
 * Gives equipment card modifiers extra attach and detach event types on top of those the base card
 * modifier supplies. Each getter takes the base class's list, appends the equipped or unequipped
 * event types in simple and card form, and returns that list.
 */
using System;
using System.Collections.Generic;
using Fentera;

public class EquipmentCardMetaModifier : CardMetaModifier<EquipmentCard>
{
    public override List<Type> DefaultAttachEventTypes
    {
        get
        {
            List<Type> types = base.DefaultAttachEventTypes;
            types.Add(typeof(SimpleEventOnEquipmentCardEquipped));
            types.Add(typeof(CardEventOnEquipmentCardEquipped));
            return types;
        }
    }
    public override List<Type> DefaultDetachEventTypes
    {
        get
        {
            List<Type> types = base.DefaultDetachEventTypes;
            types.Add(typeof(SimpleEventOnEquipmentCardUnequipped));
            types.Add(typeof(CardEventOnEquipmentCardUnequipped));
            return types;
        }  
    }
}
