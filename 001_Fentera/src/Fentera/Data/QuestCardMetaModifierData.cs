/*
 * A serializable MetaModifierData subtype that declares no fields.
 */
using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    [Serializable]
    public class QuestCardMetaModifierData : MetaModifierData
    {
    }
}
