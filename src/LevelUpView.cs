/*
 * Level-up popup. show stores the level, picks the reward to display and fills the labels; after
 * the given delay it plays the show animation and the sounds. The first reward decides the layout:
 * diamonds show a number, and any other kind shows an item's sprite and name, or LevelManager's
 * special reward once the flag says every item is collected. hide credits diamonds, releases the
 * booked level reward and invokes the closed delegate. While the popup is shown, Update spins the
 * star and the effect in opposite directions.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelUpView : Popup
{
	/// <summary>
	/// Set in Awake by every instance, so the last one to wake is stored.
	/// </summary>
	public static LevelUpView i;

	public delegate void LevelUpViewDelegate();
	public LevelUpViewDelegate closed;
	
	public Animator animator;
	public Transform starTransform;
	public Transform effectTransform;
	public Text reachedLevelText;
	public Text rewardValueText;
	public GameObject backButton;
	public GameObject shareButton;

	private LevelModel levelModel;
	private RewardModel rewardModel;
	
	public bool isShown = false;

	public GameObject diamondRewardContainer;

	public GameObject specialRewardContainer;
	public Image specialRewardImage;
	public Text specialRewardText;

	private RewardObject rewardObject;

	public float starRotationSpeed = 2.0f;

	void Awake()
	{
		i = this;
	}

	public void show(LevelModel levelModel, float delay)
	{
		this.levelModel = levelModel;

		GetCurrentReward();
		SetupView();
		
		StartCoroutine(showWithDelay(delay));
	}

	private void GetCurrentReward(){
		// Only the first entry of the level's reward list is used; an empty list throws here.
		rewardModel = levelModel.rewards [0];
		if (!rewardModel.rewardType.Equals (RewardType.DIAMONDS)) {
			bool allRewardsCollected = false;
			// GetRewardItem sets the ref flag, and that flag decides whether LevelManager's
			// special reward replaces this one.
			rewardObject = rewardModel.GetRewardItem(ref allRewardsCollected , rewardModel);
			if(allRewardsCollected){
				rewardModel = LevelManager.i.specialReward;
			} else {
				specialRewardImage.sprite = rewardObject.sprite;
				specialRewardText.text = rewardObject.name;
			}
		}
	}

	private void SetupView(){
		registerPopup();

		isShown = true;
		reachedLevelText.text = levelModel.levelNo.ToString();
		if (rewardModel.rewardType.Equals (RewardType.DIAMONDS)) {
			diamondRewardContainer.SetActive (true);
			specialRewardContainer.SetActive (false);
			rewardValueText.text = rewardModel == null ? string.Empty : rewardModel.rewardValue.ToString();
		} else {
			diamondRewardContainer.SetActive (false);
			specialRewardContainer.SetActive (true);
			specialRewardImage.sprite = rewardObject.sprite;
			specialRewardText.text = rewardObject.name;
		}
	}

	private IEnumerator showWithDelay(float delay)
	{
		// The labels were already filled by show; only the animation and the audio wait for the
		// delay.
		yield return new WaitForSeconds(delay);
		animator.SetBool("level_up_show", true);
		// Music is paused here and resumed in hide, which also stops the looping magic dust sound
		// started below.
		AudioManager.i.PauseMusic();
		AudioManager.i.PlaySound ("mission_level_up", false);
		AudioManager.i.PlaySound ("magic_dust", true);
	}
	
	public void onShareButtonClick()
	{
		GameMenuController.playClickSound();
		// hide button
		backButton.SetActive(false);
		shareButton.SetActive(false);

		// Both buttons stay hidden while the screenshot is taken; the callback turns them back on.
		Screenshot.i.shareLevelUp(showButtonAfterScreenshot);
	}

	private void showButtonAfterScreenshot()
	{
		backButton.SetActive(true);
		shareButton.SetActive(true);
	}
	
	public override void hide()
	{
		base.hide();
		AudioManager.i.StopSound ("magic_dust");
		AudioManager.i.UnPauseMusic();
		GameMenuController.playClickSound();

		if (rewardModel.rewardType.Equals (RewardType.DIAMONDS)) {
			// Only diamond rewards are credited here; other reward kinds are not added by this
			// method.
			DiamondsModel.i.addDiamonds(rewardModel.rewardValue);
			
		}

		LevelManager.i.UnBookLevelReward();

		animator.SetBool ("level_up_show", false);
		isShown = false;

		if (closed != null) {
			closed();
		}
	}

	void Update()
	{

		if (isShown) {
			// Rotation is scaled by frame time, so starRotationSpeed is in degrees per second.
			starTransform.Rotate (Vector3.back * Time.deltaTime * starRotationSpeed);
			effectTransform.Rotate (Vector3.forward * Time.deltaTime * starRotationSpeed);
		}
	}
}
