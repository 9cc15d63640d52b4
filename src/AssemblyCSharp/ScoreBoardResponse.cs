using System;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;

namespace AssemblyCSharp {
	/// <summary>
	/// Relays the result of an App42 score save or edit to subscribers after logging the saved
	/// scores.
	/// </summary>
	public class ScoreBoardResponse : App42CallBack {
		public event ScoreBoardResponseDelegate onSuccess;
		public event ScoreBoardResponseDelegate onException;

		public delegate void ScoreBoardResponseDelegate();

		public void OnSuccess(System.Object response) {
			// The response is cast to Game, so any other response type throws here.
			Game game = (Game) response;

			for (int i = 0; i < game.GetScoreList().Count; i++) {
				App42Log.Console("userName is : " + game.GetScoreList()[i].GetUserName());
				App42Log.Console("score value is : " + game.GetScoreList()[i].GetValue());
			}

			if (this.onSuccess != null) {
				this.onSuccess();
			}
		}

		public void OnException(Exception e) {
			App42Log.Console("Exception : " + e);
			if (this.onException != null) {
				this.onException();
			}
		}
	}
}
