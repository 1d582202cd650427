/*
 * Passes a dictionary of arguments to the next scene through a static field that keeps its value
 * across the level load.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SceneManager
{
	static Dictionary<string, object> _arguments;
	static readonly string _mainMenuScene = "MainMenuScene";

	public static void LoadMainMenu(bool showFBLogin = false, bool showInvite = false)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("showFBLogin", showFBLogin);
		parameters.Add("showInvite", showInvite);

		LoadScene(_mainMenuScene, parameters);
	}

	public static void LoadScene(string sceneName, Dictionary<string, object> arguments = null)
	{
		// Each call replaces the earlier arguments, and a null argument clears them.
		_arguments = arguments;

		Application.LoadLevel(sceneName);
	}

	/// <summary>
	/// A missing key or no arguments gives default(T). The cast throws if the stored value is of
	/// another type, e.g. reading the bool "showInvite" as a string.
	/// </summary>
	public static T GetArgument<T>(string key)
	{
		if(_arguments != null && _arguments.ContainsKey(key))
		{
			return (T)_arguments[key];
		}

		return default(T);
	}
}
