// Stand-in for the Unity engine's WWW download: this machine is offline, so the download finishes
// at once with a blank picture (what FriendSlotController asks for is a profile picture).
namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, System.IDisposable
	{
		public readonly string url;
		public Texture2D texture { get; private set; }
		/// <summary>The download never fails here: no error.</summary>
		public string error { get { return null; } }

		public WWW(string url)
		{
			this.url = url;
			texture = new Texture2D(50, 50);
			System.Console.WriteLine("[WWW] " + url);
		}

		public override bool keepWaiting { get { return false; } }

		public void Dispose()
		{
		}
	}
}
