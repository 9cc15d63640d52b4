/*
 * Opens and closes the settings panel through an animator integer "state" (0 hide, 1 show). When
 * the pause popup is up, open chains three steps: once the pause popup hides, settings show, and
 * once settings hide, the pause view returns. Each handler unsubscribes itself, so the chain runs
 * once per open.
 */
using UnityEngine;

public class SettingsController : MonoBehaviour {
  public GameObject consoleButton;
  public SettingsViewController settingsViewController;
  public Popup pausePopup;
  public GameOverController gameOverController;

  private Animator animator;
  /// <summary>
  /// Values for the "state" animator parameter used by show and hide.
  /// </summary>
  private static int ANIM_PREF_STATE_HIDE = 0;
  private static string ANIM_PREF_STATE_KEY = "state";
  private static int ANIM_PREF_STATE_SHOW = 1;

  void Awake ()
  {
    animator = GetComponent<Animator>();
  }
  
  void Start()
  {
    // The console button stays visible only in dev builds.
    if (!GameController.i.devBuild)
    {
      consoleButton.SetActive(false);
    }
  }

  public void show()
  {
    animator.SetInteger(ANIM_PREF_STATE_KEY, ANIM_PREF_STATE_SHOW);
  }

  public void hide()
  {
    animator.SetInteger(ANIM_PREF_STATE_KEY, ANIM_PREF_STATE_HIDE);
  }

  public void open()
  {
    GameMenuController.playClickSound();
    // With the pause popup showing, settings must wait for it to hide first.
    if (pausePopup.gameObject.activeInHierarchy)
    {
      pausePopup.hidden += onPausePopupHideHandler;
      gameOverController.showSettingsPopup();
    }
    else
    {
      settingsViewController.show();
    }
    
  }

  private void onPausePopupHideHandler()
  {
    pausePopup.hidden -= onPausePopupHideHandler;
    settingsViewController.hidden += onSettingsViewHideHandler;
    settingsViewController.show();
  }

  private void onSettingsViewHideHandler()
  {
    settingsViewController.hidden -= onSettingsViewHideHandler;
    gameOverController.showPause();
  }

  public void close()
  {
    GameMenuController.playClickSound();
    hide();
  }
}
