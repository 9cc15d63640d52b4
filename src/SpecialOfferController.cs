/*
 * Runs a repeating timed offer for non-premium players. A window starts at lastSpecialOfferDate
 * and ends specialOfferTime hours later, and the start is persisted in Prefs as ticks. Start loads
 * the stored start, rolls an expired window forward to now and flags the popup. Update shows the
 * button with a countdown while the window is open, and when it closes schedules the next start
 * specialOfferDelay hours ahead.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SpecialOfferController : MonoBehaviour {

    public double specialOfferTime = 24.0;

    public double specialOfferDelay = 24.0;

    public double specialFirstSpecialOfferDelay = 24.0;

    public Animator animator;

    public Purchaser purchaser;

    public Text specialOfferTimeLabel;
    public GameObject specialOfferButton;

    private long lastSpecialOfferTicks;

    private DateTime lastSpecialOfferDate;
    private DateTime endSpecialOfferDate;

    /// <summary>
    /// Static, so it persists across scene loads; being set after the checks means the popup never
    /// opens on the first Start of a session.
    /// </summary>
    public static bool init = false;
    // Use this for initialization
    void Start()
    {
        if (AdsManager.i.isPremium())
        {
            updateSpecialButtonView(false);
        }
        else
        {
            setLastSpecialOfferDate();
            setEndSpecialOfferDate();
            if (showSpecialOfferPopup && specialOfferIsActive() && init)
            {
                showSpecialOfferPopup = false;
                show();
            }
        }

        init = true;
    }

    private void setLastSpecialOfferDate()
    {
        // With the default fields a first run starts the offer 24 hours from now and ends it 48
        // hours from now.
        long defaultTicks = DateTime.Now.AddHours(specialFirstSpecialOfferDelay).Ticks;
        lastSpecialOfferTicks = Prefs.loadLastSpecialOfferTime(defaultTicks);
        lastSpecialOfferDate = new DateTime(lastSpecialOfferTicks);

        // Saving back makes the default start fixed, so later loads don't push it forward again.
        Prefs.saveLastSpecialOfferTime(lastSpecialOfferTicks);
    }

    private void setEndSpecialOfferDate()
    {
        endSpecialOfferDate = lastSpecialOfferDate.AddHours(specialOfferTime);
        
        // An expired window restarts at once: stored start 50 h ago with a 24 h length ended 26 h
        // ago, so the new window runs from now to now plus 24 h.
        if(DateTime.Now.CompareTo(endSpecialOfferDate) > 0)
        {
            showSpecialOfferPopup = true;
            lastSpecialOfferDate = DateTime.Now;
            Prefs.saveLastSpecialOfferTime(lastSpecialOfferDate.Ticks);
            endSpecialOfferDate = DateTime.Now.AddHours(specialOfferTime);
        }
    }

    public bool specialOfferIsActive()
    {
        // Open only strictly after the start and up to the end inclusive.
        if(DateTime.Now.CompareTo(lastSpecialOfferDate) > 0)
        {
            if (DateTime.Now.CompareTo(endSpecialOfferDate) <= 0)
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Read and written straight through Prefs, so the flag survives restarts.
    /// </summary>
    public bool showSpecialOfferPopup
    {
        set
        {
            Prefs.saveShowSpecialOfferPopup(value);
        }
        get
        {
            return Prefs.loadShowSpecialOfferPopup();
        }
    }

    private void updateSpecialButtonView(bool active)
    {
        specialOfferButton.SetActive(active);
    }
        
    public void show() {
        animator.SetBool("special_offer_show", true);
        AudioManager.i.PlayOneShot("woosh");
    }

    public void hide() {
        animator.SetBool("special_offer_show", false);
    }

    public void onClickSpecialOffer()
    {
        show();
    }

    public void onClickBuy()
    {
        purchaser.buySpecialPack();
        hide();

    }
    public void onClickExit()
    {
        hide();
    }

    /// <summary>
    /// Shows hours when above zero, then minutes when above zero, else seconds: 1 h 30 m gives "1h
    /// 30min ", 45 s gives "45sec", and 1 h 0 m 5 s gives "1h 5sec"; size tags are Unity rich text.
    /// </summary>
    private string getSpecialOfferTime()
    {
        TimeSpan diff = endSpecialOfferDate.Subtract(DateTime.Now);
        string result = string.Empty;
      
        if (diff.Hours > 0)
        {
            result += diff.Hours + "<size=20>h</size> ";
        }

        if (diff.Minutes > 0)
        {
            result += diff.Minutes + "<size=20>min</size> ";
        }
        else
        {
            result += diff.Seconds + "<size=20>sec</size>";
        }
     
        return result;
    }

    // Update is called once per frame
    void Update ()
    {
        if (!AdsManager.i.isPremium())
        {
            if (specialOfferIsActive())
            {
                specialOfferButton.SetActive(true);
                specialOfferTimeLabel.text = getSpecialOfferTime();
            }
            else
            {
                // The button is still active only on the first frame after the window closes, so
                // the next window is scheduled once.
                if (specialOfferButton.activeInHierarchy)
                {
                    lastSpecialOfferDate = DateTime.Now.AddHours(specialOfferDelay);
                    Prefs.saveLastSpecialOfferTime(lastSpecialOfferDate.Ticks);
                    endSpecialOfferDate = lastSpecialOfferDate.AddHours(specialOfferTime);
                }
                specialOfferButton.SetActive(false);
            }
        }else{
            specialOfferButton.SetActive(false);
        }
	}
}
