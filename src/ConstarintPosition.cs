using UnityEngine;

/// <summary>
/// Locks local x and y position of an object. Needs to avoid unwanted behavoiur
/// </summary>
public class ConstarintPosition : MonoBehaviour
{
    private Vector3 _constarintPosition;
    void Start()
    {
        // Captured once at Start, so later moves by other code are undone.
        _constarintPosition = transform.localPosition;
    }

    /// <summary>
    /// Runs after every Update, so x and y are restored each frame while z stays free.
    /// </summary>
    void LateUpdate()
    {
        transform.localPosition = new Vector3(_constarintPosition.x, _constarintPosition.y, transform.localPosition.z);
    }


}
