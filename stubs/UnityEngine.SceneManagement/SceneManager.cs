// Stand-in for Unity's scene management: a load is carried out at the end of the frame by Host,
// which destroys what is not kept and builds the scene again.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Host.requestScene(sceneName, null); }

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation operation = new AsyncOperation();
			Host.requestScene(sceneName, operation);
			return operation;
		}
	}
}
