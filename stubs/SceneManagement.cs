// Stand-in of UnityEngine.SceneManagement: loading a scene, at the end of the frame, removes the
// current scene's objects and runs the builder that the host registered under that name.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => StandIn.Engine.RequestScene(sceneName);
    }
}
