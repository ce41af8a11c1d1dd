/*
 * Builds a local folder for one bug report under the app's persistent data path, copies the save,
 * log and screenshot into it, writes a text summary, gzips the copied log, then posts each
 * existing file to an S3 bucket unless SkipBugReportUpload is set. A shared pending-upload counter
 * blocks a second SubmitBug while any upload is outstanding and decides when the single success or
 * failure callback fires. Initialize starts a coroutine that fills in the svn revision used in the
 * report text and in every upload key, and attaches the AWS SDK's Unity support to the root
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using UnityEngine;

namespace Fentera.BugReporter
{
    public class S3BugReportService : IBugReporterService
    {
        /// <summary>
        /// Name of the folder under Application.persistentDataPath that holds one subfolder per
        /// report.
        /// </summary>
        private const string k_bugReportRootFolder = "BugReports";

        [Debug("Skip Bug Report Upload", "Does not upload bug reports to server. Creates local report only"), DebugCategory("Options")]
        public static bool SkipBugReportUpload { get; set; }

        /// <summary>
        /// Number of posted uploads whose callback has not yet run; CanSubmit and SubmitBug both
        /// treat any nonzero value as a report still in progress.
        /// </summary>
        private int m_currentUploadCount = 0;

        /// <summary>
        /// Set when any upload of the current report answers with an error. Cleared once every
        /// pending upload has answered.
        /// </summary>
        private bool m_anyUploadFailed = false;

        #region AWS API Values
        private AWSCredentials m_credentials;
        private IAmazonS3 m_client;
        private readonly RegionEndpoint m_region = RegionEndpoint.USWest2;
        
        /// <summary>
        /// Both values are Base64 text, decoded to UTF-8 by DecodeStringBase64 the first time
        /// Credentials is read.
        /// </summary>
        private readonly string m_AWSAccessKeyBase64 = "YOUR_AWS_ACCESS_KEY_BASE64";
        private readonly string m_AWSSecretKeyBase64 = "YOUR_AWS_SECRET_KEY_BASE64";

        /// <summary>
        /// Builds the credentials lazily and caches them, so decoding happens once per service
        /// instance.
        /// </summary>
        private AWSCredentials Credentials
        {
            get
            {
                if(m_credentials == null)
                {
                    string key = DecodeStringBase64(m_AWSAccessKeyBase64);
                    string secret = DecodeStringBase64(m_AWSSecretKeyBase64);
                    m_credentials = new BasicAWSCredentials(key, secret);
                }
                return m_credentials;
            }
        }

        /// <summary>
        /// Created on first use from Credentials and the fixed US West 2 region, then reused for
        /// every upload.
        /// </summary>
        private IAmazonS3 Client
        {
            get
            {
                if (m_client == null)
                    m_client = new AmazonS3Client(Credentials, m_region);

                return m_client;
            }
        }
        #endregion
        
        /// <summary>
        /// -1 means the build stamp has not been read yet; report text then shows Build: Unknown
        /// and upload keys start with Unknown_Build.
        /// </summary>
        private int m_svnRevision = -1;
       
        public S3BugReportService()
        {
        }

        public bool CanSubmit
        {
            get { return m_currentUploadCount == 0; }
        }

        public System.Action OnReportFailed { get; set; }
        public System.Action OnReportSucceeded { get; set; }

        public void Initialize(MonoBehaviour a_rootBehaviour)
        {
            // Kick off a request to get the svn revision;
            a_rootBehaviour.StartCoroutine(GetSVNRevision());
            // Registers the AWS SDK's Unity support on the same GameObject that runs the revision
            // coroutine.
            UnityInitializer.AttachToGameObject(a_rootBehaviour.gameObject);
        }

        private IEnumerator GetSVNRevision()
        {
            // Polls once per frame until the build stamp manager exists and holds a stamp; until
            // then the revision stays -1.
            while(BuildStampManager.Instance == null || BuildStampManager.Instance.Stamp == null)
            {
                yield return null;
            }

            m_svnRevision = BuildStampManager.Instance.Stamp.SvnRevision;
        }

        public void SubmitBug(BugReport a_bugReport)
        {
            // One report at a time: while earlier uploads are pending, the new report is dropped
            // with a warning and no callback fires.
            if (m_currentUploadCount > 0)
            {
                Debug.LogWarning("Failed to submit bug. Currently submitting one already");
                return;
            }

            string rootPath = CreateBugReportRootDirectory();
            // The name is capped at 100 characters and doubles as the S3 path segment. Example: a
            // 95-character title plus _ and the 12-digit timestamp makes 108 characters, so the
            // cut keeps only the first 4 timestamp digits.
            string reportName = TruncateString(GetBugReportName(a_bugReport), 100);
            string reportPath = CreateBugReportDirectory(rootPath, reportName);

            // Copy all the relevant files to the directory
            string savePath = CopyFileToBugReportDirectory(a_bugReport.SaveFilePath, reportPath);
            // Each copy returns null when its source path is empty or missing, which
            // UploadFileIfExists later turns into a warning and a skipped upload.
            string logPath = CopyFileToBugReportDirectory(a_bugReport.LogPath, reportPath);
            // This copy must be made before the source screenshot is deleted further down, since
            // the upload uses only the copy.
            string screenshotPath = CopyFileToBugReportDirectory(a_bugReport.ScreenshotPath, reportPath);
            string reportTextPath = WriteBugReportToDirectory(reportPath, a_bugReport);

            // Compression writes a .gz next to the copied log; when it returns null, logPath keeps
            // pointing at the uncompressed copy.
            string zippedLogPath = ZipFileAtPath(logPath);
            if (!string.IsNullOrEmpty(zippedLogPath))
            {
                logPath = zippedLogPath;
            }

            // Delete original screenshot from the local directory.
            if (File.Exists(a_bugReport.ScreenshotPath))
                File.Delete(a_bugReport.ScreenshotPath);

            // Push the directory to AWS if not skipping uploads
            if (!SkipBugReportUpload)
            {
                // User reports go directly under the revision folder; automatic ones get an extra
                // AutomaticallyGenerated folder in UploadFileIfExists.
                bool isUserGenerated = a_bugReport.Type == BugReportType.UserGenerated;
                // The remote file names are fixed here, so the local names of the copies do not
                // affect the S3 keys.
                UploadFileIfExists(reportTextPath, reportName, "Report.txt", isUserGenerated);
                UploadFileIfExists(logPath, reportName, "OutputLog.txt.gz", isUserGenerated);
                UploadFileIfExists(savePath, reportName, ProfileUtils.PlayerProfileName + ".profile", isUserGenerated);
                UploadFileIfExists(screenshotPath, reportName, "Screenshot.png", isUserGenerated);
            }
            else if (OnReportSucceeded != null)
            {
                // With uploads skipped, the report counts as succeeded as soon as the local folder
                // is written.
                OnReportSucceeded();
            }
        }

        private string WriteBugReportToDirectory(string a_directory, BugReport a_bugReport)
        {
            // Without user data no Report.txt is written; the null return makes its later upload
            // log a warning and skip.
            if (a_bugReport.UserData == null)
                return null;

            string reportPath = Path.Combine(a_directory, "Report.txt");
            var lines = new List<string>();
            if (a_bugReport.Type == BugReportType.UserGenerated)
            {
                lines.Add("-BUG REPORT (USER GENERATED)-");
            }
            else
            {
                lines.Add("-BUG REPORT (AUTOMATICALLY GENERATED)-");
            }
            
            lines.Add(string.Empty);
            lines.Add("Title: " + TruncateString(a_bugReport.Title, 1000));
            lines.Add("Description: " + TruncateString(a_bugReport.Description, 100000));
            lines.Add("Email: " + TruncateString(a_bugReport.Email, 1000));
            lines.Add(string.Empty);
            if (m_svnRevision == -1)
            {
                lines.Add("Build: Unknown");
            }
            else
            {
                lines.Add("Build: " + m_svnRevision);
            }
            // UTC shifted by a fixed ten hours, formatted with the current culture through string
            // concatenation.
            lines.Add("Submitted Time UTC+10: " + (DateTime.UtcNow + TimeSpan.FromHours(10)));

            lines.Add(string.Empty);
            lines.Add("-ADDITIONAL DATA-");
            lines.Add(string.Empty);
            // Each user data entry becomes one Key: Value line, in the collection's enumeration
            // order.
            foreach (var keyValue in a_bugReport.UserData)
            {
                lines.Add(keyValue.Key + ": " + keyValue.Value);
            }

            // StreamWriter on a path replaces any existing Report.txt in this folder.
            using (var writer = new StreamWriter(reportPath))
            {
                foreach (var line in lines)
                    writer.WriteLine(line);
            }

            return reportPath;
        }

        /// <summary>
        /// Each file that exists raises the pending count before posting. Its callback lowers the
        /// count, and OnReportSucceeded or OnReportFailed fires when the count reaches zero.
        /// </summary>
        private void UploadFileIfExists(string a_path, string a_reportName, string a_fileName, bool a_userSubmited = true)
        {
            if (a_path == null)
            {
                Debug.LogWarning("Path is null for expected file: "+ a_fileName);
                return;
            }

            if (!File.Exists(a_path))
            {
                Debug.LogWarning("File does not exist: "+a_path);
                return;
            }

            // Track how many uploads running
            ++m_currentUploadCount;

            // Example: with revision 1234 a user report's text goes to key
            // 1234/<reportName>/Report.txt and an automatic one to
            // 1234/AutomaticallyGenerated/<reportName>/Report.txt; with no revision, 1234 becomes
            // Unknown_Build.
            string RootPath = m_svnRevision != -1 ? m_svnRevision.ToString() : "Unknown_Build";

            // The stream becomes the request's body; FileShare.ReadWrite lets it open even while
            // another handle still has the file open for writing.
            var fileStream = new FileStream(a_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            string uploadPath = null;

            if (a_userSubmited)
            {
                uploadPath = RootPath + "/" + a_reportName + "/" + a_fileName;
            }
            else
            {
                uploadPath = RootPath + "/AutomaticallyGenerated/" + a_reportName + "/" + a_fileName;
            }  
            // The private canned ACL keeps the stored object from being publicly readable.
            var request = new PostObjectRequest()
            {
                Bucket = "example-bug-reports",
                Key = uploadPath,
                InputStream = fileStream,
                CannedACL = S3CannedACL.Private
            };

            // The callback lowers the pending count before checking it, so the upload that answers
            // last is the one that fires the report callback.
            Client.PostObjectAsync(request, (responseObj) => {
                --m_currentUploadCount;
                if (responseObj.Exception != null)
                    m_anyUploadFailed = true;

                if (m_currentUploadCount == 0)
                {
                    bool failed = m_anyUploadFailed;
                    // The flag is cleared before the callbacks run, so a report submitted from
                    // inside a callback starts without the previous failure.
                    m_anyUploadFailed = false;
                    if (failed)
                    {
                        if (OnReportFailed != null)
                            OnReportFailed();
                    }
                    else if (OnReportSucceeded != null)
                    {
                        OnReportSucceeded();
                    }
                }

                // Per-file logging runs after the report callbacks, for every answer including the
                // last.
                if (responseObj.Exception == null)
                    Debug.Log("Upload success");
                else
                    Debug.LogException(responseObj.Exception);
            });
        }

        private string CreateBugReportRootDirectory()
        {
            string rootPath = Path.Combine(Application.persistentDataPath, k_bugReportRootFolder);
            if (!Directory.Exists(rootPath))
            {
                Directory.CreateDirectory(rootPath);
            }

            return rootPath;
        }

        private string CreateBugReportDirectory(string a_rootPath, string a_reportName)
        {
            // A report name that already exists reuses its folder, and copies then overwrite files
            // of the same name.
            string reportPath = Path.Combine(a_rootPath, a_reportName);
            if (!Directory.Exists(reportPath))
            {
                Directory.CreateDirectory(reportPath);
            }

            return reportPath;
        }

        private string CopyFileToBugReportDirectory(string a_filePath, string a_directory)
        {
            if (string.IsNullOrEmpty(a_filePath))
            {
                return null;
            }

            if (!File.Exists(a_filePath))
            {
                return null;
            }

            // The copy keeps the source's file name inside the report folder.
            string fileName = Path.Combine(a_directory, Path.GetFileName(a_filePath));

            // Copy errors are logged rather than thrown, and the destination path is still
            // returned afterward.
            try
            {
                // FileShare.ReadWrite allows copying a log that is still open for writing
                // elsewhere.
                using (FileStream sourceStream = new FileStream(a_filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (FileStream destinationStream = new FileStream(fileName, FileMode.Create))
                {
                    // Copies in 64 KB chunks; a short final read writes only the bytes actually
                    // read.
                    Byte[] buffer = new Byte[64 * 1024];
                    int size;
                    while ((size = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
                        destinationStream.Write(buffer, 0, size);
                }
            }
            catch(Exception ex)
            {
                Debug.LogException(ex);
            }

            return fileName;
        }

        private string GetBugReportName(BugReport a_bugReport)
        {
            // Every character Path.GetInvalidFileNameChars reports for the current platform
            // becomes '-'. Example: title Save/Load becomes Save-Load, then gets _ and a 12-digit
            // yyMMddHHmmss stamp.
            string name = a_bugReport.Title;

            char[] invalidCharacters = Path.GetInvalidFileNameChars();
            foreach (var c in invalidCharacters)
            {
                name = name.Replace(c, '-');
            }

            // Uses the same fixed ten-hour shift from UTC as the report text.
            return name + "_" + (DateTime.UtcNow + TimeSpan.FromHours(10)).ToString("yyMMddHHmmss");
        }

        public string TruncateString(string value, int maxLength)
        {
            // Null and empty pass through unchanged. Example: abcdef with maxLength 3 gives abc; a
            // string whose length equals maxLength is kept whole.
            if (string.IsNullOrEmpty(value)) return value;
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }

        #region Static API
        public static string EncodeStringBase64(string a_text)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(a_text);
            return Convert.ToBase64String(plainTextBytes);
        }

        public static string DecodeStringBase64(string a_textBase64)
        {
            // Throws FormatException when the input is not valid Base64.
            var plainTextBytes = Convert.FromBase64String(a_textBase64);
            return Encoding.UTF8.GetString(plainTextBytes);
        }

        private static string ZipFileAtPath(string a_path)
        {
            if(string.IsNullOrEmpty(a_path))
            {
                Debug.LogWarning("Cannot zip file. Path is null or empty: "+a_path);
                return null;
            }

            FileInfo filePath = new FileInfo(a_path);
            if (!filePath.Exists)
            {
                Debug.LogWarning("Cannot zip file. Does not exist: " + a_path);
                return null;
            }

            string outputFilePath = null;
            using (FileStream originalFileStream = filePath.OpenRead())
            {
                // Only files that are not hidden and not already .gz are compressed; otherwise
                // outputFilePath stays null and the caller keeps the original path.
                if ((File.GetAttributes(filePath.FullName) & FileAttributes.Hidden) != FileAttributes.Hidden & filePath.Extension != ".gz")
                {
                    // File.Create writes <path>.gz next to the source, replacing any earlier one.
                    using (FileStream compressedFileStream = File.Create(filePath.FullName + ".gz"))
                    {
                        outputFilePath = compressedFileStream.Name;

                        // The GZipStream is disposed before the file stream it wraps, so the gzip
                        // footer is written before the file closes.
                        using (var compressionStream = new GZipStream(compressedFileStream, CompressionMode.Compress))
                        {
                            // Called as a static method because an instance Stream.CopyTo, where
                            // it exists, would take precedence over this extension.
                            StreamExtensions.CopyTo(originalFileStream, compressionStream);
                        }
                    }
                }
            }

            // Full path of the .gz file, or null when compression was skipped.
            return outputFilePath;
        }
        #endregion
    }
}
