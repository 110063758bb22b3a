/*
 * Draws a continuous LineRenderer beam from locationSource along its forward axis each frame after
 * movement. The beam damages whatever it touches on damageLayers unless a nearer hit on
 * destroyLayers blocks it. A telegraph phase draws the beam thin and harmless until TelegraphTime
 * runs out, and the width pulses on a sine cycle throughout. The beam lives while Source exists
 * and, if Lifetime starts positive, until it counts down; the renderer is hidden while the game is
 * paused.
 */
using UnityEngine;


public class DamageBeam : Damager
{
    public Transform HitAnimation;
    public Transform source;
    public Transform startSphere;
    public Transform endSphere;
    public float TelegraphTime;
    public Transform ParticleEffect;

    public float WidthOscilationMag;
    public float WidthOscilationRate;

    public float LineWidth = 1;

    float WOCounter;

    float DefaultWidth;

    void Start()
    {

        // Captures the inspector width as the centre of the oscillation before LineWidth starts
        // being overwritten every frame.
        DefaultWidth = LineWidth;
    }
    void LateUpdate()
    {
        if (!GameManager.Paused())
        {
            GetComponent<LineRenderer>().enabled = true;
            if (Source == null) {
                Destroy(gameObject);
                return;
            }

            //LifeTime stuff
            
            if (Lifetime > 0) {
                // A Lifetime of zero or less means no time limit; only positive values count down
                // to destruction.
                Lifetime -= Time.deltaTime;
                if (Lifetime <= 0) {
                    Destroy(gameObject);
                }
            }

            WOCounter += Time.deltaTime* WidthOscilationRate;

            // Wrapping keeps the counter in 0..1, which is one full sine cycle, so the swing
            // repeats every 1/WidthOscilationRate seconds.
            if (WOCounter > 1) {
                WOCounter -= 1;
            }

            // Width swings by up to WidthOscilationMag around the default, one swing per counter cycle.
            LineWidth = DefaultWidth + WidthOscilationMag * Mathf.Sin(WOCounter * Mathf.PI * 2);

            RaycastHit result = new RaycastHit();
            Physics.Raycast(locationSource.transform.position, locationSource.transform.forward, out result, Range, damageLayers.value);
            
            RaycastHit blockResult = new RaycastHit();
            Physics.Raycast(locationSource.transform.position, locationSource.transform.forward, out blockResult, Range, destroyLayers.value);

            LineRenderer lineRenderer = GetComponent<LineRenderer>();

            lineRenderer.SetPosition(0,locationSource.transform.position);

            // The damage hit wins only when nothing blocks the beam or the hit is strictly closer
            // than the blocking hit, so a blocking surface in front shields targets behind it.
            if (result.collider != null && (blockResult.collider == null || result.distance < blockResult.distance))
            {
                lineRenderer.SetPosition(1, result.point);
                endSphere.position = result.point;

                if (TelegraphTime <= 0 && result.collider.gameObject != Source)
                {
                    // Damage is sent on every frame the beam rests on a target, so total damage
                    // grows with the number of frames.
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
                if (Time.timeScale > 0)
                {
                    if (HitAnimation != null) {
                        Instantiate(HitAnimation, blockResult.point, transform.rotation);
                    }
                    // On a blocking surface, these effects are spawned on every unpaused frame
                    // while the beam rests there. ParticleEffect is instantiated without a null
                    // check.
                    Instantiate(ParticleEffect, blockResult.point, Quaternion.identity);
                }

                lineRenderer.SetPosition(1, blockResult.point);
                endSphere.position = blockResult.point;
            }
            else
            {
                lineRenderer.SetPosition(1, locationSource.transform.position + locationSource.forward * Range);
                endSphere.position = locationSource.transform.position + locationSource.forward * Range;
            }

            startSphere.position = locationSource.position;

            if (TelegraphTime > 0)
            {
                // While telegraphing, the beam is drawn at a tenth of its width. For example, with
                // LineWidth 1 and WidthOscilationMag 0.2, it swings between 0.08 and 0.12.
                lineRenderer.startWidth = LineWidth * 0.1f;
                lineRenderer.endWidth = LineWidth * 0.1f;
                TelegraphTime -= Time.deltaTime;
            }
            else {
                lineRenderer.startWidth = LineWidth;
                lineRenderer.endWidth = LineWidth;
            }
        }
        else if (GameManager.Paused())
        {
            GetComponent<LineRenderer>().enabled = false;
        }
    }


}
