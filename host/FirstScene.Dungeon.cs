// The first scene's dungeon map: what the map needs beyond its layout to end a level, with the references the scene
// would set.
using UnityEngine;

public static partial class FirstScene
{
    private static void CreateDungeon(GameObject a_root, GameObject a_states)
    {
        GameObject table = a_root.transform.Find("CardTable").gameObject;
        Map map = table.GetComponentInChildren<Map>(true);

        // The table itself, whose prop plays the effects of dealing and clearing the map.
        CardTable cardTable = table.AddComponent<CardTable>();
        Model tableModel = Child<Model>(table, "TableProp");
        AnimatedProp tableProp = tableModel.gameObject.AddComponent<AnimatedProp>();
        Set(tableProp, "m_model", tableModel);
        Set(tableProp, "m_effectSet", tableModel.gameObject.AddComponent<EffectSet>());
        Set(cardTable, "m_prop", tableProp);

        // The discard that clears a level's map, slot by slot, before the next level is dealt.
        Set(map, "m_mapDiscard", Child<MapDiscard>(map.gameObject, "MapDiscard"));
    }
}
