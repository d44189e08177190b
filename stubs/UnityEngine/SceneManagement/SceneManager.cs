// Stand-in for UnityEngine.SceneManagement: LoadScene loads at the end of the frame through the
// builder that the start program registered for that name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static string active = "";
        public static Scene GetActiveScene() { return new Scene { name = active }; }
        public static void LoadScene(string name) { Host.RequestScene(name); }
    }
}
