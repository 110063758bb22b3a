/// <summary>
/// How an object reacts to hits of one damage type (see ObjectBase.DamageReactions).
/// </summary>
[System.Serializable]
public class DamageReaction {
	public DamageTypes type;
	public DamageReactionType reaction;
}

// NORMALDAMAGE comes first: a new DamageReaction means normal damage.
public enum DamageReactionType {
	NORMALDAMAGE,
	STUN,
	WEAK,
	IMMUNE
}

// The kind of hit a Damager deals.
public enum DamageTypes {
	NORMAL,
	MELEE,
	PROJECTILE,
	EXPLOSION
}
