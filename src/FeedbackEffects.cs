using UnityEngine;

/// <summary>
/// Visual feedback on a character. Wobble squashes and stretches its visual for a time, e.g. when
/// a dash hits a wall head-on.
/// </summary>
public class FeedbackEffects : MonoBehaviour {

	public float WobbleAmount = 0.2f;
	public float WobbleSpeed = 40f;

	private Transform visual;
	private Vector3 startScale;
	private float wobbleTimer;

	void Start(){
		visual = transform;
		ObjectBase obj = GetComponent<ObjectBase>();
		if(obj != null && obj.VisualObject != null){
			visual = obj.VisualObject;
		}
		startScale = visual.localScale;
	}

	public void Wobble(float time){
		wobbleTimer = time;
	}

	void Update(){
		if(wobbleTimer > 0){
			wobbleTimer -= Time.deltaTime;
			if(wobbleTimer <= 0){
				visual.localScale = startScale;
			}else{
				float s = Mathf.Sin(wobbleTimer * WobbleSpeed) * WobbleAmount;
				visual.localScale = new Vector3(startScale.x * (1 + s), startScale.y * (1 - s), startScale.z * (1 + s));
			}
		}
	}
}
