/*
 * Read-only variant of MissionSlot's display. It switches to the coming-soon panel for null, and
 * otherwise fills the icon, the localized description, a progress bar clamped to 0..1 and the
 * "current/max" text, with no stars or claim handling.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionSlotPreview : MonoBehaviour
{   
    public Image missionIcon;
    public Text missionDestription;
    public Image progressBar;
    public Text progressText;

    public GameObject activeContainer;
    public GameObject comingSoonContainer;

    public void Init (MissionModel missionModel) {
        if (missionModel == null) {
            comingSoonContainer.SetActive(true);
            activeContainer.SetActive(false);
        } else {
            comingSoonContainer.SetActive(false);
            activeContainer.SetActive(true);
            missionIcon.sprite = missionModel.missionIcon;
            missionDestription.text = I2.Loc.ScriptLocalization.Get(missionModel.descriptionKey);
            progressBar.fillAmount = Mathf.Max(0f, Mathf.Min(1f, (float)missionModel.currentProgress / missionModel.maxValue));
            progressText.text = missionModel.currentProgress + "/" + missionModel.maxValue;
        }
        
    }
}
