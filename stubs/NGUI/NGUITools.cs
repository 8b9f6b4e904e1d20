// Stand-in for NGUI's NGUITools.AddChild and TweenRotation.Begin (the rotation is applied at once).
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// A copy of the prefab under the parent, on the parent's layer, at local position zero and scale one.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }
}

public class TweenRotation : MonoBehaviour
{
    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        go.transform.localRotation = rot;
        TweenRotation comp = go.GetComponent<TweenRotation>();
        if (comp == null)
        {
            comp = go.AddComponent<TweenRotation>();
        }
        return comp;
    }
}
