/*
 * Serializable set of character, helmet and trail ids with a display name and sprite, all unlocked
 * together by a SET reward.
 */
using UnityEngine;

[System.Serializable]
public class RewardSetModel {
    public int setId;
    public int characterId;
    public int helmetId;
    public int trailId;
    public string name;
    public Sprite sprite;
}
