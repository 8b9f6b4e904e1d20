/*
 * Scrolls a UIScrollView steadily after a start delay, restarting from the reset position each
 * time the object is enabled.
 */
using UnityEngine;

public class CreditsScroll : MonoBehaviour
{
    public UIScrollView ScrollView;
    public float ScrollSpeed = 0.3f;
    public float DelayOnStart;
    private float _startTime;

	void OnEnable ()
	{
        ScrollView.ResetPosition();
        // The delay uses unscaled real time, but the scroll step below uses scaled deltaTime.
        _startTime = Time.realtimeSinceStartup;
	}
	
	void Update ()
	{
		if(Time.realtimeSinceStartup - _startTime >= DelayOnStart && ScrollView != null)
        {
            ScrollView.Scroll(Time.deltaTime * -ScrollSpeed);
        }
	}
}
