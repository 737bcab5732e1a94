// Stands in for the Unity engine: UnityEngine.Video.VideoPlayer (no decoder here: a movie ends as soon as it is played).
namespace UnityEngine.Video
{
	public sealed class VideoPlayer : Behaviour
	{
		public string url { get; set; }
		public bool isPlaying => false;
		public void Play() { }
		public void Stop() { }
	}
}
