/*
 * Serves as the dialog model for adding or editing one SystemNationalHoliday. Date, Category and
 * Description read and write straight through to the wrapped holiday, so edits change the caller's
 * object at once, with no copy or cancel step. Mode picks the window title, and CmdClose runs the
 * caller's onClose action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BPAClientServices.ViewModelBase.Commands;

namespace BPAClientServices.Model
{
    public class EditNationalHolidayModel
    {
        public SystemNationalHoliday Holiday { get; }
        public EditNationalHolidayMode Mode { get; }

        public string Title
        {
            get
            {
                switch (Mode)
                {
                    case EditNationalHolidayMode.Add:
                        return "Add National Holiday or Excluded Date";
                    case EditNationalHolidayMode.Edit:
                        return "Edit National Holiday or Excluded Date";
                    // Any mode other than Add or Edit falls back to a neutral title.
                    default:
                        return "National Holiday or Excluded Date";
                }
            }
        }

        public DateTime Date
        {
            get { return Holiday.Date; }
            set { Holiday.Date = value; }
        }

        public List<string> Categories { get; }

        public string Category
        {
            // Category is stored as the holiday's Name, the same field NationalHolidaysImportModel
            // groups by.
            get { return Holiday.Name; }
            set { Holiday.Name = value; }
        }

        public string Description
        {
            get { return Holiday.Description; }
            set { Holiday.Description = value; }
        }

        public ICommand CmdClose { get; }

        public EditNationalHolidayModel(EditNationalHolidayMode mode, SystemNationalHoliday holiday, IEnumerable<string> categories, Action onClose)
        {
            Holiday = holiday;
            Mode = mode;
            // Categories are copied once, so later changes to the source are not seen, and a null
            // sequence throws here.
            Categories = categories.ToList();
            CmdClose = new RelayCommand(onClose);
        }
    }
}
