using System;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message with an action button and a close button; an icon shows what the message is about.
/// </summary>
public class CommonDialog : BaseDialog
{
    [SerializeField]
    private Text _message;
    [SerializeField]
    private Text _action;
    /// <summary>
    /// One per ItemIcon value, in its order.
    /// </summary>
    [SerializeField]
    private GameObject[] _icons;

    public Action onCompleteAction;
    public Action onCloseAction;

    /// <summary>
    /// No icon shows unless the caller picks one after opening.
    /// </summary>
    protected override void OnOpen(params object[] param)
    {
        foreach (GameObject icon in _icons)
            icon.SetActive(false);
        base.OnOpen(param);
    }

    public void SetText(string messageKey, string actionKey)
    {
        SetMessageString(LanguageManager.Instance.GetTextValue(messageKey));
        SetActionString(LanguageManager.Instance.GetTextValue(actionKey));
    }

    public void SetMessageString(string message)
    {
        _message.text = message;
    }

    public void SetActionString(string action)
    {
        _action.text = action;
    }

    public void ShowIcon(ItemIcon itemIcon)
    {
        for (int i = 0; i < _icons.Length; i++)
            _icons[i].SetActive(i == (int)itemIcon);
    }

    public void ActionPressed()
    {
        Close();
        if (onCompleteAction != null) onCompleteAction();
    }

    public void ClosePressed()
    {
        Close();
        if (onCloseAction != null) onCloseAction();
    }

    /// <summary>
    /// Escape counts as the close button.
    /// </summary>
    public override void CloseAction()
    {
        ClosePressed();
    }
}
