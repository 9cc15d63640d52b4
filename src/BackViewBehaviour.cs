using UnityEngine;

/**
 * Parent class for views that respond to Back (escape) button
 **/
public class BackViewBehaviour : MonoBehaviour
{
	// Call this from overriden method Awake or Start
	protected void registerView()
	{
		// Only one back view is tracked, so registering replaces any earlier view.
		if (GameController.i != null) {
			// Assigning null in OnDestroy for debug purpose
			GameController.i.currentBackView = this;
		}
	}

	// Doesn't get called automatically! Call this from overriden OnDestroy
	protected void unregisterView()
	{
		if (GameController.i != null) {
			GameController.i.currentBackView = null;
		}
	}

	public virtual void onBackButtonHandler()
	{}
}
