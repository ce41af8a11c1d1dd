// Stand-in for the engine's UnityEngine.Terrain and TerrainData: grass wave settings kept as plain state.
namespace UnityEngine
{
    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; } = new TerrainData();
    }

    public sealed class TerrainData : Object
    {
        public float wavingGrassAmount { get; set; } = 0.5f;
        public float wavingGrassSpeed { get; set; } = 0.5f;
        public float wavingGrassStrength { get; set; } = 0.5f;
    }
}
