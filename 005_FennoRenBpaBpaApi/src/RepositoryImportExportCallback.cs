/*
 * Adapts an IRepositoryImportExportCallback to the progress-dialog interface the native CSV import
 * and export expect. Each method forwards to the inner callback, so a null inner callback turns
 * every call into a no-op. Step notifications are not forwarded.
 */
using System;
using FennoRen.Bpa.BpaApi.NativeServices;

namespace FennoRen.Bpa.BpaApi
{
    internal class RepositoryImportExportCallback : IExportDialogProgressDialogWrapper
    {
        private readonly IRepositoryImportExportCallback _inner;

        public RepositoryImportExportCallback(IRepositoryImportExportCallback inner)
        {
            _inner = inner;
        }
        public void Finish()
        {
            _inner?.Finish();
        }

        public void Hide()
        {
            _inner?.Hide();
        }

        public void Init(IntPtr ulhWnd, bool bButtonDisplayed)
        {
            // IntPtr.ToInt32 throws OverflowException on 64-bit if the handle value does not fit
            // in 32 bits. Otherwise the value is reinterpreted as uint.
            _inner?.Init((uint)ulhWnd.ToInt32(), bButtonDisplayed);
        }
        public void SetCancelMessageConfirm(string bstrTitle, string bstrMessage)
        {
            _inner?.SetCancelMessageConfirm(bstrTitle, bstrMessage);
        }

        public void SetCancelMessageInfo(string bstrMessage)
        {
            _inner?.SetCancelMessageInfo(bstrMessage);
        }

        public void SetProgressInfo(string bstrTitle)
        {
            _inner?.SetProgressInfo(bstrTitle);
        }

        public void SetRange(int nMin, int nMax)
        {
            _inner?.SetRange(nMin, nMax);
        }
        public void SetTitle(string bstrTitle)
        {
            _inner?.SetTitle((bstrTitle));
        }

        public void Show()
        {
            _inner?.Show();
        }

        public void ShowButton(bool bShow)
        {
            _inner?.ShowButton(bShow);
        }

        /// <summary>
        /// The inner callback never receives step increments; only range, titles and visibility
        /// reach it.
        /// </summary>
        public void StepIt(int nStep)
        {
            // Do nothing
        }
    }
}
