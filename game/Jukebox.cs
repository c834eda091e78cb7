using UnityEngine;

/// <summary>
/// Static front of the one JukeBoxComponent. The component is made on first use, on its own
/// object kept across scene loads, so volume set before GameDirector's Init is not lost.
/// </summary>
public static class Jukebox
{
	private static JukeBoxComponent _component;

	public static void Init()
	{
		if (_component != null)
			return;
		GameObject holder = new GameObject();
		holder.name = "Jukebox";
		Object.DontDestroyOnLoad(holder);
		_component = holder.AddComponent(typeof(JukeBoxComponent)) as JukeBoxComponent;
	}

	public static void AddClip(string name, AudioClip clip)
	{
		Init();
		_component.AddClip(name, clip);
	}

	public static void PlayWithFade(string name, float fadeSpeed)
	{
		Init();
		_component.PlayWithFade(name, fadeSpeed);
	}

	public static void SetVolume(float volume)
	{
		Init();
		_component.SetVolume(volume);
	}
}
