/*
 * Fires a one-shot hitscan line at Start. It casts 10 units along Trajectory against damageLayers
 * and destroyLayers, draws the LineRenderer to whichever surface is nearer, and sends TakeDamage
 * on a damage hit. Source is asked to ignore raycasts during the casts and told to stop
 * afterwards.
 */
using UnityEngine;


public class DamageLine : Damager
{
    public Transform HitAnimation;

    void Start()
    {
        if (Source != null)
        {
            Source.SendMessage("ignoreRaycast");
        }

        RaycastHit result = new RaycastHit();
        Physics.Raycast(transform.position, Trajectory.normalized, out result, 10, damageLayers.value);

        RaycastHit blockResult = new RaycastHit();
        Physics.Raycast(transform.position, Trajectory.normalized, out blockResult, 10, destroyLayers.value);
        
        LineRenderer lineRenderer = GetComponent<LineRenderer>();

        lineRenderer.SetPosition(0, transform.position);
        
        if (result.collider != null && (blockResult.collider == null || result.distance < blockResult.distance))
        {
            lineRenderer.SetPosition(1, result.point);

            if (result.collider.gameObject != Source) {
                result.collider.gameObject.SendMessage("TakeDamage", this);
            }

            if (HitAnimation != null) {
                Instantiate(HitAnimation, result.point, transform.rotation);
            }

            if (Source != null)
            {
                Source.SendMessage("stopIgnoreRaycast");
            }

        }
        else if (blockResult.collider != null) {
            if (HitAnimation != null) {
                Instantiate(HitAnimation, blockResult.point, transform.rotation);
            }

            lineRenderer.SetPosition(1, blockResult.point);
        }
        else
        {
            // On a miss, the line is drawn Lifetime units long, independent of the 10-unit cast.
            lineRenderer.SetPosition(1, transform.position + Trajectory.normalized * Lifetime);
        }

        if (Source != null) {
            Source.SendMessage("stopIgnoreRaycast");
        }
        // Only this component is removed; the GameObject and its LineRenderer stay, keeping the
        // drawn line.
        Destroy(this);
    }

    void Update()
    {
    }

}
