/*
 * Writes a snapshot of the host into an ApplicationCloudState's device log, which is sent when the
 * session starts: the user's theme, OS and runtime facts, memory capacity read through WMI, and
 * the text of a graphics debug file. Each group sits in its own try block, so a failing group
 * writes one error line instead and the later groups still run.
 */
using IXRARIX.Project;
using System;
using System.IO;
using System.Management;

namespace VisualControls
{
    public class DeviceInfoLog
    {
        public static void AddLogEntries(ApplicationCloudState appState, string programDir)
        {
            // Application Settings

            try
            {
                // Project settings may not exist yet, so the theme line is skipped unless every
                // level is present.
                if (Project.Instance != null)
                {
                    if (Project.Instance.settings != null)
                    {
                        if (Project.Instance.settings.User != null)
                        {
                            appState.AddDeviceInfoLog("Theme", Project.Instance.settings.User.Theme);
                        }
                    }
                }


                appState.AddDeviceInfoLog("OS", Environment.OSVersion.ToString());
                appState.AddDeviceInfoLog(".NET", Environment.Version.ToString());
                appState.AddDeviceInfoLog("Procsessor", Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER"));
                appState.AddDeviceInfoLog("64 Bit", Environment.Is64BitOperatingSystem.ToString());
                appState.AddDeviceInfoLog("Processor Core Count", Environment.ProcessorCount.ToString());
                appState.AddDeviceInfoLog("System Page Size (MB)", Environment.SystemPageSize.ToString());
            }
            catch (Exception ex)
            {
                appState.AddDeviceInfoLog("Error getting basic Info", ex.Message);
            }

            // Memory


            try
            {
                ManagementObjectSearcher Mos = new ManagementObjectSearcher("SELECT MaxCapacity FROM Win32_PhysicalMemoryArray");
                foreach (ManagementObject WniPART in Mos.Get())
                {
                    uint maxCap = Convert.ToUInt32(WniPART.Properties["MaxCapacity"].Value);
                    // WMI reports MaxCapacity in kilobytes, so one division gives megabytes and a
                    // second gives gigabytes: 16777216 KB becomes 16384 MB and then 16 GB. Only
                    // the megabyte value is logged, once per memory array returned.
                    uint maxCapMoreThanThousand = maxCap / 1024;
                    uint maxCapInGb = maxCapMoreThanThousand / 1024;
                    Console.WriteLine("Size in KB: {0}, Size in MB: {1}, Size in GB: {2}", maxCap, maxCapMoreThanThousand, maxCapInGb);

                    appState.AddDeviceInfoLog("Installed RAM (MB)", maxCapMoreThanThousand.ToString());
                }
            }
            catch (Exception ex)
            {
                appState.AddDeviceInfoLog("Error getting RAM Info", ex.Message);
            }

            // log the GL info
            try
            {
                appState.AddDeviceInfoLineBreak();
                // The path is joined by plain concatenation, so programDir must end with a path
                // separator.
                string gl = programDir + "DisplayResources\\GL_DEBUG\\GL.txt";

                // The whole file is appended as one block after a blank line.
                appState.AddDeviceInfoLog(File.ReadAllText(gl));
            }
            catch (Exception ex)
            {
                appState.AddDeviceInfoLog("Error getting Graphics Card Info", ex.Message);
            }
        }
    }
}
