using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// "loading", the first scene: the loading screen with its progress bar and a tip, and the
	/// managers kept from here on (Managers.BuildLoading). The loading clip is the default state of
	/// the Animator: it plays once from the start, plays the sound early and ends with
	/// LoadingLevel.loadGame, which loads play_ds (a tap plays it three times as fast).
	/// </summary>
	public static class LoadingScene
	{
		public static void Build()
		{
			GameObject canvas = Kit.UI("Canvas");
			GameObject loading = Kit.UI("LoadingLevel", canvas);
			Animator animator = Kit.Animator(loading);
			animator.AddState("loading", true, Kit.Anim("loading", 2f, false, (0.1f, "playSound"), (2f, "loadGame")));
			// The stand-in's Animator has no entry state: the controller's default value of its
			// parameter selects the loading state.
			animator.SetBool("loading", true);
			Kit.Add<AudioSource>(loading, s => { s.clip = Kit.Clip("loading"); s.playOnAwake = false; });
			Image progressBar = Kit.Image("ProgressBar", loading);
			progressBar.fillAmount = 0;
			Kit.Add<LoadingLevel>(loading, l => { l.animator = animator; l.progressBar = progressBar; });

			Text tip = Kit.Text("LoadingTip", loading);
			Kit.Add<LoadingTips>(tip.gameObject, t => t.tips = new[] { "TIP_1", "TIP_2", "TIP_3", "TIP_4", "TIP_5" });

			Managers.BuildLoading();
		}
	}
}
