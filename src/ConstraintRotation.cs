using UnityEngine;

/// <summary>
/// Locks rotation of any 3d spacial object. Needs to avoid unwanted behavoiur
/// </summary>
public class ConstraintRotation : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        // Sets world rotation to zero every frame, which also cancels any rotation inherited from
        // parents.
        transform.eulerAngles = Vector3.zero;
    }
}
