/*
 * Fills one friends-leaderboard row from an App42 score with a name, a formatted score, a rank and
 * an alternating background. It also loads the Facebook avatar at most once per slot, either from
 * App42Controller's cache keyed by Facebook id or by download.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using I2.Loc;
using com.shephertz.app42.paas.sdk.csharp.game;

public class FriendSlotController : MonoBehaviour {

	public Text nameLabel;
	public Text pointLabel;
	public Text positionLabel;
	public Image slotBackground;
	public Image avatarImage;
	public Texture2D profilePic = null;

	private string facebookId;
	private Game.Score currentData;
	private bool canLoadPic;
	private bool loadPic;
	
	private void Start(){
		canLoadPic = true;
		// Handles setData arriving before Start, while canLoadPic was still false.
		if(!loadPic && currentData!=null){
			loadFbPic(currentData.GetFacebookProfile().GetPicture());
		}
	}
	
	public void setData(Game.Score currentData, int position, GameModel.GameMode gameMode) {
		this.currentData = currentData;
		nameLabel.text = currentData.GetFacebookProfile().GetName();

		// The value is divided by 100 for the time format, so 12345 gives 123.45. Points print the
		// raw value, and zero shows a dash.
		float score = (float)currentData.GetValue() / 100;
		string type = gameMode == GameModel.GameMode.TimeAttack? ScriptLocalization.Get("TIME_TXT")+": " : ScriptLocalization.Get("POINTS_TXT")+": ";
		if (score == 0.0f) { 
			pointLabel.text = type + "-";
		} else if (gameMode == GameModel.GameMode.TimeAttack) {
			pointLabel.text = type + GameModel.formatTimerShort(score);
		} else {
			pointLabel.text = type +currentData.GetValue();
		}
		facebookId = currentData.GetFacebookProfile().GetId();

		if(canLoadPic && !loadPic)
			loadFbPic(currentData.GetFacebookProfile().GetPicture());

		// Ranks at or below TOP_RANK_VALUE get a coloured rich-text number.
		if(LeaderboardFriendView.TOP_RANK_VALUE >= position){
			positionLabel.text = "<color=#F5CD6F>"+position+"</color>";
		}else{
			positionLabel.text = position.ToString();
		}

		// Only odd positions show the background, which stripes the list.
		slotBackground.gameObject.SetActive(position%2==1);
	}
	
	public void loadFbPic(string url) {
		loadPic = true;
		// facebookId is always set by this point, because both callers run only after setData
		// stores it.
		if(!App42Controller.fbPicByFacebookId.ContainsKey(facebookId)){
			StartCoroutine("fetchProfilePic", url);
		}else{
			avatarImage.overrideSprite = App42Controller.fbPicByFacebookId[facebookId];
		}
	}
	
	private IEnumerator fetchProfilePic(string url) {
		using (WWW www = new WWW(url)) {
			yield return www;
			// A failed download keeps the slot's avatar as it is.
			if (!string.IsNullOrEmpty(www.error)) {
				yield break;
			}
			profilePic = www.texture;
		}
		// Takes the bottom-left 50 by 50 pixels of the download (all of a smaller one); larger
		// pictures are cropped, not scaled.
		avatarImage.overrideSprite = Sprite.Create (profilePic, new Rect(0, 0, Mathf.Min(50, profilePic.width), Mathf.Min(50, profilePic.height)), new Vector2(0.5f,0.5f));
		App42Controller.addFacebookPic(facebookId, avatarImage.overrideSprite);
	}
}
