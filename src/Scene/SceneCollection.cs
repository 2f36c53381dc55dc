/*
 * Names of the game's scenes.
 */
namespace Fenrivel.Scene
{
    public static class SceneCollection
    {
        public const string GameScene = "GameScene";
        public const string NewScoreSummary = "NewScoreSummary";
    }
}
