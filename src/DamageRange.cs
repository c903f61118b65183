using System;

[Serializable]
public class DamageRange
{
	public Range range;
	public float damageModifier = 1f;
	public float pushModifier;
	public bool knockout;
	public bool stun;
}

// Debug labels for CombatSettings.damageRanges, by index.
public enum DamageRangeInfo
{
	Graze,
	Normal,
	Strong,
	Critical
}
