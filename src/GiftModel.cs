/*
 * Holds gift settings and timing: social URLs, reward definitions and the free-gift interval. The
 * next free-gift time is saved in Prefs as DateTime ticks, loaded on the first read and rewritten
 * each time a free gift is opened. getTypeToShow prefers the free gift and otherwise draws random
 * types until one is usable. getRandomGiftReward does a weighted draw over rewards, zeroing the
 * weight of item categories that are already fully unlocked. It also stores the active gift type
 * for GiftController.
 */
using UnityEngine;
using System;
using I2.Loc;

public class GiftModel : MonoBehaviour {

    public static GiftModel i;

    public string facebookUrl;
    public string twitterUrl;
    /// <summary>
    /// Added to DateTime.Now in setNewNextGiftTime: 30 at 12:00 gives 12:30.
    /// </summary>
    public int freeGiftFrequencyInMinutes;
	public GiftReward videoGiftReward;
	public GiftReward facebookGiftReward;
	public GiftReward twitterGiftReward;

    /// <summary>
    /// Weighted pool; weights are summed in array order and compared with a random value in [0,1].
    /// </summary>
    public GiftReward[] rewards;
    public GiftReward firstReward;
	/// <summary>
	/// Entry 0 is a currency bonus; the amount of entry 1 is used as a character id.
	/// </summary>
	public GiftReward[] galaxyBonusRewards;

	private GiftType activeGiftType;
    /// <summary>
    /// default(DateTime) has Ticks 0, which getNextGiftTime treats as not yet loaded.
    /// </summary>
    private DateTime nextGiftTime;

    void Awake() {
        // Only the first instance becomes the static handle.
        if (!i) {
            i = this;
        }
    }

    public enum GiftType { None, Free, Facebook, Twitter, Video, GalaxyBonus }
    public enum GiftRewardType { Diamonds, Boosts, Character, Helmet, Trail};
    public enum DateComparisonResult { Earlier = -1, Later = 1, TheSame = 0 }

    private void loadNextGiftTime () {
        // A stored value of 0 gives year 1, so the gift counts as available and the time is
        // reloaded on each read.
        nextGiftTime = new DateTime (Prefs.loadNextGiftTimestamp ());
    }

    public void setNewNextGiftTime() {
        nextGiftTime = DateTime.Now.AddMinutes(freeGiftFrequencyInMinutes);
        Prefs.saveNextGiftTimestamp (nextGiftTime.Ticks);
    }

    private DateTime getNextGiftTime() {
        if (nextGiftTime.Ticks == 0) {
            loadNextGiftTime ();
        }
        return nextGiftTime;
    }

    public GiftType getTypeToShow() {
        if (isFreeGiftAvailable()) {
            return GiftType.Free;
        }
        GiftType randomType;
        do {
            // Range(0, 5) draws 0–4: None, Free, Facebook, Twitter or Video, never GalaxyBonus.
            // Free and None always end the loop, so it terminates. Free returned here still shows
            // its countdown, and None hides the button. Facebook has no case in typeAvailable and
            // is always redrawn.
            randomType = (GiftType) UnityEngine.Random.Range(0, 5); 
        } while (randomType != GiftType.Free && !typeAvailable(randomType));
        return randomType;
    }

    private bool typeAvailable(GiftType type) {
        bool result = false;
        switch (type) {
            case GiftType.Free:     result = isFreeGiftAvailable(); break;
            case GiftType.Video:    result = isVideoGiftAvailable(); break;
            case GiftType.Twitter:  result = isTwitterGiftAvailable(); break;
            case GiftType.None:     result = true; break;
        }
        return result;
    }

    public bool isFreeGiftAvailable() {
        // Available when the stored time is the same as now or earlier.
        return getNextGiftTime().CompareTo (DateTime.Now) != (int)DateComparisonResult.Later;
    }

    private bool isVideoGiftAvailable() {
        return AdsManager.i.isRewardedAdReady () && InternetConnectionManager.IsInternetConnectionAvailable ();
    }

    private bool isTwitterGiftAvailable() {
        return !Prefs.loadTwitterGiftReceived();
    }

    public void setActiveGiftType(GiftType type) {
        activeGiftType = type;
    }

    public GiftType getActiveGiftType() {
        return activeGiftType;
    }

    /// <summary>
    /// Uses TimeSpan components, so hours are dropped: 1 h 5 min 3 s prints "5min 3sec".
    /// </summary>
    public string getNextGiftTimeCounter() {
        TimeSpan difference = getNextGiftTimeSpan();
        string formattedTime = string.Empty;
        if (difference.Minutes > 0) {
            formattedTime += difference.Minutes + "<size=20>min</size> ";
        }
        formattedTime += difference.Seconds + "<size=20>sec</size>";
        return formattedTime;
    }

    public TimeSpan getNextGiftTimeSpan() {
		return getNextGiftTime().Subtract(DateTime.Now);
    }

    public GiftReward getRandomGiftReward() {
        if (!Prefs.loadFirstRewardReceived()) {
            Prefs.saveFirstRewardReceived (true);
            return firstReward;
        }

        float[] probabilities = new float[rewards.Length];
        for (int i = 0; i < rewards.Length; i++) {
            // Writes the zero into the shared reward entry, so that weight stays zero for the rest
            // of the session.
            if (rewards[i].type == GiftRewardType.Character && CharactersModel.i.isAllNormalItemsUnlocked()) {
                rewards[i].probability = 0;
            } else if (rewards[i].type == GiftRewardType.Helmet && ShieldVisualModel.i.isAllNormalItemsUnlocked()) {
                rewards[i].probability = 0;
            } else if (rewards[i].type == GiftRewardType.Trail && TrailsModel.i.isAllNormalItemsUnlocked()) {
                rewards[i].probability = 0;
            }
            probabilities[i] = rewards[i].probability;
        }

        float total = 0;
        // Example: weights 0.5, 0.3, 0.2 and rnd 0.6 give totals 0.5 and then 0.8, so index 1 is
        // returned. Zero-weight entries are never returned by the loop. If all weights sum to rnd
        // or less, rewards[0] is returned even if its weight was zeroed.
        float rnd = UnityEngine.Random.value;
        for (int i = 0; i < probabilities.Length; i++) {
            total += probabilities[i];
            if (probabilities[i] > 0 && total > rnd) {
                return rewards[i];
            }
        }
        return rewards[0];
    }
    
    public GiftReward getGalaxyBonusReward() {
        galaxyBonusRewards[0].caption = "+" + galaxyBonusRewards[0].amount;
        return galaxyBonusRewards[0];
    }
    
    public GiftReward getGalaxyBonusSecondReward() {
        CharactersModel.CharacterData item = CharactersModel.i.getItemById(galaxyBonusRewards[1].amount);
        galaxyBonusRewards [1].sprite = item.getSprite ();
        galaxyBonusRewards[1].caption = item.getName();
        // Copies the id into itemId, which obtainReward uses for Character rewards.
        galaxyBonusRewards[1].itemId = galaxyBonusRewards[1].amount;
        return galaxyBonusRewards[1];
    }

	[Serializable]
	public class GiftReward {
		public float probability;
		public int amount;
		public GiftRewardType type;
        public Sprite sprite;
        [HideInInspector]
		public string caption;
        [HideInInspector]
        public int itemId;
	}

}
