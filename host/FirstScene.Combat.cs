// The first scene's part of combat: the manager that loads a fight's level from its bundle beside the card table.
using UnityEngine;

public static partial class FirstScene
{
    private static void CreateCombat(GameObject a_root, GameObject a_states)
    {
        a_root.AddComponent<LevelManager>();
    }
}
