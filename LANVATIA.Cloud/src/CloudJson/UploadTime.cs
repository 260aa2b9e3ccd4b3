/*
 * Estimates remaining upload time from per-call durations and completion timestamps. A caller sets
 * the expected request count, calls CallStarted to get a token, and passes that token to
 * CallEnded. CallEnded lowers the remaining count and records the call's duration and end time.
 * The estimates use a rolling average of recent durations, or the completions in the last minute
 * once enough durations exist.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace LANVATIA.Cloud.CloudJson
{
    /// <summary>
    /// Tracks call durations and completions to estimate remaining upload time. Counters are not
    /// guarded by the concurrent collections; the times list is locked.
    /// </summary>
    public class UploadTime
    {
        private int remainingRequest;
        private int TotalRequest;
        private ConcurrentDictionary<Guid, DateTime> startTimes = new ConcurrentDictionary<Guid, DateTime>();
        private ConcurrentDictionary<String, int> callTimeLog = new ConcurrentDictionary<String, int>();
        private ConcurrentDictionary<Guid, String> callLookup = new ConcurrentDictionary<Guid, String>();
        private List<int> times = new List<int>();
        private ConcurrentBag<DateTime> completedTimes = new ConcurrentBag<DateTime>();
        /// <summary>
        /// Number of durations needed before EstimateCompletionTime switches to the per-minute
        /// rate; also bounds the rolling average.
        /// </summary>
        private int averageCutoff = 5;

        public UploadTime(int totalRequest)
        {
            this.remainingRequest = totalRequest;
            this.TotalRequest = totalRequest;

        }

        public void SetRollingAveCutoff(int cutoff)
        {
            if (cutoff > 0)
            {
                averageCutoff = cutoff;
            }
        }

        private void AddCallTime(int milliSeconds)
        {
            lock (times)
            {
                times.Add(milliSeconds);
            }
        }

        public void AddMoreRequest(int requests)
        {
            this.TotalRequest += requests;
            this.remainingRequest += requests;
        }

        /// <summary>
        /// The returned token must be passed to CallEnded; a name, if given, lets the duration be
        /// logged under it.
        /// </summary>
        public Guid CallStarted(string name = "")
        {
            var id = Guid.NewGuid();
            startTimes.TryAdd(id, DateTime.Now);
            if (!String.IsNullOrEmpty(name))
            {
                callLookup.TryAdd(id, name);
            }
            return id;
        }

        /// <summary>
        /// Unknown tokens are ignored, and start entries are kept after the call ends. callTimeLog
        /// uses TryAdd, so a repeated name keeps its first duration.
        /// </summary>
        public void CallEnded(Guid token, int stepSize = 1)
        {
            DateTime time;
            if (startTimes.TryGetValue(token, out time))
            {
                if (remainingRequest > 0)
                {
                    remainingRequest -= stepSize;
                }
                DateTime endTime = DateTime.Now;
                var ticks = endTime - time;
                AddCallTime((int)Math.Abs(ticks.TotalMilliseconds));
                completedTimes.Add(endTime);
                if (callLookup.ContainsKey(token))
                {
                    callTimeLog.TryAdd(callLookup[token], (int)Math.Abs(ticks.TotalMilliseconds));
                }
      
            }
        }

        public double CompletionPercentage()
        {
            return (double)(TotalRequest - remainingRequest)/(double)TotalRequest;
        }

        private double GetRecentAverage()
        {
            long sum = 0;
            int itemCount = 0;
            lock (times)
            {
                // Walks newest to oldest and breaks only after exceeding the cutoff, so with the
                // default of 5 it averages the six most recent durations; it returns -1 when
                // nothing is recorded.
                for (int i = times.Count - 1; i >= 0; i--)
                {
                    itemCount++;
                    sum += times[i];
                    if (itemCount > averageCutoff)
                    {
                        break;
                    }
                }
            }
            if (itemCount > 0)
            {
                return sum / (double)itemCount;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Counts completions in the last 60 seconds, with a floor of 1 so the division in
        /// EstimateCompletionTime never uses zero.
        /// </summary>
        private double PerMinuteRate()
        {
            return Math.Max(completedTimes.Where(x => x > DateTime.Now.AddSeconds(-60)).Count(),1);
        }
        private DateTime EstimateCompletionTime()
        {
            // With fewer durations than the cutoff, uses the average duration times the remaining
            // count, or 30 seconds if none exist. Otherwise, 30 remaining at 10 per minute gives 3
            // minutes from now.
            if (times.Count < this.averageCutoff)
            {
                var avg = GetRecentAverage();
                if (avg > 0)
                {
                    return DateTime.Now.AddMilliseconds(avg * remainingRequest);
                }
                else
                {
                    return DateTime.Now.AddSeconds(30);
                }
            }
            var perMinute = PerMinuteRate();
            return DateTime.Now.AddMinutes(remainingRequest / perMinute);
        }
        private TimeSpan TimeRemaining()
        {
            var avg = GetRecentAverage();
            if (avg > 0)
            {
                return TimeSpan.FromMilliseconds(avg * this.remainingRequest);
            }
            else
            {
                return TimeSpan.FromSeconds(30);
            }
        }
        public string EstimatedRemainingTimeString()
        {
            // Truncates and adds one: 2.4 s remaining shows "3s", and with no durations recorded
            // it shows "31s".
            return string.Format("{0}s",(int)TimeRemaining().TotalSeconds+1);
        }
        public string EstimatedCompletionTimeString()
        {
            return EstimateCompletionTime().ToShortTimeString();
        }
    }


}
