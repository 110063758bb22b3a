using UnityEngine;

/// <summary>
/// A value between 0 and baseValue (the maximum), such as HP, ammo or energy.
/// </summary>
[System.Serializable]
public class Meter {

	public float baseValue;
	public float currentValue;

	// Starts full.
	public Meter(float max){
		baseValue = max;
		currentValue = max;
	}

	public Meter(float current, float max){
		baseValue = max;
		currentValue = current;
	}

	public void increase(float amount){
		currentValue = Mathf.Clamp(currentValue + amount, 0, baseValue);
	}

	public void decrease(float amount){
		currentValue = Mathf.Clamp(currentValue - amount, 0, baseValue);
	}

	public bool empty(){
		return currentValue <= 0;
	}

	public bool full(){
		return currentValue >= baseValue;
	}

	public void setToMax(){
		currentValue = baseValue;
	}
}
