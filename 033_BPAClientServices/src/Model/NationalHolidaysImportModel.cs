/*
 * Supports importing national holidays by group. Setting Holidays rebuilds Groups, callers fill
 * SelectedGroups, and CmdOK passes only the holidays whose Name is in a selected group to
 * ImportCallback before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BPAClientServices.ViewModelBase.Commands;

namespace BPAClientServices.Model
{
    public class NationalHolidaysImportModel
    {
        public Action OnClose;
        public Action OnOk;

        public Action<IEnumerable<SystemNationalHoliday>> ImportCallback;

        private List<SystemNationalHoliday> holidays;
        public List<SystemNationalHoliday> Holidays
        {
            get { return holidays; }
            set
            {
                holidays = value;
                // A null list yields empty Groups, not null, and names Easter, Bank, Easter give
                // Groups Bank, Easter.
                Groups = (holidays?.Select(e => e.Name).Distinct().OrderBy(e => e).ToList() ?? new List<string>());
            }
        }

        public List<string> Groups { get; private set; }
        public List<string> SelectedGroups { get; } = new List<string>();

        public ICommand CmdClose { get; }
        public ICommand CmdOK { get; }

        public NationalHolidaysImportModel()
        {
            CmdClose = new RelayCommand(() =>
            {
                OnClose?.Invoke();
            });

            CmdOK = new RelayCommand(() =>
            {
                // Holidays must be set before OK runs, because a null list throws here, and no
                // selection gives an empty import.
                var result = Holidays.Where(e => SelectedGroups.Contains(e.Name)).ToList();
                ImportCallback?.Invoke(result); // raise import event

                // OnOk runs after the callback has received the filtered list, and OnClose runs
                // last.
                OnOk?.Invoke();
                OnClose?.Invoke();
            });
        }
    }
}
