// Stand-in for the Unity engine: CanvasGroup keeps its alpha and flags; nothing is drawn.
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}
