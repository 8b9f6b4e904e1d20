using UnityEngine;

/// <summary>
/// Default interface for dialog service
/// Manage open and close windows
/// </summary>
public interface IDialogService : IService
{
    /// <summary>
    /// Open concrete dialog
    /// </summary>
    /// <typeparam name="TDialog">Type of dilog</typeparam>
    /// <param name="onClose">Action when on close</param>
    /// <param name="param">Additional parameters</param>
    TDialog Open<TDialog>(bool requireInternetConnection = false, System.Action onClose = null, params object[] param) where TDialog : BaseDialog;

    /// <summary>
    /// Close dialog
    /// </summary>
    void Close<T>() where T : BaseDialog;

    /// <summary>
    /// Get already opened dialog
    /// </summary>
    BaseDialog GetOpenedDialog<TDialog>() where TDialog : BaseDialog;

    /// <summary>
    /// Proccess all opened dialogs
    /// </summary>
    void ProccessDialogs();

    /// <summary>
    ///Get last opened dialog
    /// </summary>
    BaseDialog GetLastDialog();

    /// <summary>
    /// Indicates if any dialog opened
    /// </summary>
    bool HasOpenedDialogs();
}
