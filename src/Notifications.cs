/*
 * Persistent singleton that decides which menu targets get a notification badge. Per-message seen
 * flags are loaded from Prefs, indexed by the Message enum's int value, and saved again whenever
 * one is marked. The counting overload adds available skill upgrades, claimable missions and
 * active messages for each target, while the bool overload checks messages only. Each message is
 * active when its condition holds and, for character, trail and shield, when it has not yet been
 * marked seen through isVisitMessage.
 */
using UnityEngine;
using System.Collections.Generic;

public class Notifications : MonoBehaviour 
{
	public enum Target {BackToMenu , Customization, Characters, Shields, Trails, Upgrade, Missions, Store};
	public enum Message { FreeGift, ModeUnlocked, ShieldsUnlocked, FirstCharacter, FirstTrail, FirstUpgrade, FirstStore};

	private bool[] messagesStatus;

	public static Notifications i;

	void Awake () 
	{
		// The first instance is kept across scene loads and registered in
		// GameProgressManager.objectToDestroy; later duplicates destroy themselves.
		if (!i) {
			i = this;
			DontDestroyOnLoad (gameObject);
			GameProgressManager.objectToDestroy.Add (gameObject);
            i.messagesStatus = Prefs.loadNotificationMessages(6);
		} else {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// count is read and added to. Only BackToMenu, Upgrade and Missions assign it first, so
	/// Customization and Store add onto whatever the caller passed in. For BackToMenu with 2
	/// upgrades, 1 claimable mission, and FreeGift plus FirstStore active, the result is 2 + 1 + 2
	/// = 5.
	/// </summary>
	public bool shouldBeMarked(Target target, ref int count) {
		List<Message> messages = null;
		if( target == Target.BackToMenu)
        {
            messages = new List<Message>
            {
                Message.FreeGift,
                Message.FirstCharacter, Message.FirstTrail, Message.ModeUnlocked, Message.ShieldsUnlocked, Message.FirstStore
            };
            count = getAvailableSkillCount();
            count += MissionManager.i.MissionToClaimCount();
		}
		if (target == Target.Customization) {
			messages = new List<Message>
			{
				Message.FirstCharacter, Message.FirstTrail, Message.ShieldsUnlocked
			};
		}
		if (target == Target.Upgrade) {
			count = getAvailableSkillCount();
			return count > 0;
		}

        if(target == Target.Missions)
        {
            count = MissionManager.i.MissionToClaimCount();
            return count > 0;
        }

        if (target == Target.Store) {
            messages = new List<Message> { Message.FirstStore };
        }

        // Characters, Shields and Trails have no list here, so they return false and leave count
        // unchanged.
        if (messages == null) {
            return false;
        }

        foreach (Message message in messages) {
			if (shouldBeMarked (message)) {
				count++;
			}
		}
		return count > 0;
    }

    private int getAvailableSkillCount()
    {
        // The six skills whose available upgrades SkillsController counts.
        SkillsModel.Skills[] skillsList = new SkillsModel.Skills[]
        {
            SkillsModel.Skills.Bomb,
            SkillsModel.Skills.Boost,
            SkillsModel.Skills.GoldRush,
            SkillsModel.Skills.Magnet,
            SkillsModel.Skills.Shield,
            SkillsModel.Skills.Zoom
        };

        return SkillsController.i.availableUpgradeCount(skillsList);
    }

	public bool shouldBeMarked(Target target) { 
		// This overload checks messages only: BackToMenu here leaves out ShieldsUnlocked, skill
		// upgrades and missions, unlike the counting overload.
		if(target == Target.BackToMenu)
        {
            if (shouldBeMarked (Message.FreeGift) || shouldBeMarked (Message.FirstCharacter) || shouldBeMarked (Message.FirstTrail) || shouldBeMarked (Message.ModeUnlocked) || shouldBeMarked (Message.FirstStore)) {
				return true;
			}
		}
		if (target == Target.Customization) {
			if (shouldBeMarked (Message.FirstCharacter) || shouldBeMarked (Message.FirstTrail) || shouldBeMarked (Message.ShieldsUnlocked)) {
				return true;
			}
		}
		if (target == Target.Characters) {
			if (shouldBeMarked (Message.FirstCharacter)) {
				return true;
			}
		}
		if (target == Target.Shields) {
			if (shouldBeMarked (Message.ShieldsUnlocked)) {
				return true;
			}
		}
		if (target == Target.Trails) {
			if (shouldBeMarked (Message.FirstTrail)) {
				return true;
			}
		}
		return false;
	}

	bool shouldBeMarked(Message message) {
		// A message with no case stays false.
		bool result =  false;
		switch (message)
        {
            case Message.ModeUnlocked:
				result =  isModeUnlocked();
                break;
            case Message.FreeGift:
				result =  isFreeGift();
                break;

            case Message.FirstCharacter:
				result =  isFirstCharacter();
            break;

            case Message.FirstTrail:
				result =  isFirstTrail();
            break;

            case Message.ShieldsUnlocked:
				result =  isShieldsUnlocked();
            break;

            case Message.FirstStore:
				result =  isStoreNotVisited();
			break;
		}
		return result;
	}

	bool isModeUnlocked() {
		return Prefs.loadShowUnlockTimeAttack() || Prefs.loadShowUnlockHardMode();
	}

	bool isFreeGift() {
		return GiftModel.i.isFreeGiftAvailable();
	}

	public bool isFirstCharacter() {
		// Active while unseen, while no character beyond the initial ones is unlocked, and while
		// the balance covers the character whose id equals initialCharactersCount.
		return  !messagesStatus[(int)Message.FirstCharacter] && CharactersModel.i.getUnlockedItemsId().Count <= GameModel.initialCharactersCount && DiamondsModel.i.haveDiamonds(CharactersModel.i.getItemById(GameModel.initialCharactersCount).getCost());
	}

	public bool isFirstTrail() {
		return !messagesStatus[(int)Message.FirstTrail] && TrailsModel.i.getUnlockedItemsId().Count <= GameModel.initialTrailsCount && DiamondsModel.i.haveDiamonds(TrailsModel.i.getItemById(GameModel.initialTrailsCount).getCost());
	}

	public bool isShieldsUnlocked() {
		// Active while unseen and once the shield skill's level is above 0.
		return !messagesStatus[(int)Message.ShieldsUnlocked] && SkillsModel.i.shieldSkillDef.getLevel() > 0;
	}

	public bool isStoreNotVisited() {
		// Cleared by the visited-store pref, not by the seen flags.
		return !Prefs.loadVisitedStore ();
	}

	void markAsSeen(Message message) {
		// The whole flag array is saved on every mark.
		messagesStatus [(int)message] = true;
		Prefs.saveNotificationMessages(messagesStatus);
	}
		
	public bool isVisitMessage(Message message) {
		// Only FirstCharacter, FirstTrail and ShieldsUnlocked can be marked, and only while
		// currently active; && binds tighter than ||, so each message is paired with its own
		// check.
		if (message == Message.FirstCharacter && isFirstCharacter() || message == Message.FirstTrail && isFirstTrail() || message == Message.ShieldsUnlocked && isShieldsUnlocked()) {
			markAsSeen (message);
			return true;
		}
		return false;
	}
}
