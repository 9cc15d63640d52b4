/*
 * Shows one-time tutorial overlays, looked up by id, each with a label, an avatar, a fade mask and
 * UI elements to highlight. A step is shown only while its Prefs-backed isActive flag is set, and
 * hiding it clears that flag for good. Showing sets _show at once and raises the animator's "show"
 * flag after an optional delay. ShowedHandler then lifts the step's elements into
 * elementContainer, and HideTutorial returns them to the step's parentContainer. _show gates both
 * handlers and the condition checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TutorialStep
{
    public string tutorialId;
    public string descriptionKey;
    public Sprite mainAvatarSprite;
    public GameObject[] tutorialElementToShow;
    public Transform parentContainer;
    public Transform[] elementToShow;
    public Vector2 fadePosition;
    /// <summary>
    /// Default mask size used when a step does not set its own.
    /// </summary>
    public Vector2 fadeSize = new Vector2(160f, 160f);

    public bool isActive
    {
        get
        {
            // Every read and write goes straight to Prefs under tutorialId, so the state survives
            // restarts.
            return Prefs.loadTutorialStepState(tutorialId);
        }

        set
        {
            Prefs.saveTutorialStepState(tutorialId, value);
        }
    }
}

public class TutorialManager : MonoBehaviour
{
    public const string TUTORIAL_SHOW_BUTTON_SKILL = "main_menu_skill";
    public const string TUTORIAL_SHOW_UPGRADE_SKILL_BUTTON = "skills_upgrade_button";

    public const string TUTORIAL_SHOW_MISSION_BUTTON = "main_menu_mission";
    public const string TUTORIAL_SHOW_CLAIM_BUTTON = "mission_claim_button";

    public const string TUTORIAL_MAIN_MENU_PLAY_BUTTON = "mission_play_button";
    
    public Text tutorialLabel;
    public Animator animator;
    public TutorialStep[] steps;

    public Transform elementContainer;
    private Transform parent;
    public Image tutorialAvatar;

    private bool _show;

    private Dictionary<string, TutorialStep> tutorialSteps;

    public static TutorialManager i;

    private TutorialStep currentTutorialStep;

    private Action hiddenAction;

    private Dictionary<Transform, int> currentSiblingIndexes = new Dictionary<Transform, int>();

    public RectTransform fadeMaskTransform;

    private void Awake()
    {
        if (!i)
        {
            i = this;
            PrepareTutorialStepDictionary();
        }
        else
        {
            // A second manager destroys its whole GameObject, so i keeps pointing at the first.
            Destroy(this.gameObject);
        }
    }

    public bool IsShow()
    {
        return _show;
    }

    private void PrepareTutorialStepDictionary()
    {
        tutorialSteps = new Dictionary<string, TutorialStep>();

        foreach (var step in steps)
        {
            // When ids repeat, the first step in the array wins.
            if (!tutorialSteps.ContainsKey(step.tutorialId))
            {
                tutorialSteps.Add(step.tutorialId, step);
            }
        }
    }

    public void TryShowTutorialStep(string tutorialStep, float delay = 0)
    {
        if (IsStepActive(tutorialStep))
        {
            // On a Galaxy Apps build, the play-button step is marked done without being shown, and
            // the Galaxy bonus appears instead.
            if (tutorialStep == TUTORIAL_MAIN_MENU_PLAY_BUTTON && PurchaseApi.i.isGalaxyAppsBuild())
            {
                this.tutorialSteps[tutorialStep].isActive = false;
                GalaxyBonus.i.show();
            }
            else
            {
                ShowTutorialStep(tutorialStep, delay);
            }
            
        }
    }

    private bool IsStepActive(string tutorialStep)
    {
        // Ids not in steps count as inactive, so TryShowTutorialStep ignores them.
        return tutorialSteps.ContainsKey(tutorialStep) && tutorialSteps[tutorialStep].isActive;
    }

    private void ShowTutorialStep(string tutorialStep, float delay = 0)
    {
        currentTutorialStep = tutorialSteps[tutorialStep];

        tutorialLabel.text = ScriptLocalization.Get(currentTutorialStep.descriptionKey);
        fadeMaskTransform.anchoredPosition = currentTutorialStep.fadePosition;
        fadeMaskTransform.sizeDelta = currentTutorialStep.fadeSize;
        tutorialAvatar.sprite = currentTutorialStep.mainAvatarSprite;

        foreach (var tutorialElement in currentTutorialStep.tutorialElementToShow)
        {
            tutorialElement.SetActive(true);
        }

        // _show is already true during the delay, so IsShow and the condition checks treat the
        // tutorial as visible.
        _show = true;
        // Starting the coroutine by name lets HideTutorial cancel it with StopCoroutine using the
        // same name.
        StartCoroutine("ShowTutorialWithDelay", delay);
    }

    private IEnumerator ShowTutorialWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        animator.SetBool("show", true);
    }

    public void ShowedHandler()
    {
        // If the step was hidden before this runs, its elements stay where they are.
        if (_show)
        {
            foreach (var tutorialElement in currentTutorialStep.elementToShow)
            {
                // Each element keeps its own index, taken after the ones before it have left;
                // HideTutorial puts them back in reverse order, so every index is right again.
                currentSiblingIndexes[tutorialElement] = tutorialElement.GetSiblingIndex();
                // Moving the elements into elementContainer takes them out of their own hierarchy
                // for the highlight.
                tutorialElement.SetParent(elementContainer);
            }
        }
    }

    public void HiddenHandler()
    {
        // The stored callback runs only once the tutorial is no longer shown.
        if (!_show && hiddenAction != null)
        {
            hiddenAction();
        }
    }

    public void HideTutorial(string tutorialStep, Action hiddenAction)
    {
        // The callback is stored on every call, even when the id does not match the current step.
        this.hiddenAction = hiddenAction;

        // Only the step currently shown can be hidden; a different id leaves it on screen.
        if (_show && currentTutorialStep != null && currentTutorialStep.tutorialId == tutorialStep)
        {
            _show = false;
            currentTutorialStep.isActive = false;
            // A show still waiting for its delay must not start after this hide.
            StopCoroutine("ShowTutorialWithDelay");
            animator.SetBool("show", false);

            foreach (var tutorialElement in Enumerable.Reverse(currentTutorialStep.elementToShow))
            {
                tutorialElement.SetParent(currentTutorialStep.parentContainer);
                // An element with no saved index is placed at index 0.
                tutorialElement.SetSiblingIndex(currentSiblingIndexes.GetValueOrDefault(tutorialElement));
            }

            foreach (var tutorialElement in currentTutorialStep.tutorialElementToShow)
            {
                tutorialElement.SetActive(false);
            }
        }
        else if (!_show && this.hiddenAction != null)
        {
            // When nothing is shown, the callback runs at once; while another step is showing, it
            // is only stored.
            this.hiddenAction();
        }
    }

    public bool IsSkillsTutorialConditions()
    {
        return !_show
            && !AdsManager.i.isPremium()
            && SkillsModel.i.getSkillLevel(SkillsModel.Skills.Shield) == 0
            && DiamondsModel.i.haveDiamonds(SkillsModel.i.getUpgradeCost(SkillsModel.Skills.Shield))
            ;
    }

    public bool IsStartGameTutorialConditions()
    {
        // Both ids must be present in steps, because the indexer throws on a missing key.
        return !tutorialSteps[TUTORIAL_SHOW_MISSION_BUTTON].isActive
            && !tutorialSteps[TUTORIAL_SHOW_BUTTON_SKILL].isActive;
    }

    public bool IsMissionsTutorialConditions()
    {
        // Only the first mission is checked, so the missions list must not be empty.
        return !_show
            && MissionManager.i.missions[0].state == MissionModel.State.Completed;
    }

    public void PlayAppearSound()
    {
        AudioManager.i.PlaySound("jump", false);
    }
}
