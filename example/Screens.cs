using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The meta-game screens of "play_ds": customize (characters, shields, trails), skills, missions
	/// (with the level-up popup and the mission previews of the pause and game-over views), the gift
	/// button with its model and reward popup, the shop and the special offer, the Facebook friends'
	/// leaderboard and the Galaxy Apps bonus. A screen's controller stays active; its panel is switched
	/// on and off by its Animator's clips (Kit.Active). The customize screen stays on: its lists build
	/// their grids and its buttons take their Animators in Start, before it is first shown. The gift
	/// button, the gift reward popup and the special offer go on the main menu, whose Animator plays
	/// the popups; the mission previews go in the pause popup.
	/// </summary>
	public static class Screens
	{
		/// <summary>The product ids of PurchaseApi's character packs (its packs are named by them).</summary>
		const string CharacterPack1 = "com.obriria.jumpingjoe.charpack1";
		const string CharacterPack2 = "com.obriria.jumpingjoe.charpack2";

		static CustomizeCharacterController customize;
		static CharacterList characterList;
		static ShieldList shieldList;
		static TrailList trailList;
		static GiftController giftController;
		static GiftModel giftModel;
		static GiftRewardController giftReward;
		static ShopController shop;
		static SpecialOfferController specialOffer;
		static GameObject giftRewardPanel;
		static GameObject specialOfferPopup;
		static GameObject previews;

		public static void Build()
		{
			BuildCustomize();
			BuildSkills();
			BuildMissions();
			BuildGifts();
			BuildShop();
			BuildLeaderboard();
			Kit.Add<GalaxyBonus>(Kit.Obj("GalaxyBonus"));
		}

		public static void Link()
		{
			CharactersModel characters = Kit.Find<CharactersModel>();
			ShieldVisualModel shields = Kit.Find<ShieldVisualModel>();
			TrailsModel trails = Kit.Find<TrailsModel>();
			DiamondsModel diamonds = Kit.Find<DiamondsModel>();

			customize.charactersModel = characters;
			customize.shieldVisualModel = shields;
			customize.trailsModel = trails;
			customize.diamondsModel = diamonds;
			characterList.model = characters;
			shieldList.model = shields;
			trailList.model = trails;

			giftController.diamondsModel = diamonds;
			giftController.boostModel = Kit.Find<BoostModel>();

			// The second Galaxy Apps bonus is a character (its amount is the id): the exclusive one.
			CharactersModel.CharacterData bonus = characters.items.FirstOrDefault(c => c.galaxyAppsExclusive) ?? characters.items.Last();
			giftModel.galaxyBonusRewards[1].amount = bonus.id;

			Purchaser purchaser = Kit.Find<Purchaser>();
			shop.purchaser = purchaser;
			specialOffer.purchaser = purchaser;

			previews.transform.SetParent(Kit.FindObj("PausePopup").transform, false);

			// The gift reward and special offer popups are played by the main menu's Animator: the
			// end of the reward's show gives the menu its input back (the skip button needs it), the
			// end of its hide grants the booked reward (before the notifications question, 0.5 s
			// after the skip), and the end of the offer's hide gives back the input that the offer's
			// button took. Nothing may be wired on "show_double_ads": hide sets it right after
			// "gift_reward_show", and a clip of its own would cut the reward's hide short.
			MainMenuController mainMenu = Kit.Find<MainMenuController>();
			giftController.transform.SetParent(mainMenu.transform, false);
			giftReward.transform.SetParent(mainMenu.transform, false);
			specialOffer.transform.SetParent(mainMenu.transform, false);
			// Its object has a ClipObjects (Menus), which the Kit.Active events need.
			Animator menuAnimator = mainMenu.animator;
			giftReward.animator = menuAnimator;
			specialOffer.animator = menuAnimator;
			State(menuAnimator, "gift_reward_show", true,
				Kit.Active(Kit.Anim("gift_reward_show", 0.5f, false, (0, "playOpenGiftSound"), (0.5f, "unblockInput")), 0, giftRewardPanel, true));
			State(menuAnimator, "gift_reward_show", false,
				Kit.Active(Kit.Anim("gift_reward_hide", 0.25f, false, (0.25f, "obtainBookedReward")), 0.25f, giftRewardPanel, false));
			State(menuAnimator, "special_offer_show", true, Kit.Active(Kit.Anim("special_offer_show", 0.3f), 0, specialOfferPopup, true));
			State(menuAnimator, "special_offer_show", false,
				Kit.Active(Kit.Anim("special_offer_hide", 0.3f, false, (0.3f, "unblockInput")), 0.3f, specialOfferPopup, false));
		}

		/// <summary>Wires a state unless the Animator's owner has wired that parameter value already.</summary>
		static void State(Animator animator, string parameter, object value, AnimationClip clip)
		{
			if (!animator.wiring.Any(w => w.parameter == parameter && Equals(w.value, value)))
				animator.AddState(parameter, value, clip);
		}

		/// <summary>
		/// A screen's show and hide on a bool of its Animator: the panel on at the start of showing,
		/// off at the end of hiding (at once for a popup inside a screen, whose hide another state of
		/// the same Animator may follow).
		/// </summary>
		static void ShowHide(Animator animator, string parameter, string name, GameObject panel, float hideTime = 0.3f)
		{
			animator.AddState(parameter, true, Kit.Active(Kit.Anim(name + "_show", 0.3f), 0, panel, true));
			animator.AddState(parameter, false, Kit.Active(Kit.Anim(name + "_hide", 0.3f), hideTime, panel, false));
		}

		/// <summary>A screen's root: its controller's object with the Animator that plays its panel.</summary>
		static GameObject Screen(string name, out Animator animator, out GameObject panel)
		{
			GameObject root = Kit.Animated(name, null, out animator);
			panel = Kit.UI(name + "Panel", root, false);
			return root;
		}

		// Customize

		static void BuildCustomize()
		{
			GameObject root = Kit.UI("CustomizeCharacter");
			RectTransform canvas = root.GetComponent<RectTransform>();
			canvas.sizeDelta = new Vector2(720, 1280);
			Animator animator = Kit.Animator(root);

			GameObject preview = Kit.UI("Preview", root);
			Image previewCharacter = Kit.Image("Character", preview);
			Image previewShield = Kit.Image("Shield", preview);
			GameObject ufo = Kit.Image("UfoSpecialReward", root, false).gameObject;
			Text characterName = Kit.Text("CharacterName", root);

			Button charactersTab = Kit.Button("CharactersTab", root);
			Button shieldsTab = Kit.Button("ShieldsTab", root);
			Button trailsTab = Kit.Button("TrailsTab", root);
			GameObject charactersMark = Kit.Image("CharactersMark", charactersTab.gameObject, false).gameObject;
			GameObject shieldsMark = Kit.Image("ShieldsMark", shieldsTab.gameObject, false).gameObject;
			GameObject trailsMark = Kit.Image("TrailsMark", trailsTab.gameObject, false).gameObject;

			CustomizeCharacterButton buy = CustomizeButton("BuyButton", root, true);
			CustomizeCharacterButton store = CustomizeButton("StoreButton", root, false);
			Kit.Button("BackButton", root);

			customize = Kit.Add<CustomizeCharacterController>(root, c =>
			{
				c.characterNameText = characterName;
				c.button = buy;
				c.storeButton = store;
				c.animator = animator;
				c.shieldButton = shieldsTab;
				c.previewCharacter = preview;
				c.ufoSpecialReward = ufo;
				c.previewCharacterImage = previewCharacter;
				c.previewShieldImage = previewShield;
				c.charactersMark = charactersMark;
				c.shieldsMark = shieldsMark;
				c.trailsMark = trailsMark;
			});

			Material grayscale = Kit.Material("Grayscale");
			GameObject selectorPrefab = Kit.Prefab(Selector("ItemSelector", null, grayscale).gameObject);

			characterList = ItemList<CharacterList, CharactersModel.CharacterData>("CharacterList", "RandomCharacter", root, canvas, selectorPrefab, grayscale);
			shieldList = ItemList<ShieldList, ShieldVisualModel.ShieldData>("ShieldList", "RandomShield", root, canvas, selectorPrefab, grayscale);
			trailList = ItemList<TrailList, TrailsModel.TrailData>("TrailList", "RandomTrail", root, canvas, selectorPrefab, grayscale);
			customize.characterList = characterList;
			customize.shieldList = shieldList;
			customize.trailList = trailList;
		}

		/// <summary>The buy button (with its cost) or the store button: states 0 hidden, 1 on, 2 off.</summary>
		static CustomizeCharacterButton CustomizeButton(string name, GameObject parent, bool withCost)
		{
			Button button = Kit.Button(name, parent);
			Kit.Animator(button.gameObject);
			Text cost = withCost ? Kit.Text("ItemCost", button.gameObject) : null;
			return Kit.Add<CustomizeCharacterButton>(button.gameObject, b =>
			{
				b.button = button;
				b.costText = cost;
			});
		}

		/// <summary>A selector of the grid: its image, lock and Animator ("selected", "unlock").</summary>
		static VisualItemSelector Selector(string name, GameObject parent, Material grayscale)
		{
			Button button = Kit.Button(name, parent);
			Kit.Animator(button.gameObject);
			GameObject lockIcon = Kit.Image("Lock", button.gameObject).gameObject;
			Image image = button.GetComponent<Image>();
			return Kit.Add<VisualItemSelector>(button.gameObject, s =>
			{
				s.image = image;
				s.grayscaleMaterial = grayscale;
				s.lockGameObject = lockIcon;
			});
		}

		/// <summary>A list with its grid container and, in slot 0, the random item (id -1, never locked).</summary>
		static L ItemList<L, D>(string name, string randomName, GameObject parent, RectTransform canvas, GameObject selectorPrefab, Material grayscale)
			where L : VisualItemList<D> where D : VisualCustomizationItemData
		{
			GameObject list = Kit.UI(name, parent);
			GameObject content = Kit.UI("Content", list);
			VisualItemSelector random = Selector(randomName, content, grayscale);
			random.id = -1;
			random.displayName = "Random";
			random.controller = customize;
			random.lockGameObject.SetActive(false);
			return Kit.Add<L>(list, l =>
			{
				l.controller = customize;
				l.randomItemSelector = random;
				l.selectorPrefab = selectorPrefab;
				l.container = content;
				l.canvasRectTransform = canvas;
			});
		}

		// Skills

		static void BuildSkills()
		{
			GameObject root = Screen("Skills", out Animator animator, out GameObject panel);

			GameObject boost = Kit.UI("PowerUpButton", panel);
			GameObject boostButton = Kit.Button("BoostButton", boost).gameObject;
			GameObject clockButton = Kit.Button("ClockButton", boost, false).gameObject;
			Text expiresIn = Kit.Text("ExpiresIn", clockButton);
			Kit.Add<SkillBoostButton>(boost, b =>
			{
				b.boostButton = boostButton;
				b.clockButton = clockButton;
			});

			SkillButton(panel, SkillsModel.Skills.Shield, "ShieldSkill", 4);
			SkillButton(panel, SkillsModel.Skills.Boost, "BoostSkill", 4);
			SkillButton(panel, SkillsModel.Skills.Zoom, "ZoomSkill", 4);
			SkillButton(panel, SkillsModel.Skills.Magnet, "MagnetSkill", 4);
			SkillButton(panel, SkillsModel.Skills.GoldRush, "GoldRushSkill", 4);
			SkillButton(panel, SkillsModel.Skills.Bomb, "BombSkill", 4);
			// The backpack maxes at level 1: one pip for it, one for the power-up's extra level.
			SkillButton(panel, SkillsModel.Skills.Backpack, "BackpackSkill", 2);
			Kit.Button("BackButton", panel);

			// The power-up popup: for a video or for diamonds (SkillsController's clicks).
			GameObject popup = Kit.UI("PowerUpPopup", panel, false);
			Kit.Button("VideoButton", popup);
			Kit.Button("DiamondsButton", popup);
			Kit.Button("CloseButton", popup);

			ShowHide(animator, "show", "skills", panel);
			ShowHide(animator, "show_power_up_popup", "power_up_popup", popup, 0);

			Kit.Add<SkillsController>(root, c =>
			{
				c.expiresInHoursFormat = "{0}h {1}min";
				c.expiresInMinutesFormat = "{0}min {1}sec";
				c.expiresInSecondsFormat = "{0}sec";
				c.expiresInText = expiresIn;
			});
		}

		/// <summary>
		/// A skill's row: level pips (the earned levels plus one for the power-up's extra level),
		/// the upgrade button with its cost, the maxed label and the tooltip of the skill's icon.
		/// </summary>
		static void SkillButton(GameObject parent, SkillsModel.Skills skill, string name, int pips)
		{
			GameObject row = Kit.UI(name, parent);
			Kit.Button("Icon", row);
			GameObject tooltip = Kit.Image("Tooltip", row, false).gameObject;
			Image[] levels = new Image[pips];
			Animator[] levelAnims = new Animator[pips];
			for (int i = 0; i < pips; i++)
			{
				levels[i] = Kit.Image("Level" + (i + 1), row);
				levelAnims[i] = Kit.Animator(levels[i].gameObject);
			}
			Button upgrade = Kit.Button("UpgradeButton", row);
			Text cost = Kit.Text(name + "Cost", upgrade.gameObject);
			GameObject maxed = Kit.Image("Maxed", row, false).gameObject;
			Kit.Add<SkillButtonController>(row, b =>
			{
				b.skill = skill;
				b.onColor = Color.white;
				b.offColor = new Color(0.4f, 0.4f, 0.4f);
				b.boostActiveColor = Color.green;
				b.levelImage = levels;
				b.levelAnim = levelAnims;
				b.upgradeImage = upgrade.GetComponent<Image>();
				b.costText = cost;
				b.upgradeButton = upgrade.gameObject;
				b.maxedLabel = maxed;
				b.tooltipContainer = tooltip;
			});
		}

		// Missions

		static void BuildMissions()
		{
			GameObject root = Screen("Missions", out Animator animator, out GameObject panel);
			Text levelNo = Kit.Text("LevelNo", panel);
			Text levelProgress = Kit.Text("LevelProgress", panel);
			Image xpBar = Kit.Image("XpBar", panel);
			GameObject levelStar = Kit.Image("LevelStar", panel).gameObject;
			levelStar.transform.localPosition = new Vector3(0, 500, 0);
			ParticleSystem explosion = Kit.Add<ParticleSystem>(Kit.Obj("StarExplosion", levelStar));
			// A claimed slot's stars fly to the centre, then to the level's star.
			GameObject starLayer = Kit.UI("StarAnimationLayer", panel);
			Transform center = Kit.UI("CenterPoint", starLayer).transform;

			GameObject star = Kit.UI("RewardStar");
			star.AddComponent<Image>().sprite = Kit.Sprite("RewardStar");
			Kit.Animator(star);
			Kit.Add<MissionRewardStarController>(star, s =>
			{
				s.moveToCenterPointTime = 0.5f;
				s.moveToDestinationPointTime = 0.5f;
			});
			GameObject starPrefab = Kit.Prefab(star);

			MissionSlot[] slots = new MissionSlot[3];
			for (int i = 0; i < slots.Length; i++)
			{
				GameObject slot = Kit.UI("MissionSlot" + (i + 1), panel);
				slot.transform.localPosition = new Vector3(0, 200 - 200 * i, 0);
				Kit.Animator(slot);
				GameObject active = Kit.UI("Active", slot);
				Image icon = Kit.Image("Icon", active);
				Text description = Kit.Text("Description", active);
				Image progressBar = Kit.Image("ProgressBar", active);
				Text progress = Kit.Text("Progress", active);
				Button claim = Kit.Button("ClaimButton", active);
				Text reward = Kit.Text("RewardText", claim.gameObject);
				GameObject stars = Kit.UI("Stars", active);
				GameObject comingSoon = Kit.UI("ComingSoon", slot, false);
				slots[i] = Kit.Add<MissionSlot>(slot, s =>
				{
					s.starAnimationDelay = 0.2f;
					s.missionIcon = icon;
					s.missionDestription = description;
					s.progressBar = progressBar;
					s.progressText = progress;
					s.rewardButton = claim;
					s.rewardText = reward;
					s.activeContainer = active;
					s.comingSoonContainer = comingSoon;
					s.centerAnimationPointTransform = center;
					s.destinationAnimationPointTransform = levelStar.transform;
					s.starPrefab = starPrefab;
					s.starsContainer = stars;
				});
			}
			Kit.Button("BackButton", panel);
			ShowHide(animator, "mission_show", "missions", panel);

			Kit.Add<MissionView>(root, v =>
			{
				v.animator = animator;
				v.missionSlots = slots;
				v.levelNo = levelNo;
				v.levelPercentProgress = levelProgress;
				v.xpBarImage = xpBar;
				v.explosionEffect = explosion;
			});

			// The missions of the pause and game-over views (GameOverController.missions).
			previews = Kit.UI("MissionsPreview");
			for (int i = 0; i < 3; i++)
			{
				GameObject slot = Kit.UI("MissionPreview" + (i + 1), previews);
				GameObject active = Kit.UI("Active", slot);
				Image icon = Kit.Image("Icon", active);
				Text description = Kit.Text("Description", active);
				Image progressBar = Kit.Image("ProgressBar", active);
				Text progress = Kit.Text("Progress", active);
				GameObject comingSoon = Kit.UI("ComingSoon", slot, false);
				Kit.Add<MissionSlotPreview>(slot, s =>
				{
					s.missionIcon = icon;
					s.missionDestription = description;
					s.progressBar = progressBar;
					s.progressText = progress;
					s.activeContainer = active;
					s.comingSoonContainer = comingSoon;
				});
			}

			// The level-up popup (its back button: LevelUpView.hide).
			GameObject levelUp = Screen("LevelUp", out Animator levelUpAnimator, out GameObject levelUpPanel);
			Transform starTransform = Kit.Image("Star", levelUpPanel).transform;
			Transform effectTransform = Kit.Image("Effect", levelUpPanel).transform;
			Text reachedLevel = Kit.Text("ReachedLevel", levelUpPanel);
			GameObject diamondReward = Kit.UI("DiamondReward", levelUpPanel);
			Text rewardValue = Kit.Text("RewardValue", diamondReward);
			GameObject specialReward = Kit.UI("SpecialReward", levelUpPanel, false);
			Image specialImage = Kit.Image("SpecialRewardImage", specialReward);
			Text specialText = Kit.Text("SpecialRewardText", specialReward);
			GameObject back = Kit.Button("BackButton", levelUpPanel).gameObject;
			GameObject share = Kit.Button("ShareButton", levelUpPanel).gameObject;
			ShowHide(levelUpAnimator, "level_up_show", "level_up", levelUpPanel);
			Kit.Add<LevelUpView>(levelUp, v =>
			{
				v.animator = levelUpAnimator;
				v.starTransform = starTransform;
				v.effectTransform = effectTransform;
				v.reachedLevelText = reachedLevel;
				v.rewardValueText = rewardValue;
				v.backButton = back;
				v.shareButton = share;
				v.diamondRewardContainer = diamondReward;
				v.specialRewardContainer = specialReward;
				v.specialRewardImage = specialImage;
				v.specialRewardText = specialText;
				v.starRotationSpeed = 30;
			});
		}

		// Gifts

		static GiftModel.GiftReward Reward(GiftModel.GiftRewardType type, int amount, float probability = 0)
		{
			return new GiftModel.GiftReward { type = type, amount = amount, probability = probability, sprite = Kit.Sprite(type + "Reward") };
		}

		static void BuildGifts()
		{
			giftModel = Kit.Add<GiftModel>(Kit.Obj("GiftModel"), m =>
			{
				m.facebookUrl = "https://example.com/facebook-page";
				m.twitterUrl = "https://example.com/twitter-page";
				// Under an hour: the countdown shows minutes and seconds.
				m.freeGiftFrequencyInMinutes = 30;
				m.videoGiftReward = Reward(GiftModel.GiftRewardType.Diamonds, 25);
				m.facebookGiftReward = Reward(GiftModel.GiftRewardType.Diamonds, 50);
				m.twitterGiftReward = Reward(GiftModel.GiftRewardType.Diamonds, 50);
				m.firstReward = Reward(GiftModel.GiftRewardType.Diamonds, 100);
				m.rewards = new[]
				{
					Reward(GiftModel.GiftRewardType.Diamonds, 20, 0.35f),
					Reward(GiftModel.GiftRewardType.Diamonds, 50, 0.2f),
					Reward(GiftModel.GiftRewardType.Boosts, 1, 0.15f),
					Reward(GiftModel.GiftRewardType.Character, 1, 0.1f),
					Reward(GiftModel.GiftRewardType.Helmet, 1, 0.1f),
					Reward(GiftModel.GiftRewardType.Trail, 1, 0.1f),
				};
				m.galaxyBonusRewards = new[]
				{
					Reward(GiftModel.GiftRewardType.Diamonds, 500),
					// amount: a character id, set in Link.
					Reward(GiftModel.GiftRewardType.Character, 0),
				};
			});

			// The main menu's gift button (its click is MainMenuController.onGiftOpenClick).
			Button button = Kit.Button("GiftButton", null);
			GameObject go = button.gameObject;
			Animator animator = Kit.Animator(go);
			Image icon = Kit.Image("Icon", go);
			Text caption = Kit.Text("Caption", go);
			GameObject diamondsCaption = Kit.UI("DiamondsCaption", go, false);
			Text amount = Kit.Text("Amount", diamondsCaption);
			GameObject mark = Kit.Image("Mark", go, false).gameObject;

			// The reward popup (skip: MainMenuController.onGiftRewardSkipClick); its animator is the
			// main menu's (Link).
			GameObject popup = Kit.UI("GiftRewardPopup");
			giftRewardPanel = Kit.UI("GiftRewardPanel", popup, false);
			Text text = Kit.Text("GiftRewardText", giftRewardPanel);
			Image image = Kit.Image("GiftRewardImage", giftRewardPanel);
			Kit.Button("DoubleButton", giftRewardPanel);
			Kit.Button("SkipButton", giftRewardPanel);
			giftReward = Kit.Add<GiftRewardController>(popup, r =>
			{
				r.text = text;
				r.image = image;
			});

			giftController = Kit.Add<GiftController>(go, g =>
			{
				g.giftModel = giftModel;
				g.icon = icon;
				g.videoIcon = Kit.Sprite("VideoIcon");
				g.twitterIcon = Kit.Sprite("TwitterIcon");
				g.facebookIcon = Kit.Sprite("FacebookIcon");
				g.animator = animator;
				g.diamondsCaption = diamondsCaption;
				g.diamondsCaptionAmount = amount;
				g.caption = caption;
				g.giftButton = button;
				g.giftRewardController = giftReward;
				g.markGameObject = mark;
			});
		}

		// Shop

		static void BuildShop()
		{
			GameObject root = Screen("Shop", out Animator animator, out GameObject panel);
			Material grayscale = Kit.Material("Grayscale");

			Button removeAds = ShopItem("RemoveAds", panel, "RemoveAdsPrice", out Image removeAdsImage, out GameObject removeAdsSoldOut);
			ShopItemController removeAdsItem = Kit.Add<ShopItemController>(removeAds.gameObject, s =>
			{
				s.soldOutLabel = removeAdsSoldOut;
				s.grayscaleMaterial = grayscale;
				s.itemImage = removeAdsImage;
				s.button = removeAds;
				s.animator = removeAds.GetComponent<Animator>();
			});
			for (int i = 1; i <= 4; i++)
				Kit.Text("Pack" + i + "Price", Kit.Button("Pack" + i, panel).gameObject);

			ShopCharacterPackItem[] packs = new ShopCharacterPackItem[2];
			string[] packNames = { CharacterPack1, CharacterPack2 };
			for (int i = 0; i < packs.Length; i++)
			{
				Button pack = ShopItem("CharacterPack" + (i + 1), panel, "CharacterPack" + (i + 1) + "Price", out Image image, out GameObject soldOut);
				string packName = packNames[i];
				packs[i] = Kit.Add<ShopCharacterPackItem>(pack.gameObject, s =>
				{
					s.soldOutLabel = soldOut;
					s.grayscaleMaterial = grayscale;
					s.itemImage = image;
					s.button = pack;
					s.animator = pack.GetComponent<Animator>();
					s.packName = packName;
				});
			}
			Kit.Button("RestorePurchasesButton", panel);
			Kit.Button("BackButton", panel);
			ShowHide(animator, "show", "shop", panel);

			shop = Kit.Add<ShopController>(root, s =>
			{
				s.itemRemoveAds = removeAdsItem;
				s.packItems = packs;
			});

			// The special offer: the main menu's button with the time left, and its popup (the
			// price text is Purchaser's specialProductPrice). Its animator is the main menu's (Link).
			GameObject offer = Kit.UI("SpecialOffer");
			GameObject offerButton = Kit.Button("SpecialOfferButton", offer, false).gameObject;
			Text time = Kit.Text("SpecialOfferTime", offerButton);
			specialOfferPopup = Kit.UI("SpecialOfferPopup", offer, false);
			Kit.Text("SpecialOfferPrice", specialOfferPopup);
			Kit.Button("SpecialOfferBuyButton", specialOfferPopup);
			Kit.Button("SpecialOfferExitButton", specialOfferPopup);
			specialOffer = Kit.Add<SpecialOfferController>(offer, s =>
			{
				s.specialOfferTimeLabel = time;
				s.specialOfferButton = offerButton;
			});
		}

		/// <summary>A shop product: button with its Animator ("premium"), image, price text and the
		/// sold-out label.</summary>
		static Button ShopItem(string name, GameObject parent, string priceName, out Image image, out GameObject soldOut)
		{
			Button item = Kit.Button(name, parent);
			Kit.Animator(item.gameObject);
			image = Kit.Image("Image", item.gameObject);
			Kit.Text(priceName, item.gameObject);
			soldOut = Kit.Image("SoldOut", item.gameObject, false).gameObject;
			return item;
		}

		// Facebook friends' leaderboard

		static void BuildLeaderboard()
		{
			GameObject slot = Kit.UI("FriendSlot");
			Image background = Kit.Image("Background", slot);
			Image avatar = Kit.Image("Avatar", slot);
			Text name = Kit.Text("Name", slot);
			Text points = Kit.Text("Points", slot);
			Text position = Kit.Text("Position", slot);
			Kit.Add<FriendSlotController>(slot, f =>
			{
				f.nameLabel = name;
				f.pointLabel = points;
				f.positionLabel = position;
				f.slotBackground = background;
				f.avatarImage = avatar;
			});
			GameObject slotPrefab = Kit.Prefab(slot);

			GameObject root = Screen("FriendsLeaderboard", out Animator animator, out GameObject panel);
			GameObject activeView = Kit.UI("ActiveView", panel, false);
			Button normal = Kit.Button("NormalModeButton", activeView);
			Button race = Kit.Button("RaceModeButton", activeView);
			Button hero = Kit.Button("HeroModeButton", activeView);
			GameObject scrollView = Kit.UI("ScrollView", activeView);
			GameObject content = Kit.UI("Content", scrollView);
			ScrollRect scroll = Kit.Add<ScrollRect>(scrollView, s => s.content = content.GetComponent<RectTransform>());
			GameObject loading = Kit.Image("Loading", activeView, false).gameObject;
			GameObject deactiveView = Kit.UI("DeactiveView", panel, false);
			Kit.Button("FbLoginButton", deactiveView);
			GameObject freeGift = Kit.Image("FreeGiftIcon", deactiveView, false).gameObject;
			GameObject fbIcon = Kit.Image("FbIcon", deactiveView).gameObject;
			Kit.Button("BackButton", panel);
			ShowHide(animator, "fb_friend_show", "fb_friend", panel);
			Kit.Add<LeaderboardFriendView>(root, v =>
			{
				v.activeView = activeView;
				v.deactiveView = deactiveView;
				v.animator = animator;
				v.currentModeButton = normal;
				v.categoryButtons = new[] { normal, race, hero };
				v.defaultMode = GameModel.GameMode.Normal;
				v.contentScrollRect = content.transform;
				v.friendScrollRect = scroll;
				v.friendSlot = slotPrefab;
				v.loading = loading;
				v.freeGiftIcon = freeGift;
				v.normalFbIcon = fbIcon;
			});
		}
	}
}
