// Stand-in for the game engine's scene management: the scenes are built by the host's registered
// builders; a load takes effect at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public enum LocalPhysicsMode { None, Physics2D, Physics3D }

    public struct CreateSceneParameters
    {
        public CreateSceneParameters(LocalPhysicsMode physicsMode) { }
    }

    public struct Scene
    {
        internal SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public PhysicsScene GetPhysicsScene() => new PhysicsScene(data);
    }

    public static class SceneManager
    {
        /// <summary>An unknown name logs an error and loads nothing.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!EngineHost.HasScene(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            EngineHost.RequestLoad(sceneName);
        }

        public static Scene GetActiveScene() => new Scene(EngineHost.activeScene);

        /// <summary>Each scene has its own physics here.</summary>
        public static Scene CreateScene(string sceneName, CreateSceneParameters parameters) => new Scene(EngineHost.CreateScene(sceneName));

        public static void MoveGameObjectToScene(GameObject go, Scene scene) => EngineHost.SetScene(go, scene.data);
    }
}
