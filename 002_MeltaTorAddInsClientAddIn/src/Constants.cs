/*
 * Resource string ids for the add-in, offset from 850.
 */
namespace MeltaTor.AddIns.ClientAddIn
{
    public class Constants
    {
        public const int BASEOFFSET = 850;
        public const int IDS_CLIENT_ADDIN_CLIENT_DISPAYNAME = BASEOFFSET + 1;
    }
}
