// STAND-IN for the licence client of the CAD host program's maker. No licence server can be reached
// here, so it always refuses: Initialize and CheckOut fail with an error code, and nothing passes
// the program's licence check.
using System;

namespace SWLicensing
{
    public class SWLicensing
    {
        /// <summary>
        /// Error code handed back by every refused call: no licence server answers.
        /// </summary>
        public const int ErrorNoLicenseServer = -1;

        /// <summary>
        /// The folder would hold the licence client's files; none are read here.
        /// </summary>
        public SWLicensing(string sFolder)
        {
        }

        public bool Initialize(int iLicensing, out int iErrorCode)
        {
            iErrorCode = ErrorNoLicenseServer;
            return false;
        }

        /// <summary>
        /// Without an initialized licensing there is no version to check out against.
        /// </summary>
        public string GetVersion()
        {
            return string.Empty;
        }

        public bool CheckOut(int iLicense, string sVersion, out int iNumCheckedOut, out string sServerName, out int iErrorCode, bool bWait)
        {
            iNumCheckedOut = 0;
            sServerName = string.Empty;
            iErrorCode = ErrorNoLicenseServer;
            return false;
        }

        public void CheckIn(int iLicense, out int iErrorCode)
        {
            iErrorCode = ErrorNoLicenseServer;
        }

        public void Terminate(out int iErrorCode)
        {
            iErrorCode = 0;
        }

        public bool OnlineHeartBeat(ref string sErrorMessage, out HeartBeatMessage_e eMessage)
        {
            eMessage = HeartBeatMessage_e.HeartBeatMessage_None;
            return false;
        }

        public void OnlineHeartBeatWarningShown()
        {
        }

        public void OnlineHeartBeatErrorShown()
        {
        }

        public bool Is3DX()
        {
            return false;
        }

        public enum HeartBeatMessage_e
        {
            HeartBeatMessage_None,
            HeartBeatMessage_Warning,
            HeartBeatMessage_Error,
        }

        public enum License_e
        {
            ENTERPRISE,
        }

        public enum Licensing_e
        {
            SW,
        }
    }
}
