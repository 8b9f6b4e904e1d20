using UnityEngine;

/// <summary>
/// The orthographic game camera. The field is centred on the world origin and is FieldWidth units
/// wide; the camera size follows the screen's aspect so the whole width fits.
/// </summary>
public class CameraMovement : MonoBehaviour
{
    public float FieldWidth = 40f;

    public void SetCameraSize()
    {
        Camera gameCamera = GetComponent<Camera>();
        gameCamera.orthographicSize = FieldWidth / gameCamera.aspect / 2f;
    }

    public void MoveToCenter()
    {
        transform.position = new Vector3(0f, 0f, transform.position.z);
    }

    /// <summary>
    /// Back to the size that shows the whole field, so a run is seen in full.
    /// </summary>
    public void ZoomOut()
    {
        SetCameraSize();
    }
}
