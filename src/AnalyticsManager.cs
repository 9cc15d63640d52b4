/*
 * Turns game happenings into Unity Analytics custom events. Each public handler picks a fixed
 * event name, sometimes with a small parameter dictionary, and passes it to one of two private
 * senders. Both senders return without sending anything while GameController.i.devBuild is set. A
 * single instance is kept in the static field i, set in Awake and kept across scene loads, and
 * callers reach the handlers through it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour {
	/// <summary>
	/// Set by the first Awake. Later copies destroy their own GameObject, so i keeps pointing at
	/// the first instance.
	/// </summary>
	public static AnalyticsManager i;

	#region events

	public void handleEndGameEvent(EndGameEvent endGameEvent) {
		// The game mode name is appended to the event name, so each mode is reported as its own
		// event, "end_game." followed by that name.
		sendCustomEvent("end_game." + endGameEvent.getGameModeName(), endGameEvent.getData());
	}

	public void handleStartGameEvent(Dictionary<string, object> data) {
		sendCustomEvent("start_game", data);
	}

	public void handleMissionCompletedEvent(Dictionary<string, object> data) {	
		sendCustomEvent("mission_completed", data);
	}

	public void handleUnlockCharacter() {
		sendCustomEvent("unlock_character");
	}

	public void handleUnlockShield() {
		sendCustomEvent("unlock_shield");
	}

	public void handleAdPlacementEvent(string placementId) {		
		sendCustomEvent("ad_placement", new Dictionary<string, object> { { "placement_id", placementId } } );
	}	

	public void handleUnlockTrail() {	
		sendCustomEvent("unlock_trail");
	}

	public void handleUpgradeSkill(string skill, int level) {
		sendCustomEvent("upgrade_skill", new Dictionary<string, object> { { "skill", skill }, { "level", level } } );
	}

	public void handlePowerUpSkills(string currency) {
		sendCustomEvent("power_up_skills", new Dictionary<string, object> { { "currency", currency } } );
	}

	public void handleOpenRateUsEvent() {		
		sendCustomEvent("open_rate_us");
	}

	public void handleOpenLeaderboardsEvent() {		
		sendCustomEvent("open_leaderboards");
	}

	public void handleOpenAchievementsEvent() {		
		sendCustomEvent("open_achievements");
	}

	public void handleOpenGift(GiftModel.GiftType type) {
		// Any GiftType not matched by the switch is reported as "unknown".
		string giftType = "unknown";
		switch (type) {
			case GiftModel.GiftType.Free:			
				giftType = "free";
				break;

			case GiftModel.GiftType.Video:					
				giftType = "ads";
				break;

			case GiftModel.GiftType.Facebook:
				giftType = "fb";
				break;

			case GiftModel.GiftType.Twitter:			
				giftType = "twitter";
				break;
		}
		sendCustomEvent("open_gift", new Dictionary<string, object> { { "type", giftType } });
	}

	public void handleUnlockHard(string method) {		
		sendCustomEvent("game_mode_unlock.hard", new Dictionary<string, object> { { "method", method } });
	}

	public void handleUnlockTimeAttack(string method) {		
		sendCustomEvent("game_mode_unlock.time_attack", new Dictionary<string, object> { { "method", method } });
	}

	public void handlePurchaseEvent(string productId) {		
		sendCustomEvent("buy_product", new Dictionary<string, object> { { "productId", productId } } );
	}

	public void handleDiamondSink(int amount, DiamondsModel.Sink sink) {		
		// The sink goes out as its enum member name through ToString, not as a number.
		sendCustomEvent("diamond_sink", new Dictionary<string, object> { { "amount", amount }, { "sink", sink.ToString() } } );
	}

	public void handleDoubleReward(string type) {
		sendCustomEvent("double_reward", new Dictionary<string, object> { { "type", type } } );
	}

	public void handleShareScore() {		
		sendCustomEvent("share_score");
	}

	public void handleConnectFacebook() {		
		sendCustomEvent("connect_facebook");
	}

	#endregion

	#region sendCustomEvent

	/// <summary>
	/// Overload for events that carry only a name and no parameters.
	/// </summary>
	void sendCustomEvent(string eventName) {
		if (GameController.i.devBuild) {
			return;
		}
		Analytics.CustomEvent(eventName);
	}

	void sendCustomEvent(string eventName, Dictionary<string, object> parameters) {	
		// No event, with parameters or without, is sent while GameController.i.devBuild is set.
		if (GameController.i.devBuild) {
			return;
		}	
		Analytics.CustomEvent(eventName, parameters);
	}

	#endregion

	void Awake() {
		// The check uses Unity's object-to-bool conversion, so an instance that has already been
		// destroyed also counts as missing and the new one takes over.
		if ( !i ) {
			i = this;
			GameObject.DontDestroyOnLoad(gameObject);
		} else {
			GameObject.Destroy(gameObject);
		}
	}
}
