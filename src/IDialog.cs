using System;

/// <summary>
/// Interface for a dialog window
/// </summary>
public interface IDialog
{
    /// <summary>
    /// Open dialog
    /// </summary>
    void Open(Action onClose = null, params object[] param);

    /// <summary>
    /// Close dialog
    /// </summary>
    void Close();
}
