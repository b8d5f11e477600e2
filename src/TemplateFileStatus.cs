/*
 * Keeps three device template files from Config.DefinitionsFolder in step with a TSI's addresses
 * over SSH. UpdateTsiTemplates passes each file's last recorded size and write time from the TSI
 * settings to Update by ref, then stores back what Update leaves there. It returns true if any
 * file was sent. Update sends to every valid address when the local file changed; otherwise it
 * sends only where the remote size differs.
 */
using System;
using System.IO;
using TallyConsoleApplication;
using TallyConsoleApplication.SSH_handler;
using static TallyConsoleApplication.Utils;

namespace TallyConsoleApplication
{
    class TemplateFileStatus
    {

        public TemplateFileStatus()
        {
        }

        /// <summary>
        /// Shape shared by Send and SendIfDifferent, so TsiAddressProcess can apply either one to
        /// each address.
        /// </summary>
        public delegate Boolean TsiAddressProc(String ip, String file, frmTallySystem ts);

        public bool UpdateTsiTemplates(TSIOpenSettings TSI, frmTallySystem ts)
        {
            long Length;
            System.DateTime Date;
            bool ret = false;

            Length = TSI.DevFileResourceDeviceSize;
            Date = TSI.DevFileResourceDeviceDate;
            ret |= Update(TSI, "ResourceDevices.dev", ref Length, ref Date, ts);
            TSI.DevFileResourceDeviceSize = Length;
            TSI.DevFileResourceDeviceDate = Date;

            Length = TSI.DevFileStatusDeviceSize;
            Date = TSI.DevFileStatusDeviceDate;
            ret |= Update(TSI, "StatusDevices.dev", ref Length, ref Date, ts);
            TSI.DevFileStatusDeviceSize = Length;
            TSI.DevFileStatusDeviceDate = Date;

            Length = TSI.DevFileDeviceIoListSize;
            Date = TSI.DevFileDeviceIoListDate;
            ret |= Update(TSI, "DeviceIOList.dev", ref Length, ref Date, ts);
            TSI.DevFileDeviceIoListSize = Length;
            TSI.DevFileDeviceIoListDate = Date;

            return ret;
        }

        /// <summary>
        /// Size is checked before write time, and either change sends the file to all addresses and
        /// records the new values. Example: recorded 1200 bytes and local file now 1250, so the
        /// file is sent, Length becomes 1250 and no remote size is read.
        /// </summary>
        private bool Update(TSIOpenSettings TSI, String Filename, ref long Length, ref DateTime Date, frmTallySystem ts)
        {
            TsiSSH tsi = new TsiSSH();
            FileInfo f = new FileInfo(Config.DefinitionsFolder + Filename);

            if (f.Length != Length)
            {
                TsiAddressProcess(TSI, Filename, Send, ts);
                Length = f.Length;
                Date = f.LastWriteTime;
                return true;
            }
            if (f.LastWriteTime != Date)
            {
                TsiAddressProcess(TSI, Filename, Send, ts);
                Length = f.Length;
                Date = f.LastWriteTime;
                return true;
            }
            return TsiAddressProcess(TSI, Filename, SendIfDifferent, ts);
        }

        /// <summary>
        /// GetIPAddress moves Index on through ref until it returns null. Results are OR-ed, so
        /// true means at least one address reported a send.
        /// </summary>
        private bool TsiAddressProcess(TSIOpenSettings TSI, string filename, TsiAddressProc addrProc, frmTallySystem ts)
        {
            string IP;
            bool Err = false;
            int Index = 0;

            while ((IP = TSI.GetIPAddress(ref Index)) != null)
            {
                if (PhysicalSessionFile.ValidIPv4String(IP))
                {
                    Err |= addrProc(IP, filename, ts);
                }
            }
            return Err;
        }

        private bool Send(String ip, String templateFileName, frmTallySystem ts)
        {
            TsiSSH tsi = new TsiSSH();
            tsi.TsiSSHTemplateFileupload(ip, null, templateFileName, ts);

            return true;
        }

        /// <summary>
        /// Sends when the remote size from GetTemplateFileSize differs from the local length, and
        /// reports whether it did.
        /// </summary>
        private bool SendIfDifferent(String ip, String templateFileName, frmTallySystem ts)
        {
            FileInfo g = new FileInfo(Config.DefinitionsFolder + templateFileName);
            TsiSSH tsi = new TsiSSH();

            long Length = tsi.GetTemplateFileSize(ip, templateFileName, ts);

            if (g.Length != Length)
            {
                Length = g.Length;
                Send(ip, templateFileName, ts);
                return true;
            }
            return false;
        }
    }
}
