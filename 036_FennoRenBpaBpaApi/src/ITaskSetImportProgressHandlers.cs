/*
 * Holds the callbacks an import uses to drive a progress display: init with a window handle, show,
 * hide, title, range, step, cancel messages, a button and finish. Each is a settable delegate
 * property, so a caller can replace one without touching the others.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System;

    public interface ITaskSetImportProgressHandlers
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
    }
}
