using System.Linq;
using System.Windows.Forms;

using IXVEVO.Libraries.TextLog;
using IXVEVO.Libraries.SDMCatalog;

namespace SoftwareDownloadManager
{
    /// <summary>
    /// Progress payload passed from the background thread to the UI thread; iStatus carries the
    /// value returned by the file verification call, stored as is in the Link table.
    /// </summary>
    public struct BKWProgressState
    {
        public int iServers_Id;
        public int iQuaraTixs_Id;
        public int iStatus;

        public BKWProgressState(int iServers_Id, int iQuaraTixs_Id, int iStatus)
        {
            this.iServers_Id = iServers_Id;
            this.iQuaraTixs_Id = iQuaraTixs_Id;
            this.iStatus = iStatus;
        }
    }

    /// <summary>
    /// Work item for one server: which server row to update and which QuaraTix numbers to check. The
    /// ServerStatus reference is carried along with it.
    /// </summary>
    public struct BackgroundWorkerArgument
    {
        public ServerStatus ssServerStatus;

        public int iServers_Id;
        public string strServerAddress;
        public string[] strQuaraTixNumbers;

        public BackgroundWorkerArgument(ServerStatus ssServerStatus,
            int iServers_Id, string strServerAddress, string[] strQuaraTixNumbers)
        {
            this.ssServerStatus = ssServerStatus;
            this.iServers_Id = iServers_Id;
            this.strServerAddress = strServerAddress;
            this.strQuaraTixNumbers = strQuaraTixNumbers;
        }
    }

    ///----------------------------------------------------------------------------
    /// FUNCTION: QuaraTixStatus
    ///
    /// <summary>
    /// All available QuaraTix statuses.  -1 indicates an error.
    /// </summary>
    ///
    ///----------------------------------------------------------------------------

    /// <summary>
    /// contains a status string and letter for each QuaraTix status 
    /// </summary>
    public class QuaraTixStatus
    {
        /// <summary>
        /// Not used by any member shown here; the tables are indexed from Status.Min instead.
        /// </summary>
        private const int constIndex_Start = 4;

        //hold each status
        private string[] constStatus_Strings =
        {
            "Error",
            "Unknown",
            "Not Exists",
            "Failsafe",
            "Exists",
            "Not Have"
        };

        //hold each status letter
        private string[] constStatus_Letters =
        {
            "R",        //R for reading error
            "U",
            "X",
            "F",
            "E",
            "N"
        };

        //===========================================================================
        /// <summary>
        /// QuaraTixStatus constructor
        /// </summary>
        //===========================================================================
        public QuaraTixStatus()
        {
        }

        //===========================================================================
        /// METHOD: GetStatusString
        ///
        /// <summary>
        /// gets the status string
        /// </summary>
        /// <param name="s">one of the Status enum values</param>
        /// <returns></returns>
        //===========================================================================
        public string GetStatusString(Status s)
        {
            // An out-of-range value yields an empty string rather than an exception.
            string strStatus = "";
            if ((int)s >= (int)Status.Min && (int)s <= (int)Status.Max)
            {
                // Status.Min is -1, so Error (-1) maps to index 0 and NotHave (4) to index 5; the
                // array order must follow the enum order.
                strStatus = constStatus_Strings[(int)s - (int)Status.Min];
            }

            return strStatus;
        }

        //===========================================================================
        /// METHOD: GetStatusString
        ///
        /// <summary>
        /// gets the status string
        /// </summary>
        /// <param name="s">an integer representing one of the Status enum values</param>
        /// <returns></returns>
        //===========================================================================
        public string GetStatusString(int s)
        {
            string strStatus = "";
            if (s >= (int)Status.Min && s <= (int)Status.Max)
            {
                // Same mapping as the enum overload, e.g. 2 - (-1) = 3 gives "Failsafe".
                strStatus = constStatus_Strings[s - (int)Status.Min];
            }

            return strStatus;
        }

        //===========================================================================
        /// METHOD: GetStatusLetter
        ///
        /// <summary>
        /// gets the status letter
        /// </summary>
        /// <param name="s">one of the Status enum values</param>
        /// <returns></returns>
        //===========================================================================
        public string GetStatusLetter(Status s)
        {
            string strStatus = "";
            if ((int)s >= (int)Status.Min && (int)s <= (int)Status.Max)
            {
                // The letters array shares the same index layout as the strings array, e.g. Exists
                // (3) gives index 4, "E".
                strStatus = constStatus_Letters[(int)s - (int)Status.Min];
            }

            return strStatus;
        }

        //===========================================================================
        /// METHOD: GetStatusLetter
        ///
        /// <summary>
        /// gets the status letter
        /// </summary>
        /// <param name="s">an integer representing one of the Status enum values</param>
        /// <returns></returns>
        //===========================================================================
        public string GetStatusLetter(int s)
        {
            string strStatus = "";
            if (s >= (int)Status.Min && s <= (int)Status.Max)
            {
                // An integer outside -1..4 yields an empty string.
                strStatus = constStatus_Letters[s - (int)Status.Min];
            }

            return strStatus;
        }

        /// <summary>
        /// Min and Max alias the first and last real values and bound the lookups above; adding a
        /// status means extending Max and both arrays together.
        /// </summary>
        public enum Status
        {
            Min = -1,
            Error = -1,
            Unknown = 0,
            NotExists = 1,
            FailSafe = 2,
            Exists = 3,
            NotHave = 4,
            Max = 4
        }    // end enum Status
    }
}
