using Fentera.EnvironmentalStates;

/// <summary>
/// A scene picked from a scene set, with the environment state it is played in.
/// </summary>
public class SceneResult
{
    public Scene Scene;
    public EnvironmentStateType Type;
}
