/// <summary>
/// A usable item: each of its properties is applied to the character that uses it
/// (Character.ApplyItem).
/// </summary>
[System.Serializable]
public class ItemBase {
	public ItemProperty[] Properties;
}

/// <summary>
/// Value is the amount or multiplier; Duration is used by the properties that become status
/// effects.
/// </summary>
[System.Serializable]
public class ItemProperty {
	public ItemPropertyType Type;
	public float Value;
	public float Duration;
}

public enum ItemPropertyType {
	DAMAGE_MULT,
	HEALTH,
	ENERGY,
	SPEED,
	HALLUCINATIONS,
	IMPROVED_FALL,
	DASH_MULT,
	ENERGY_DRAIN,
	MAX_HEALTH
}
