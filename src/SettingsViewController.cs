/*
 * Settings popup driven by the animator bool "show". hide plays a click, unregisters and animates
 * out; onHideHandler then runs either a one-off action set by hideWithAction or the hidden event,
 * never both. Choosing the control method uses this: settings hide with an action that opens
 * SelectControlMethod, and a one-shot handler on that popup's hidden event shows settings again.
 * Update recolours the game-services button each frame from Social.localUser.authenticated.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SettingsViewController : Popup
{
    public GameMenuController menuController;
    public SelectControlMethod selectControlMethod;

    private Animator animator;
    private Action actionAfterHide;
    private Popup currentPopup;

    public GameObject popupShadow;
    public GameObject gameCenterButton;
    public GameObject restoreButton;

    public Shadow gameCenterButtonShadow;
    public Image gameCenterButtonImage;
    public Color logoutButtonColor;
    public Color logoutShadowColor;
    public Color loginShadowColor;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void show()
    {
        registerPopup();

        // Every show hides the restore button and turns on the shadow and game-services button.
        restoreButton.SetActive(false);
        // Clears any pending action so a plain hide later raises hidden instead.
        actionAfterHide = null;
        AudioManager.i.PlayOneShot("woosh");
        animator.SetBool("show", true);
        popupShadow.gameObject.SetActive(true);
        gameCenterButton.SetActive(true);
    }

    private void showSettingsViewHandler()
    {
        // Unsubscribes first so returning from the control-method popup reopens settings only
        // once.
        currentPopup.hidden -= showSettingsViewHandler;
        show();
    }

    public void hideWithAction(Action action)
    {
        actionAfterHide = action;
        hide();
    }

    public override void onBackButtonHandler()
    {
        hide();
    }

    void Update()
    {
        // Polled every frame, so the button colour follows login changes without events.
        if (Social.localUser.authenticated)
        {
            gameCenterButtonShadow.effectColor = loginShadowColor;
            gameCenterButtonImage.color = Color.white;
        }
        else
        {
            gameCenterButtonShadow.effectColor = logoutShadowColor;
            gameCenterButtonImage.color = logoutButtonColor;
        }
    }

    public override void hide()
    {
        AudioManager.i.PlaySound("click");
        unregisterPopup();
        animator.SetBool("show", false);
    }

    public override void onHideHandler()
    {
        // A pending action replaces the hidden event for this hide.
        if (actionAfterHide != null)
        {
            actionAfterHide();
        }
        else if (hidden != null)
        {
            hidden();
        }

        popupShadow.SetActive(false);
    }

    public void onGameCenterClick()
    {
        AudioManager.i.PlaySound("click");
        // The same button logs out when signed in and logs in otherwise.
        if (Social.localUser.authenticated)
    {
      SocialManager.i.logout();
    }
    else
    {
      SocialManager.i.login();
    }
    }

    public void onLeaderboardsButtonClick()
    {
        AudioManager.i.PlaySound("click");
        AnalyticsManager.i.handleOpenLeaderboardsEvent();
        SocialManager.i.openLeaderboards();
    }

    public void onAchievementsButtonClick()
    {
        AudioManager.i.PlaySound("click");
        AnalyticsManager.i.handleOpenAchievementsEvent();
        SocialManager.i.openAchievements();
    }

    public void onSelectControlMethodClick()
    {
        AudioManager.i.PlaySound("click");
        // The popup is opened only after settings finish hiding, via the action; subscribing to
        // its hidden event brings settings back when it closes.
        hideWithAction(showSelectControlMethod);
        currentPopup = selectControlMethod;
        currentPopup.hidden += showSettingsViewHandler;
    }
    
    private void showSelectControlMethod()
    {
        selectControlMethod.gameObject.SetActive(true);
        selectControlMethod.GetComponent<SelectControlMethod>().showCaption(false);
    }
}
