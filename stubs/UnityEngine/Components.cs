// Stand-in for the Unity engine's rendering, animation and audio components: nothing is drawn or heard.
using System;

namespace UnityEngine
{
	public class Sprite : Object { }

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	// Remembers the state or the trigger last asked for.
	public class Animator : Component
	{
		public string state;

		public void Play(string stateName) { state = stateName; }

		public void SetTrigger(string name) { state = name; }
	}

	// Play prints the clip's name, so a run shows what a player hears; the clips are blank, so only a
	// looping one goes on playing.
	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop, playOnAwake, isPlaying;

		public void Play()
		{
			Console.WriteLine("[sound] " + clip.name);
			isPlaying = loop;
		}

		public void Stop() { isPlaying = false; }
	}
}
