/*
 * Plays one looping named clip at a time, each on its own persistent AudioSource object, and fades
 * between them. AddClip registers clips in a name-keyed dictionary. PlayClip switches at once,
 * while PlayWithFade and StopWithFade only set a fade mode that FixedUpdate advances each physics
 * step. A fade-out toward another clip stops the old source, starts the queued clip at zero volume
 * and then fades it in toward the volume given to SetVolume.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Norreno Studios/Audio/JukeBox Component")]
public class JukeBoxComponent : MonoBehaviour
{
	private enum FadeMode
	{
		NONE,
		IN,
		OUT,
		OUT_STOP
	}
	
	/// <summary>
	/// Stays 0 until SetVolume is called, so a fade-in started before then ends on its first step.
	/// </summary>
	private float _targetVolume;
	
	private Dictionary<string, AudioSource>	_jukebox;
	private string _currentClip;
	
	private FadeMode _fadeMode;
	/// <summary>
	/// Clip queued to start once an OUT fade reaches silence.
	/// </summary>
	private string _nextClip;
	private float _fadeSpeed;
	
	private void Awake()
	{
		_jukebox = new Dictionary<string, AudioSource>();
		_currentClip = null;
		_nextClip = null;
		_fadeMode = FadeMode.NONE;
	}
	
	private void FixedUpdate()
	{
		if (_fadeMode == FadeMode.IN)
		{
			// Each step closes a fraction fadeSpeed * fixedDeltaTime of the remaining gap, so
			// fadeSpeed 5 with 0.02 s steps closes 10% per step. Lerp clamps that fraction to 1,
			// so a very large speed jumps straight to the target.
			_jukebox[_currentClip].volume
				= Mathf.Lerp(
					_jukebox[_currentClip].volume, _targetVolume, _fadeSpeed * Time.fixedDeltaTime);
			
			// The exponential approach never reaches the target by itself, so this snap is what
			// lets the fade end.
			if (Mathf.Abs(_jukebox[_currentClip].volume - _targetVolume) <= 0.01f)
			{
				_jukebox[_currentClip].volume = _targetVolume;
			}
			
			if (_jukebox[_currentClip].volume >= _targetVolume)
			{
				_jukebox[_currentClip].volume = _targetVolume;
				_fadeMode = FadeMode.NONE;
			}
		}
		else if (_fadeMode == FadeMode.OUT)
		{
			_jukebox[_currentClip].volume
				= Mathf.Lerp(
					_jukebox[_currentClip].volume, 0.0f, _fadeSpeed * Time.fixedDeltaTime);
			
			if (_jukebox[_currentClip].volume <= 0.01f)
			{
				_jukebox[_currentClip].volume = 0.0f;
			}
			
			if (_jukebox[_currentClip].volume <= 0.0f)
			{
				// The queued clip starts silent and the mode flips to IN, so the new clip fades up
				// in the following steps.
				_jukebox[_currentClip].Stop();
				
				_currentClip = _nextClip;
				_nextClip = null;
				
				_jukebox[_currentClip].volume = 0.0f;
				_jukebox[_currentClip].Play();
				_fadeMode = FadeMode.IN;
			}
		}
		else if (_fadeMode == FadeMode.OUT_STOP)
		{
			if (_currentClip != null)
			{
				_jukebox[_currentClip].volume
					= Mathf.Lerp(
						_jukebox[_currentClip].volume, 0.0f, _fadeSpeed * Time.fixedDeltaTime);
				
				if (_jukebox[_currentClip].volume <= 0.01f)
				{
					_jukebox[_currentClip].volume = 0.0f;
				}
				
				if (_jukebox[_currentClip].volume <= 0.0f)
				{
					_jukebox[_currentClip].Stop();
				
					_currentClip = null;
					_nextClip = null;
					
					_fadeMode = FadeMode.NONE;
				}
			}
			else
			{
				// A stop requested with no current clip just clears the mode.
				_fadeMode = FadeMode.NONE;
			}
		}
	}
	
	public void AddClip(string name, AudioClip clip)
	{
		// Lets AddClip work even if it is called before Awake.
		if (_jukebox == null)
		{
			_jukebox = new Dictionary<string, AudioSource>();
		}
		
		// Check for exiting clip.
		if (_jukebox.ContainsKey(name) == false)
		{
			GameObject clipHolder = new GameObject();
			clipHolder.name = name;
			AudioSource source = clipHolder.AddComponent(typeof(AudioSource)) as AudioSource;
			source.clip = clip;
			source.loop = true;
			source.playOnAwake = false;
			source.ignoreListenerVolume = true;
			// The clip objects survive scene loads and last until RemoveClip or DestroyAll
			// destroys them.
			DontDestroyOnLoad(clipHolder);
			
			// Add to jukebox.
			_jukebox.Add(name, source);
		}
	}
	
	public void RemoveClip(string name)
	{
		if (_jukebox.ContainsKey(name) == true)
		{
			// Stopping first clears _currentClip, so FixedUpdate never indexes the removed key.
			if (_currentClip == name)
			{
				StopClip();
			}
			
			Destroy(_jukebox[name].gameObject);
			_jukebox.Remove(name);
		}
	}
	
	public void PlayClip(string name)
	{
		if (name == _currentClip)
		{
			// The current clip keeps playing: only the fade is cancelled.
			_fadeMode = FadeMode.NONE;
			_jukebox[name].volume = _targetVolume;
			return;
		}
		
		_fadeMode = FadeMode.NONE;

		if (_currentClip != null) 
		{
			StopClip();
		}
		
		_jukebox[name].volume = _targetVolume;
		_jukebox[name].Play();
		
		_currentClip = name;
	}
	
	public void PlayWithFade(string name, float fadeSpeed)
	{
		// If the current clip is fading out, the request falls through and fades it back in
		// without restarting it.
		if (name == _currentClip)
		{
			if (_fadeMode == FadeMode.IN)
			{
				return;
			}
		}
		
		_fadeSpeed = fadeSpeed;
		
		// A different clip fades out first; FixedUpdate starts the new one later.
		if (_currentClip != null && name != _currentClip)
		{
			_fadeMode = FadeMode.OUT;
			_nextClip = name;
		}
		else
		{
			_fadeMode = FadeMode.IN;
			_nextClip = null;
			
			if (name != _currentClip)
			{
				_currentClip = name;
				
				_jukebox[name].volume = 0.0f;
				_jukebox[name].Play();
			}
		}
	}
	
	/// <summary>
	/// Compares names only, so it is true during fades and for a null name when nothing is
	/// selected.
	/// </summary>
	public bool IsPlaying(string name)
	{
		if (_currentClip == name)
		{
			return true;
		} 
		else 
		{
			return false;
		}
	}
	
	public void StopWithFade(float fadeSpeed)
	{
		_fadeSpeed = fadeSpeed;
		_fadeMode = FadeMode.OUT_STOP;
	}
	
	public void StopClip()
	{
		if (_currentClip != null)
		{
			_jukebox[_currentClip].Stop();
		}
		
		_fadeMode = FadeMode.NONE;
		_currentClip = null;
	}
	
	/// <summary>
	/// Overrides any fade progress on the current source.
	/// </summary>
	public void SetVolume(float vol)
	{
		_targetVolume = vol;
		if (_currentClip != null)
		{
			_jukebox[_currentClip].volume = _targetVolume;
		}
	}
	
	public void DestroyAll()
	{
		foreach(KeyValuePair<string, AudioSource> source in _jukebox)
		{
			Destroy(source.Value.gameObject);
		}
		_jukebox.Clear();
	}
	
	/// <summary>
	/// Null when no clip is selected.
	/// </summary>
	public string currentClip
	{
		get
		{
			return _currentClip;
		}
	}
}
