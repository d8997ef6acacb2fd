/*
 * Adapts progress-dialog calls into settable delegates. Each interface method forwards its
 * arguments unchanged to the matching On... property, so a consumer can observe progress by
 * assigning only the handlers it needs.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.ImportExport
{
    internal class TaskSetImportProgressHandlers : IExportDialogProgressDialogWrapper, IInternalTaskSetImportProgressHandlers
    {
        /// <summary>
        /// Every handler starts as a no-op, so calls that arrive before a consumer assigns one do
        /// nothing instead of failing.
        /// </summary>
        public TaskSetImportProgressHandlers()
        {
            OnFinish = () => { };
            OnHide = () => { };
            OnInit = (a, b) => { };
            OnSetCancelMessageConfirm = (a, b) => { };
            OnSetCancelMessageInfo = (a) => { };
            OnSetProgressInfo = (a) => { };
            OnSetRange = (a, b) => { };
            OnSetTitle = (a) => { };
            OnShow = () => { };
            OnShowButton = (a) => { };
            OnStepIt = (a) => { };
        }

        /// <summary>
        /// The setters allow replacing or clearing handlers at any time; a handler set to null is
        /// skipped by the ?. call in its forwarding method.
        /// </summary>
        public Action OnFinish { get; set; }

        public Action OnHide { get; set; }

        public InitHandler OnInit { get; set; }

        public SetCancelMessageConfirmHandler OnSetCancelMessageConfirm { get; set; }

        public SetCancelMessageInfoHandler OnSetCancelMessageInfo { get; set; }

        public SetProgressInfoHandler OnSetProgressInfo { get; set; }

        public SetRangeHandler OnSetRange { get; set; }

        public SetTitleHandler OnSetTitle { get; set; }

        public Action OnShow { get; set; }

        public ShowButtonHandler OnShowButton { get; set; }

        public StepItHandler OnStepIt { get; set; }

        public void Finish()
        {
            OnFinish?.Invoke();
        }

        public void Hide()
        {
            OnHide?.Invoke();
        }

        /// <summary>
        /// The window handle and button flag pass through unchanged; this class never uses them
        /// itself.
        /// </summary>
        public void Init(IntPtr ulhWnd, bool bButtonDisplayed)
        {
            OnInit?.Invoke(ulhWnd, bButtonDisplayed);
        }

        public void SetCancelMessageConfirm(string bstrTitle, string bstrMessage)
        {
            OnSetCancelMessageConfirm?.Invoke(bstrTitle, bstrMessage);
        }

        public void SetCancelMessageInfo(string bstrMessage)
        {
            OnSetCancelMessageInfo?.Invoke(bstrMessage);
        }

        public void SetProgressInfo(string bstrTitle)
        {
            OnSetProgressInfo?.Invoke(bstrTitle);
        }

        /// <summary>
        /// Nothing checks that nMin is not above nMax; the range reaches the handler as given.
        /// </summary>
        public void SetRange(int nMin, int nMax)
        {
            OnSetRange?.Invoke(nMin, nMax);
        }

        public void SetTitle(string bstrTitle)
        {
            OnSetTitle?.Invoke(bstrTitle);
        }

        public void Show()
        {
            OnShow?.Invoke();
        }

        public void ShowButton(bool bShow)
        {
            OnShowButton?.Invoke(bShow);
        }

        public void StepIt(int nStep)
        {
            OnStepIt?.Invoke(nStep);
        }
    }
}
