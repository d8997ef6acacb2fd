/*
 * Drives a progress dialog: Init with a window handle and button visibility, SetRange with a
 * minimum and maximum, StepIt to advance, plus title, message, show, hide and finish calls.
 */
using System;
using FennoRen.Bpa.BpaApi.NativeServices;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IExportDialogProgressDialogWrapper
    {
        void Finish();
        void Hide();
        void Init(IntPtr ulhWnd, bool bButtonDisplayed);
        void SetCancelMessageConfirm(string bstrTitle, string bstrMessage);
        void SetCancelMessageInfo(string bstrMessage);
        void SetProgressInfo(string bstrTitle);
        void SetRange(int nMin, int nMax);
        void SetTitle(string bstrTitle);
        void Show();
        void ShowButton(bool bShow);
        void StepIt(int nStep);
    }
}
