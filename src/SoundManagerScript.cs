/*
 * Keeps one persistent audio object for the game: the first instance to wake builds four
 * AudioSources from Resources clips and survives scene loads, and later copies destroy themselves.
 * Start loads Settings if needed and begins the looping soundtrack, while PlaySound and
 * StartSoundtrack consult Settings before playing.
 */
using UnityEngine;

public class SoundManagerScript : MonoBehaviour
{
	private AudioSource clickSound;

	private AudioSource ballSound;

	private AudioSource movementSound;

	private AudioSource soundtrack;

	private static SoundManagerScript _singleton;

	public static SoundManagerScript singleton
	{
		get
		{
			if (SoundManagerScript._singleton == null)
			{
				// Looks up an instance already in the scene rather than creating one.
				SoundManagerScript._singleton = (SoundManagerScript)UnityEngine.Object.FindObjectOfType(typeof(SoundManagerScript));
				UnityEngine.Object.DontDestroyOnLoad(SoundManagerScript._singleton.gameObject);
			}
			return SoundManagerScript._singleton;
		}
	}

	private void Awake()
	{
		if (SoundManagerScript._singleton == null)
		{
			SoundManagerScript._singleton = this;
			this.clickSound = base.gameObject.AddComponent<AudioSource>();
			this.clickSound.clip = (AudioClip)Resources.Load("click");
			this.clickSound.playOnAwake = false;
			this.clickSound.loop = false;
			this.ballSound = base.gameObject.AddComponent<AudioSource>();
			this.ballSound.clip = (AudioClip)Resources.Load("ball");
			this.ballSound.playOnAwake = false;
			this.ballSound.loop = false;
			this.movementSound = base.gameObject.AddComponent<AudioSource>();
			this.movementSound.clip = (AudioClip)Resources.Load("movement");
			this.movementSound.playOnAwake = false;
			this.movementSound.loop = false;
			this.soundtrack = base.gameObject.AddComponent<AudioSource>();
			this.soundtrack.clip = (AudioClip)Resources.Load("soundtrack");
			this.soundtrack.playOnAwake = false;
			this.soundtrack.loop = true;
			UnityEngine.Object.DontDestroyOnLoad(this);
		}
		else if (this != SoundManagerScript._singleton)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Start()
	{
		// Settings fields stay false until initialized, so this makes IsMusicOn reflect the stored
		// choice.
		if (!Settings.IsInitialized)
		{
			Settings.InitializeSettings();
		}
		if (Settings.IsMusicOn)
		{
			this.soundtrack.Play();
		}
	}

	public void PlaySound(string soundName)
	{
		if (!Settings.IsSoundsOn)
		{
			return;
		}
		// Names other than these three do nothing.
		switch (soundName)
		{
		case "click":
			this.clickSound.Play();
			break;
		case "ball":
			this.ballSound.Play();
			break;
		case "movement":
			this.movementSound.Play();
			break;
		}
	}

	public void StartSoundtrack()
	{
		// The isPlaying check keeps a repeated call from restarting the track at its beginning.
		if (Settings.IsMusicOn && !this.soundtrack.isPlaying)
		{
			this.soundtrack.Play();
		}
	}

	public void StopSoundtrack()
	{
		// Stops the track whatever the music setting is.
		this.soundtrack.Stop();
	}
}
