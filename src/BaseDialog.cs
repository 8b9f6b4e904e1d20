using System;
using UnityEngine;

/// <summary>
/// A dialog window: Open shows it, Close hides it and runs the caller's onClose.
/// </summary>
public class BaseDialog : MonoBehaviour, IDialog
{
    /// <summary>
    /// Called by Close before onClose; the dialog service sets it to drop the dialog from its list.
    /// </summary>
    public Action<BaseDialog> onClosed;

    private Action _onClose;

    public void Open(Action onClose = null, params object[] param)
    {
        _onClose = onClose;
        OnOpen(param);
    }

    /// <summary>
    /// Overrides read their parameters and then call this, which shows the dialog.
    /// </summary>
    protected virtual void OnOpen(params object[] param)
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
        if (onClosed != null)
            onClosed(this);
        if (_onClose != null)
            _onClose();
    }

    /// <summary>
    /// What a close button or Escape does; dialogs whose dismissal means a choice override it.
    /// </summary>
    public virtual void CloseAction()
    {
        Close();
    }
}
