using UnityEngine;

public class DiamondsModel: MonoBehaviour {

	public enum Sink{
		Unknown = 0,
		UnlockCharacter,
		UnlockTrail,
		UnlockShield,
		BuyBoost,
		UnlockHardMode,
		UnlockTimeAttackMode,
		UpgradeSkill,
		PowerUpSkill,
		BuyContinueGame,
	}

	/// <summary>
	/// The singleton instance for this <see cref="Diamond"/>.
	/// </summary>
	public static DiamondsModel i;
	private float displayDiamonds = 0;

	/// <summary>
	/// The diamonds.
	/// </summary>
	private int? _diamonds = null;
	/// <summary>
	/// Loaded from Prefs on first read, which also snaps the rolling display to the stored value so
	/// it doesn't count up from 0.
	/// </summary>
	public int diamonds {
		get {
			//Check if we have loaded this stat before
			if(_diamonds == null){
				//If we haven't then load it
				_diamonds = Prefs.loadDiamonds();
				displayDiamonds = _diamonds.Value; //Used for roling the displayed number of diamonds
			}
			
			return _diamonds.Value;
		}
		// Every write is saved straight away; the display value catches up in Update.
		set {
			_diamonds = value;
			Prefs.saveDiamonds(value);
		}
	}

	private void Awake(){
		i = this;
	}
	
	private void Update () {
		// Reading the property here also triggers the first load.
		float updatedDiamond = diamonds;
		if(updatedDiamond != displayDiamonds){
			// Rolls the shown number at 1000 diamonds per second, e.g. a gain of 500 takes half a
			// second.
			displayDiamonds = Mathf.MoveTowards(displayDiamonds, updatedDiamond, Time.deltaTime*1000f);
		}
	}

	/// <summary>
	/// Haves the diamonds.
	/// </summary>
	/// <returns><c>true</c>, if diamonds was haved, <c>false</c> otherwise.</returns>
	/// <param name="amount">Amount.</param>
	public bool haveDiamonds(int amount){
		return diamonds-amount >= 0;
	}

	/// <summary>
	/// Adds the diamonds.
	/// </summary>
	/// <param name="amount">Amount.</param>
	public void addDiamonds(int amount) {
		diamonds += amount;
	}

	/// <summary>
	/// Removes the diamonds.
	/// </summary>
	/// <param name="amount">Amount.</param>
	public void removeDiamonds(int amount) {
		// The stored balance never goes negative; removing more than is held leaves 0.
		diamonds = Mathf.Max(diamonds-amount, 0);
	}
	
	/// <summary>
	/// Gets the display diamonds.
	/// </summary>
	/// <returns>The display diamonds.</returns>
	public string getDisplayDiamonds(){
		return Mathf.RoundToInt(displayDiamonds).ToString();
	}
	
}
