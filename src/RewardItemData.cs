using System;

/// <summary>
/// One reward of a mission; missions count their rewards.
/// </summary>
[Serializable]
public class RewardItemData
{
}
