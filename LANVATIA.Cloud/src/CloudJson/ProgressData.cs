/*
 * Immutable progress report with a status message, a numeric fraction and an optional
 * completion-time string, all set only by the constructors.
 */
using System;

namespace LANVATIA.Cloud.CloudJson
{
    public class ProgressData
    {
        /// <summary>
        /// Takes status before progress, unlike the three-argument overload, and sets
        /// CompletionTime to an empty string rather than null.
        /// </summary>
        public ProgressData(string status, double progress)
        {
            Status = status;
            Progress = progress;
            CompletionTime = string.Empty;
        }

        public ProgressData(double progress, string status, string completeAt)
        {
            Status = status;
            Progress = progress;
            CompletionTime = completeAt;
        }

        public string Status { get; private set; }

        public string CompletionTime { get; private set; }

        public double Progress { get; private set; }
    }
}
