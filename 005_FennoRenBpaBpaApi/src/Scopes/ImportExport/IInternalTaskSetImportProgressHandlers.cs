/*
 * Joins the export dialog's progress wrapper with the task-set import progress handlers in one
 * interface, pairing each progress call with a settable handler property named after it, such as
 * SetRange with OnSetRange and StepIt with OnStepIt.
 */
using System;
using FennoRen.Bpa.BpaApi.Scopes.ImportExport;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IInternalTaskSetImportProgressHandlers : global::FennoRen.Bpa.BpaApi.IExportDialogProgressDialogWrapper, global::FennoRen.Bpa.BpaApi.ITaskSetImportProgressHandlers
    {
        Action OnFinish { get; set; }
        Action OnHide { get; set; }
        InitHandler OnInit { get; set; }
        SetCancelMessageConfirmHandler OnSetCancelMessageConfirm { get; set; }
        SetCancelMessageInfoHandler OnSetCancelMessageInfo { get; set; }
        SetProgressInfoHandler OnSetProgressInfo { get; set; }
        SetRangeHandler OnSetRange { get; set; }
        SetTitleHandler OnSetTitle { get; set; }
        Action OnShow { get; set; }
        ShowButtonHandler OnShowButton { get; set; }
        StepItHandler OnStepIt { get; set; }
        void Finish();
        void Hide();
        void Init(IntPtr ulhWnd, bool bButtonDisplayed);
        void SetCancelMessageConfirm(string bstrTitle, string bstrMessage);
        void SetCancelMessageInfo(string bstrMessage);
        void SetProgressInfo(string bstrTitle);
        /// <summary>
        /// The repository CSV import and export call SetRange with 0 and the row count, then
        /// StepIt(1) once per row, and Finish after the last row.
        /// </summary>
        void SetRange(int nMin, int nMax);
        void SetTitle(string bstrTitle);
        void Show();
        void ShowButton(bool bShow);
        void StepIt(int nStep);
    }
}
