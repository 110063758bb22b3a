/*
 * Each frame, scans colliders within maxDistance on layer mask 512 and keeps the last one lying
 * near the forward axis as currentTarget, with targetting set to match.
 */
using UnityEngine;

public class AutoTarget : MonoBehaviour {

    public Transform currentTarget;
    public bool targetting;
    public float maxDistance = 100f;
    public float angleRange = 0.2f;
    public float targetRange = 0.1f;

    void Start()
    {

    }


    void Update ()
    {
        Collider[] hits = Physics.OverlapSphere(transform.position, maxDistance, 512);

     targetting = false;

            currentTarget = null;

	    if (hits.Length > 0)
        {
            // pick the last object within range that lies close enough to the forward direction
            for (int i = 0; i < hits.Length; i++)
            {

                // The dot of two unit vectors is the cosine of their angle, so targetRange 0.1
                // needs a dot above 0.9, roughly 26 degrees off forward.
                if (Vector3.Dot((hits[i].transform.position - transform.position).normalized, transform.forward.normalized) > 1 - targetRange)
                {

                    currentTarget = hits[i].transform;
                    targetting = true;


                }
            }

            
        }
	}
}
