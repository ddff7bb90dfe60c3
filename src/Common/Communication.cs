/*
 * Fetches version and licence information from a remote service and reports exceptions to a remote
 * endpoint, identifying the machine by the hardware hash from MachineIdGenerator.
 * UpdateVersionInformation reads the previously stored machine id from machine-scoped isolated
 * storage. It sends both ids in a GET request whose URL comes from a resource format string,
 * deserializes the JSON reply, and then stores the current id. A failed request is passed to
 * LogError and yields a default VersionInformation. Both paths share one static HttpClient and the
 * machine id computed once for the class.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using PDFCombiner.Resources;

namespace PDFCombiner.Common
{
    public class Communication
    {
        /// <summary>
        /// Computed when the class is first used, so every request in the process carries the same
        /// id.
        /// </summary>
        private static readonly string MachineId = MachineIdGenerator.Generate();
        /// <summary>
        /// A single client is reused for the version check and for every error report.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        public static VersionInformation UpdateVersionInformation()
        {
            // Read before the request so the stored id can go into the URL; on a first run it is
            // null and the current id is sent twice instead.
            var previousMachineId = ReadPreviousMachineId();
            var versionInformation = new VersionInformation();
            try
            {
                // OR-ing adds TLS 1.2 to the enabled protocols without disabling the ones already
                // set.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                // Blocking on Result means a network or HTTP failure surfaces here as an exception
                // and lands in the catch below.
                var versionInformationJson = Client.GetStringAsync(string.Format(
                    Resources.Resources.Program_Main_VersionInformationCheck,
                    MachineId,
                    previousMachineId ?? MachineId)).Result;
                versionInformation = JsonConvert.DeserializeObject<VersionInformation>(versionInformationJson);
            }
            catch (Exception ex)
            {
                // The failure is reported as non-critical and versionInformation keeps its default
                // value, so the caller sees IsDefault as true.
                LogError(ex, false);
            }

            // This runs whether or not the request succeeded, and it rewrites storage only when
            // the id is missing or has changed.
            if (previousMachineId == null || previousMachineId != MachineId)
            {
                SavePreviousMachineId(MachineId);
            }

            return versionInformation;
        }

        /// <summary>
        /// Builds an anonymous object with the app version, machine id, exception details and
        /// criticality, and posts it as JSON. The empty catch means this never throws, so it is
        /// safe to call from other catch blocks.
        /// </summary>
        public static void LogError(Exception ex, bool isCritical)
        {
            try
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                var request = new
                {
                    version = Version.Current.ToString(),
                    machineId = MachineId,
                    exceptionProperties = $"\nMessage ---\n{ex.Message}\nSource ---\n{ex.Source}\nStackTrace ---\n{ex.StackTrace}\nTargetSite ---\n{ex.TargetSite}",
                    isCritical
                };
                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, Resources.Resources.Program_Main_LogError)
                {
                    Content = new StringContent(JsonConvert.SerializeObject(request))
                };
                // Wait blocks the caller until the post completes; a non-success status code does
                // not raise an error here.
                Client.SendAsync(httpRequestMessage).Wait();
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// FileMode.Create truncates any existing file, so the store only ever holds the latest id
        /// on one line.
        /// </summary>
        private static void SavePreviousMachineId(string machineId)
        {
            using (var isolatedStorageFile = IsolatedStorageFile.GetMachineStoreForAssembly())
            {
                using (var isolatedFileStream = new IsolatedStorageFileStream(Resources.Resources.IsolatedStorage_MachineId, FileMode.Create, isolatedStorageFile))
                {
                    using (var writer = new StreamWriter(isolatedFileStream))
                    {
                        writer.WriteLine(machineId);
                        writer.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the file is missing, when its first line is empty or whitespace, or
        /// when reading fails.
        /// </summary>
        private static string ReadPreviousMachineId()
        {
            using (var isolatedStorageFile = IsolatedStorageFile.GetMachineStoreForAssembly())
            {
                if (isolatedStorageFile.FileExists(Resources.Resources.IsolatedStorage_MachineId))
                {
                    using (var isolatedFileStream = new IsolatedStorageFileStream(Resources.Resources.IsolatedStorage_MachineId, FileMode.Open, isolatedStorageFile))
                    {
                        using (var reader = new StreamReader(isolatedFileStream))
                        {
                            try
                            {
                                var result = reader.ReadLine()?.Trim();
                                return string.IsNullOrEmpty(result) ? null : result;
                            }
                            catch (Exception ex)
                            {
                                LogError(ex, false);
                                return null;
                            }
                        }
                    }
                }

                return null;
            }
        }
    }
}
