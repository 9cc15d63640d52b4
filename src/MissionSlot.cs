/*
 * Displays one mission in a slot (icon, localized description, progress bar and "current/max"
 * text, with the reward button active only for a completed mission), or a "coming soon" panel when
 * given null. A claim goes through StartClaimFlow, which locks LevelManager's buttons, adds the
 * reward as XP, claims the mission through MissionManager and starts the reward stars flying. Each
 * star raises centered and finished events. Once as many stars as the reward have centered, the
 * slot hides. Once they have all finished, the slot reloads with the next mission and unlocks the
 * buttons, or waits for LevelUpView to close if the XP caused a level-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionSlot : MonoBehaviour
{   
    /// <summary>
    /// Per-star start offset: the star at index n waits starAnimationDelay * n, so a delay of 0.2
    /// gives 0, 0.2 and 0.4 for three stars.
    /// </summary>
    public float starAnimationDelay;
    /// <summary>
    /// Both counters are reset by startStarsAnimation and compared against missionModel.reward.
    /// </summary>
    private int centeredStarCount {get; set; }
    private int finishedStarCount {get; set; }
    /// <summary>
    /// True while a level-up from this claim is pending; it makes showMissionSlot run from
    /// LevelUpView.closed instead of from the last star.
    /// </summary>
    private bool waitingForLevelUpFinish {get; set; }

    public Image missionIcon;
    public Text missionDestription;
    public Image progressBar;
    public Text progressText;
    public Button rewardButton;
    public Text rewardText;

    public GameObject activeContainer;
    public GameObject comingSoonContainer;
    public Transform centerAnimationPointTransform;
    public Transform destinationAnimationPointTransform;
    public GameObject starPrefab;
    public GameObject starsContainer;

    private Animator animator;
    /// <summary>
    /// Filled by MissionManager.ClaimMission and shown by showMissionSlot; null there gives the
    /// coming-soon panel.
    /// </summary>
    private MissionModel nextMission;
    private MissionModel missionModel;

    private void Awake() {
        animator = GetComponent<Animator>();
    }

    public void Init (MissionModel missionModel) {
        // Stored before InitStars runs, because InitStars reads the reward from this field.
        this.missionModel = missionModel;
        if (missionModel == null) {
            comingSoonContainer.SetActive(true);
            activeContainer.SetActive(false);
        } else {
            comingSoonContainer.SetActive(false);
            activeContainer.SetActive(true);
            this.InitStars();
            missionIcon.sprite = missionModel.missionIcon;
            missionDestription.text = I2.Loc.ScriptLocalization.Get(missionModel.descriptionKey);
            // The ratio is clamped to 0..1, so progress 7 of 5 gives 1.4 and fills the bar only to
            // 1.
            progressBar.fillAmount = Mathf.Max(0f, Mathf.Min(1f, (float)missionModel.currentProgress / missionModel.maxValue));
            progressText.text = missionModel.currentProgress + "/" + missionModel.maxValue;

            if (missionModel.state == MissionModel.State.Completed) {
                rewardText.text = I2.Loc.ScriptLocalization.Get("CLAIM_TEXT");
                rewardButton.interactable = true;
            } else {
                rewardText.text = I2.Loc.ScriptLocalization.Get("REWARD_TXT");
                rewardButton.interactable = false;
            }
        }
        
    }

    /// <summary>
    /// Clears the old stars, then places one star per reward point at fixed offsets: one centred,
    /// two at x ±20, or three in a triangle. Any other reward value creates no stars.
    /// </summary>
    private void InitStars() {
        this.ClearRewardStars();
        if (missionModel.reward == 1) {
            var star = Instantiate(starPrefab);
            // Passing false keeps the prefab's local values, so the localPosition set next is
            // relative to starsContainer.
            star.transform.SetParent(starsContainer.transform, false);
            star.transform.localPosition = new Vector3(0, -15, 0);
        } else if (missionModel.reward == 2) {
            var star = Instantiate(starPrefab);
            star.transform.SetParent(starsContainer.transform, false);
            star.transform.localPosition = new Vector3(-20, -15, 0);
            star = Instantiate(starPrefab);
            star.transform.SetParent(starsContainer.transform, false);
            star.transform.localPosition = new Vector3(20, -15, 0);
        } else if (missionModel.reward == 3) {
            var star = Instantiate(starPrefab);
            star.transform.SetParent(starsContainer.transform, false);
            star.transform.localPosition = new Vector3(0, 0, 0);
            star = Instantiate(starPrefab);
            star.transform.SetParent(starsContainer.transform, false);
            star.transform.localPosition = new Vector3(-20, -30, 0);
            star = Instantiate(starPrefab);
            star.transform.SetParent(starsContainer.transform, false);
            star.transform.localPosition = new Vector3(20, -30, 0);
        }
    }

    private void startStarsAnimation() {
        centeredStarCount = 0;
        finishedStarCount = 0;
        var index = 0;
        // The loop ends only when every star has left starsContainer, so startAnimation, which
        // receives centerAnimationPointTransform.parent, must move each star out before
        // GetChild(0) can reach the next one.
        while (starsContainer.transform.childCount > 0) {
            var child = starsContainer.transform.GetChild(0);
            var starController = child.GetComponent<MissionRewardStarController>();
            starController.centered += new MissionRewardStarController.RewardStarDelegate(this.starAnimationCenteredHandler);
            starController.finished += new MissionRewardStarController.RewardStarDelegate(this.starAnimationFinishedHandler);
            starController.startAnimation(centerAnimationPointTransform.parent, centerAnimationPointTransform, destinationAnimationPointTransform, starAnimationDelay * index);
            index++;
        }
    }

    private void starAnimationCenteredHandler(MissionRewardStarController currentStarController) {
        // The handler unsubscribes itself so a star is counted once.
        currentStarController.centered -= new MissionRewardStarController.RewardStarDelegate(this.starAnimationCenteredHandler);
        centeredStarCount++;
        // With reward 3, the slot hides when the third star reaches the centre.
        if (centeredStarCount == missionModel.reward) {
            this.hideMissionSlot();
        }
    }

    private void starAnimationFinishedHandler(MissionRewardStarController currentStarController) {
        currentStarController.finished -= new MissionRewardStarController.RewardStarDelegate(this.starAnimationFinishedHandler);
        finishedStarCount++;
        // Each landed star raises LevelManager's updateLevelStats, which MissionView uses to add
        // one to its target XP.
        if (LevelManager.i.updateLevelStats != null) {
            LevelManager.i.updateLevelStats();
        }

        if (finishedStarCount == missionModel.reward) {
            LevelManager.i.isClaimMissionFinished = true;
            // If a level-up is pending, the LevelUpView.closed subscription made in addMissionXp
            // calls showMissionSlot later instead.
            if (!waitingForLevelUpFinish) {
                this.showMissionSlot();
            }
        }
    }

    public void addMissionXp() {
        var isLevelUp = false;
        LevelManager.i.AddXp(missionModel.reward, ref isLevelUp);
        // The waiting check keeps showMissionSlot from being subscribed twice to
        // LevelUpView.closed.
        if (isLevelUp && !waitingForLevelUpFinish) {
            LevelUpView.i.closed += new LevelUpView.LevelUpViewDelegate(this.showMissionSlot);
            waitingForLevelUpFinish = true;
        }
    }

    public void onClaimClick() {
        GameMenuController.playClickSound();
        if (TutorialManager.i.IsShow()) {
            // While a tutorial is shown, the claim starts only in the callback after the
            // "mission_claim_button" step is hidden.
            TutorialManager.i.HideTutorial("mission_claim_button", delegate {
                StartClaimFlow();
            });
        } else {
            StartClaimFlow();
        }
    }

    public void onDevFinishClick() {
        if (GameController.i.devBuild) {
            this.onClaimClick();
        }
    }

    private void StartClaimFlow() {
        // buttonsLocked blocks a second claim until showMissionSlot releases it. XP is added first
        // so waitingForLevelUpFinish is set before any star can finish.
        if (!LevelManager.i.buttonsLocked) {
            LevelManager.i.buttonsLocked = true;
            LevelManager.i.isClaimMissionFinished = false;
            this.addMissionXp();
            this.ClaimMission();
            this.startStarsAnimation();
        }
    }

    private void hideMissionSlot() {
        // Setting "show" to false here is undone by showMissionSlot after the slot reloads.
        animator.SetTrigger("reload");
        animator.SetBool("show", false);
    }

    private void ClaimMission() {
        MissionManager.i.ClaimMission(missionModel, out nextMission);
    }

    public void showMissionSlot() {
        // Only unsubscribes when addMissionXp subscribed, so the add and the remove stay paired.
        if (waitingForLevelUpFinish) {
            LevelUpView.i.closed -= new LevelUpView.LevelUpViewDelegate(this.showMissionSlot);
        }
        waitingForLevelUpFinish = false;
        this.Init(nextMission);
        animator.SetBool("show", true);
        // This is the only place in this class that releases the lock set by StartClaimFlow.
        LevelManager.i.buttonsLocked = false;
    }

    public void ClearRewardStars() {
        while (starsContainer.transform.childCount > 0) {
            var child = starsContainer.transform.GetChild(0);
            // Destroy takes effect at the end of the frame, so the child is detached first to make
            // childCount drop; without this the loop would never end.
            child.parent = null;
            Destroy(child.gameObject);
        }
    }
}
