// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: LoadScene switches to the scene of that name at the
// start of the next frame (its objects are the root scripts the host registered for it, see EngineHost).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
	}
}
