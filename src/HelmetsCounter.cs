/*
 * Shows shield durability as a row of hat icons.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelmetsCounter : MonoBehaviour {

    public ShieldModel shieldModel;
	public Image[] hats;
	public Color activeColor;
	public Color inactiveColor;

	public void hideAllHudElements() {//сокрытие шлемов при обработке столкновения
        foreach (Image hat in hats) {
            hat.color = Color.clear;
        }
    }

    /// <summary>
    /// Example: durability 1, skill value 3 and 5 hats gives active, inactive, inactive, clear,
    /// clear.
    /// </summary>
    public void updateHudView() {
        for (int i = 0; i < hats.Length; i ++) {
            if (i < SkillsModel.shieldDurability) {
                hats[i].color = activeColor;
            } else if (i < SkillsModel.i.getCurrentLevelDef(SkillsModel.Skills.Shield).getIntValue()) {
                hats[i].color = inactiveColor;
            } else {
                hats[i].color = Color.clear;
            }
        }
    }
}
