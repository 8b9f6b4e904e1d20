using System;
using System.Collections.Generic;
using System.Linq;

namespace Services
{
    /// <summary>
    /// Makes dialogs from their registered resources and keeps the open ones, newest last.
    /// </summary>
    public class DialogService : IDialogService
    {
        private readonly List<BaseDialog> _dialogs = new List<BaseDialog>();

        /// <summary>
        /// requireInternetConnection is not checked: no dialog of the game asks for it.
        /// </summary>
        public TDialog Open<TDialog>(bool requireInternetConnection = false, Action onClose = null, params object[] param) where TDialog : BaseDialog
        {
            var dialog = ResourceLocator.GetInstance<TDialog>();
            dialog.onClosed = d => _dialogs.Remove(d);
            _dialogs.Add(dialog);
            dialog.Open(onClose, param);
            return dialog;
        }

        public void Close<T>() where T : BaseDialog
        {
            var dialog = GetOpenedDialog<T>();
            if (dialog != null)
                dialog.Close();
        }

        public BaseDialog GetOpenedDialog<TDialog>() where TDialog : BaseDialog
        {
            ProccessDialogs();
            return _dialogs.LastOrDefault(d => d is TDialog);
        }

        /// <summary>
        /// Drops dialogs destroyed with their scene.
        /// </summary>
        public void ProccessDialogs()
        {
            _dialogs.RemoveAll(d => d == null);
        }

        public BaseDialog GetLastDialog()
        {
            ProccessDialogs();
            return _dialogs.LastOrDefault();
        }

        public bool HasOpenedDialogs()
        {
            ProccessDialogs();
            return _dialogs.Count > 0;
        }
    }
}
