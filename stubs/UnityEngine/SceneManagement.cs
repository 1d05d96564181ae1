// Stand-in for the Unity engine (not Unity's code): scenes loaded from the host's build list.
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		private readonly SceneData _Data;

		internal Scene(SceneData data)
		{
			_Data = data;
		}

		public string name { get { return _Data == null ? null : _Data.Name; } }
		public bool isLoaded { get { return World.Loaded.Contains(_Data); } }

		internal SceneData Data { get { return _Data; } }
	}

	public static class SceneManager
	{
		public static int sceneCount { get { return World.Loaded.Count; } }
		public static int sceneCountInBuildSettings { get { return World.BuildScenes.Count; } }

		public static Scene GetSceneAt(int index) { return new Scene(World.Loaded[index]); }

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
				return false;
			World.Active = scene.Data;
			return true;
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			LoadSceneAsync(BuildIndex(sceneName), mode);
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var operation = new AsyncOperation();
			World.LoadLater(sceneBuildIndex, mode == LoadSceneMode.Additive, operation);
			return operation;
		}

		public static bool UnloadScene(string sceneName)
		{
			var scene = World.Loaded.FirstOrDefault(s => s.Name == sceneName);
			if (scene == null)
				return false;
			World.Unload(scene);
			return true;
		}

		internal static int BuildIndex(string sceneName)
		{
			return World.BuildScenes.FindIndex(s => s.Key == sceneName);
		}
	}
}
