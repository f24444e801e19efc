/*
 * Tallies download outcomes per server address. A caller names the current address with
 * SetCurrentIpAddress, and each Inc call then adds one to that address's success, caution or
 * failure slot. LogIpTally writes one summary line per address seen. The dictionary is the state
 * these share, and every read or change of it takes a lock on the dictionary itself, so increments
 * and logging may come from different threads.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Libraries.TextLog;


namespace IXVEVO.Libraries.Download
{
    /// <summary>
    /// Tallies the outcome of the downloads per server IP address: successes, cautions and
    /// failures count against the address last set as current. LogIpTally writes the tallies to
    /// the log.
    /// </summary>
    public class IpListClass
    {

        #region Members

        private LogClass m_logClass;

        /// <summary>
        /// Increments made before SetCurrentIpAddress is first called count against this initial
        /// value as their key.
        /// </summary>
        private string m_strCurrentIpAddress = "";

        // IP address -> { successes, cautions, failures }
        private Dictionary<string, int[]> m_dictIpTally = new Dictionary<string, int[]>();

        #endregion ** Members


        #region Callable

        //--------------------------------------------------------------------------------
        // 
        // constructor
        // 
        //--------------------------------------------------------------------------------
        public IpListClass(LogClass logClass)
        {
            m_logClass = logClass;
        } //*** END constructor


        public void SetCurrentIpAddress(string strIpAddress)
        {
            // Only changes which key later increments count against; tallies already made stay
            // under the address that was current then.
            m_strCurrentIpAddress = strIpAddress;
        }


        public void IncIpAddressSuccesses()
        {
            // Slot 0 is successes, 1 cautions and 2 failures; LogIpTally prints the slots by the
            // same indexes, so the two must stay in step.
            IncIpAddressTally(0);
        }


        public void IncIpAddressCautions()
        {
            IncIpAddressTally(1);
        }


        public void IncIpAddressFailures()
        {
            IncIpAddressTally(2);
        }


        //--------------------------------------------------------------------------------
        // 
        // LogIpTally
        // 
        //--------------------------------------------------------------------------------
        public void LogIpTally()
        {
            string strProc = "LogIpTally()";

            m_logClass.LogRoutineIn(strProc);
            try
            {
                // Held for the whole loop so no increment can add a key mid-enumeration, which
                // would make the foreach throw.
                lock (m_dictIpTally)
                {
                    foreach (KeyValuePair<string, int[]> kvp in m_dictIpTally)
                    {
                        m_logClass.LogIpSummary(string.Format("{0:s} - Successes: {1:d}, Cautions: {2:d}, Failures: {3:d}",
                            kvp.Key, kvp.Value[0], kvp.Value[1], kvp.Value[2]));
                    }
                }
            }
            catch (Exception exceptionObj)
            {
                // A failure while logging is recorded as an exception and does not propagate;
                // LogRoutineOut still runs after it.
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strProc, exceptionObj.Message));
            }
            m_logClass.LogRoutineOut(strProc);
        } //** LogIpTally()

        #endregion ** Callable


        private void IncIpAddressTally(int iIndex)
        {
            lock (m_dictIpTally)
            {
                int[] iTally;
                // The first increment for an address creates its zeroed three-slot array; e.g. two
                // failures then one success for a new address leave {1, 0, 2}.
                if (!m_dictIpTally.TryGetValue(m_strCurrentIpAddress, out iTally))
                {
                    iTally = new int[3];
                    m_dictIpTally.Add(m_strCurrentIpAddress, iTally);
                }
                iTally[iIndex]++;
            }
        }

    } // ** End of class
} // ** End of namespace
