/*
 * Passes only while the controller's target is strictly inside a vertical band reaching
 * HeightRange above and below the controller.
 */
using UnityEngine;

public class CheckHeightRange : Condition {

    Transform target;

    float HeightRange = -1;

    public CheckHeightRange(float HeightRange){

        this.HeightRange = HeightRange;

    }

    /// <summary>
    /// Example: controller at y=10 with range 5 passes targets between 5 and 15, exclusive.
    /// </summary>
    override public bool Check() {
        target = controller.target.transform;
        if (target.position.y < controller.transform.position.y + HeightRange){
        
            if (target.position.y > controller.transform.position.y - HeightRange){

                return true;

            }

        }

        return false;

        
    }

    override public void Reset(){

        base.Reset();

    }
}
