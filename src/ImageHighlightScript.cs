using UnityEngine;

/// <summary>
/// A tab whose highlight image shows while it is the chosen one.
/// </summary>
public class ImageHighlightScript : MonoBehaviour
{
    [SerializeField]
    private GameObject _highlight;

    public void SetHighlight(bool isHighlighted)
    {
        _highlight.SetActive(isHighlighted);
    }
}
