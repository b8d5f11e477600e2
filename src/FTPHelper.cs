/*
 * Sends anonymous FTP requests to create a folder, list a folder, upload and delete files. Each
 * request is built by Request in binary mode without a kept-alive connection. Each public method
 * disposes its response. The listing parser splits each line on spaces and reads either Unix or
 * DOS layout, adding entries to the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Anonymous FTP requests to a unit's backup area. Failures surface as WebException.
    /// </summary>
    public class FTPHelper
    {
        private static readonly NetworkCredential credentials = new NetworkCredential("anonymous", "anonymous@anon.net");

        public FTPHelper()
        {
        }

        private static FtpWebRequest Request(string uri, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.Credentials = credentials;
            request.UseBinary = true;
            // The connection is closed after each request, so calls share no session state.
            request.KeepAlive = false;
            return request;
        }

        /// <summary>
        /// Creates the folder; exists tells whether it was already there.
        /// </summary>
        public void FTPCreateFolder(string uri, ref bool exists)
        {
            try
            {
                // GetResponse is what sends the command, so the response is disposed at once.
                using (Request(uri, WebRequestMethods.Ftp.MakeDirectory).GetResponse())
                {
                }
                exists = false;
            }
            catch (WebException ex)
            {
                FtpWebResponse response = ex.Response as FtpWebResponse;
                // Status 550 is read as "already exists"; any other status, or an error without an
                // FTP response, is rethrown.
                if (response == null || response.StatusCode != FtpStatusCode.ActionNotTakenFileUnavailable)
                    throw;
                exists = true;
            }
        }

        /// <summary>
        /// Adds the entries of a folder (name and size) to list; sub folders only when
        /// includeFolders is set. Unix and DOS style listings are understood.
        /// </summary>
        public void FTPListDirectory(string uri, List<FTPFileProperty> list, bool includeFolders)
        {
            using (FtpWebResponse response = (FtpWebResponse)Request(uri, WebRequestMethods.Ftp.ListDirectoryDetails).GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] f = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    bool folder;
                    long size;
                    string name;
                    // Unix layout needs at least nine fields and a type character of '-', 'd' or
                    // 'l'. The name is rejoined from field 8, so a run of spaces inside a name
                    // becomes one space.
                    if (f.Length >= 9 && line.Length > 0 && "-dl".IndexOf(line[0]) >= 0)
                    {
                        // drwxr-xr-x 2 owner group 4096 Jan 01 12:00 name
                        folder = line[0] == 'd';
                        // If the field does not parse, size stays 0.
                        long.TryParse(f[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out size);
                        name = string.Join(" ", f, 8, f.Length - 8);
                    }
                    else if (f.Length >= 4)
                    {
                        // 01-01-20 12:00PM <DIR> name   or   01-01-20 12:00PM 1234 name
                        folder = f[2] == "<DIR>";
                        // A "<DIR>" field fails to parse and gives size 0. For example, "01-01-20
                        // 12:00PM 1234 my file.txt" gives size 1234 and name "my file.txt".
                        long.TryParse(f[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out size);
                        name = string.Join(" ", f, 3, f.Length - 3);
                    }
                    else
                    {
                        // Lines with fewer than four fields, such as "total 8", are skipped.
                        continue;
                    }
                    if (name == "." || name == ".." || (folder && !includeFolders))
                        continue;
                    // A listing gives no CRC, so it is recorded as 0.
                    list.Add(new FTPFileProperty(name, (int)size, 0));
                }
            }
        }

        /// <summary>
        /// Stores the whole of data (from its start) as dirUri + fileName.
        /// </summary>
        public void FTPUpload(string dirUri, string fileName, MemoryStream data)
        {
            FtpWebRequest request = Request(dirUri + fileName, WebRequestMethods.Ftp.UploadFile);
            // ToArray copies the whole buffer whatever the stream's position.
            byte[] bytes = data.ToArray();
            // ContentLength must be set before GetRequestStream opens the upload.
            request.ContentLength = bytes.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
            // The upload is only confirmed once the server's response is read.
            using (request.GetResponse())
            {
            }
        }

        public void FTPDelete(string uri)
        {
            using (Request(uri, WebRequestMethods.Ftp.DeleteFile).GetResponse())
            {
            }
        }
    }
}
