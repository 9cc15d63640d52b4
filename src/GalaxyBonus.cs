using UnityEngine;

/// <summary>
/// The Galaxy Apps bonus: two gift rewards in a row (GiftController.openFirstGalaxyBonus, then
/// openSecondGalaxyBonus when the first is skipped). isReceived is kept in the
/// GALAXY_BONUS_RECEIVED pref.
/// </summary>
public class GalaxyBonus : MonoBehaviour
{
	public static GalaxyBonus i;

	void Awake()
	{
		i = this;
	}

	public bool isReceived
	{
		get
		{
			return Prefs.loadGalaxyBonusReceived();
		}
	}

	public void show()
	{
		Prefs.saveGalaxyBonusReceived(true);
		GiftController.i.openFirstGalaxyBonus();
	}
}
