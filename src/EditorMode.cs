/*
 * Sets or clears the GameManager editor-mode flag, which lets TryAgain skip the energy check and
 * cost.
 */
using UnityEngine;

public class EditorMode : MonoBehaviour
{
	public void EnableEditorMode()
	{
        GameManager.IsEditorMode = true;
	}

    public void DisableEditorMode()
    {
        GameManager.IsEditorMode = false;
    }
}
