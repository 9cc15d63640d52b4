/*
 * Plain holder for a granted reward's name and sprite, filled by RewardModel.GetRewardItem.
 */
using UnityEngine;

public class RewardObject {
    public string name;
    public Sprite sprite;
}
