using UnityEngine;

/// <summary>
/// A timed effect on a character. Multiplier effects scale speed, fall distances, dash force or
/// damage taken by Amount; hallucinations add Amount to the hallucination level; energy drain
/// removes Amount energy per second.
/// </summary>
public class StatusEffect {

	public EffectType type;
	public float Amount;
	public float Duration;

	public StatusEffect(EffectType type, float amount, float duration){
		this.type = type;
		Amount = amount;
		Duration = duration;
	}

	/// <summary>
	/// Counts the remaining duration down by the frame time; true once it has run out.
	/// </summary>
	public bool Update(){
		Duration -= Time.deltaTime;
		return Duration <= 0;
	}

	public string GenerateDescription(){
		string name = string.Empty;
		switch(type){
			case EffectType.HALLUCINATION:
			name = "Hallucinating " + Amount;
			break;
			case EffectType.ENERGY_DRAIN:
			name = "Energy drain " + Amount + "/s";
			break;
			case EffectType.SPEED_MULT:
			name = "Speed x" + Amount;
			break;
			case EffectType.IMPROVED_FALL:
			name = "Fall resistance x" + Amount;
			break;
			case EffectType.DAMAGE_MULT:
			name = "Damage taken x" + Amount;
			break;
			case EffectType.DASH_MULT:
			name = "Dash x" + Amount;
			break;
		}
		return name + " (" + Mathf.CeilToInt(Duration) + "s)";
	}
}

public enum EffectType {
	HALLUCINATION,
	ENERGY_DRAIN,
	SPEED_MULT,
	IMPROVED_FALL,
	DAMAGE_MULT,
	DASH_MULT
}
