/*
 * Exposes one shared WaproAdmin instance, created once by the static constructor; only Data can
 * reassign it.
 */
using System.Data.SqlClient;
using WF_EBIE.CustomDialogs;

namespace WF_EBIE
{
    public class Data
    {
        public static ABS.WAPRO.Administrator.WaproAdmin WaproAdmin { get; private set; }

        static Data()
        {
            WaproAdmin = new ABS.WAPRO.Administrator.WaproAdmin();
        }
    }
}
