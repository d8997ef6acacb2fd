/*
 * Numbers server notifications 1 to 10. Task slot changes come first, then maintenance and
 * auto-resync, each in start, progress and finish stages, then transaction write, temp, and a peer
 * manual-resync request.
 */
namespace FennoRen.Bpa.BpaApi
{
    // ReSharper disable InconsistentNaming
    public enum ServerNotifyEventType
    {
        SN_CMD_TASKSLOTSCHANGE = 1,
        SN_CMD_MAINTENANCESTART = 2,
        SN_CMD_MAINTENANCEPROGRESS = 3,
        SN_CMD_MAINTENANCEFINISH = 4,
        SN_CMD_AUTORESYNCSTART = 5,
        SN_CMD_AUTORESYNCPROGRESS = 6,
        SN_CMD_AUTORESYNCFINISH = 7,
        SN_CMD_TRANSACTWRITE = 8,
        SN_CMD_TEMP = 9,
        SN_CMD_PEERREQMANUALRESYNC = 10
    }
    // ReSharper restore InconsistentNaming
}
