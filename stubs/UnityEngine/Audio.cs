// Stand-in for Unity's AudioSource and AudioClip: data holders, nothing is played.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;

		/// <summary>
		/// This body is empty; Unity's AudioSource.Play starts playing clip.
		/// </summary>
		public void Play()
		{
		}

		public void Stop()
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}
}
