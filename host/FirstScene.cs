// The engine's part of the first scene: the objects that the scene file would hold, made with the game's own components.
using UnityEngine;

public static class FirstScene
{
    public static void Create()
    {
        var game = new GameObject("Game");
        game.AddComponent<SteamManager>();
    }
}
