using UnityEngine;

/// <summary>
/// Animation state of a sprite character: the current animation and, for directional
/// animations, the facing angle in degrees (0 is +x, 90 is +z).
/// </summary>
public class SpriteAnimator : MonoBehaviour {

	public string CurrentAnim = string.Empty;
	public float Angle;

	public void setAnim(string anim){
		CurrentAnim = anim;
	}

	public void setAnim(string anim, float angle){
		CurrentAnim = anim;
		Angle = angle;
	}
}
