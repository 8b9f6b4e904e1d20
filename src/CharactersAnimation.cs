/*
 * Starts and stops an assigned AudioSource on request, and marks any Image on the same object
 * dirty every frame so it redraws.
 */
using UnityEngine;

public class CharactersAnimation : MonoBehaviour
{
    public AudioSource source;

    public void AnimationStart()
    {
        source.Play();
    }

    public void AnimationStop()
    {
        source.Stop();
    }

    void Update()
    {
        if (GetComponent<UnityEngine.UI.Image>())
        {
            GetComponent<UnityEngine.UI.Image>().SetAllDirty();
        }
    }
}
