// Stand-in for Unity's UnityEngine.AudioSource: nothing is heard and nothing is printed. A sound counts
// as playing from Play/PlayDelayed until it is stopped if it loops, else until ClipLength seconds of
// unscaled time (Time.realtimeSinceStartup) after its (delayed) start, so isPlaying checks behave as with
// a short clip.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		[SerializeField] private float sourcePitch = 1f;
		[SerializeField] private bool sourceLoop;
		/// <summary>Seconds one play of a clip lasts.</summary>
		private const float ClipLength = 0.5f;
		private bool playing;
		private float playStart;

		public float pitch
		{
			get { return sourcePitch; }
			set { sourcePitch = value; }
		}

		public bool loop
		{
			get { return sourceLoop; }
			set { sourceLoop = value; }
		}

		public bool isPlaying
		{
			get
			{
				return playing && (sourceLoop || Time.realtimeSinceStartup < playStart + ClipLength);
			}
		}

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			playing = true;
			playStart = Time.realtimeSinceStartup + delay;
		}

		public void Stop()
		{
			playing = false;
		}
	}
}
