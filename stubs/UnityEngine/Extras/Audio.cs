// Stand-in for Unity's UnityEngine.AudioSource: nothing is heard and nothing is printed. A sound counts
// as playing from Play/PlayDelayed until clipLength seconds of unscaled time (Time.realtimeSinceStartup)
// after its (delayed) start, so isPlaying checks behave as with a short clip.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		[SerializeField] private float sourcePitch = 1f;
		[SerializeField] private float sourceClipLength = 0.5f;
		private bool playing;
		private float playStart;

		public float pitch
		{
			get { return sourcePitch; }
			set { sourcePitch = value; }
		}

		/// <summary>Seconds one play lasts (the clip's length; a scene builder may set it).</summary>
		public float clipLength
		{
			get { return sourceClipLength; }
			set { sourceClipLength = value; }
		}

		public bool isPlaying
		{
			get
			{
				return playing && Time.realtimeSinceStartup < playStart + sourceClipLength;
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
