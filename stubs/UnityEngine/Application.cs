// Stand-in for the Unity engine (UnityEngine): Application (scene loads go through Engine; no scenes are built).
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isPlaying => true;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static string persistentDataPath
		{
			get
			{
				// Unity gives a fixed folder per app; this reads GAME_DATA_DIR or uses game_data
				// under the temp path, creating it on each read.
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game_data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static void LoadLevel(string name) => Engine.LoadScene(name, false);
		public static AsyncOperation LoadLevelAsync(string levelName) => Engine.LoadSceneAsync(levelName, false);
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) => Engine.LoadSceneAsync(levelName, true);
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
		public static void Quit() => Engine.QuitRequested = true;
	}
}
