/// <summary>
/// What a RewardModel grants. For the SPECIFIC kinds rewardValue is the item id, for SET it is the
/// reward set id, and for DIAMONDS it is the amount.
/// </summary>
public enum RewardType
{
	DIAMONDS,
	RANDOM_CHARACTER,
	RANDOM_HELMET,
	RANDOM_TRAIL,
	SPECIFIC_CHARACTER,
	SPECIFIC_HELMET,
	SPECIFIC_TRAIL,
	SET
}
