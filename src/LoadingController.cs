using UnityEngine;

/// <summary>
/// Plain singleton, not a MonoBehaviour, so it needs no object in the scene and works in every
/// scene, also one started on its own.
/// </summary>
public class LoadingController
{
	/// <summary>
	/// Each value is named after the scene it loads.
	/// </summary>
	public enum Scene
	{
		MainMenu,
		Game,
		Scores,
		HelpMenu
	}

	private static LoadingController instance;

	/// <summary>
	/// Made on first use.
	/// </summary>
	public static LoadingController Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new LoadingController();
			}
			return instance;
		}
	}

	/// <summary>
	/// The scene is loaded at the end of the current frame.
	/// </summary>
	public void LoadScene(Scene scene)
	{
		Application.LoadLevel(scene.ToString());
	}
}
