/*
 * Counts a user's active working minutes and pauses while the system reports no input. A stopwatch
 * measures the session, and a timer polls the last-input tick each minute. It stops the stopwatch
 * after more than idleTimeout idle seconds and starts it again once input returns. Earlier minutes
 * come either from SetInitialTime or from a per-user table read from and written to XML, where the
 * current user's entry gets this session's minutes added. Start begins counting and enables
 * polling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.Project;
using System.Runtime.InteropServices;
using IXRARIX.Common;
using System.Xml;
using System.Diagnostics;

namespace IXRARIX.BaseDesigner.Project
{
    public class ActivityTimer
    {
        int idleTimeout = 120; // Check this many seconds for inactivity

        Stopwatch Active { get; set; }
        System.Timers.Timer Away { get; set; }
        [StructLayout(LayoutKind.Sequential)]
        struct LASTINPUTINFO
        {
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 cbSize;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dwTime;
            public static readonly int SizeOf = Marshal.SizeOf(typeof(LASTINPUTINFO));
        }

        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);
        TimeSpan priorTime;
        private Dictionary<int, int> UserTimes;

        public ActivityTimer()
        {
            Active = new Stopwatch();
            Away = new System.Timers.Timer();
            // Integer math gives (120 / 2) * 1000 = 60000 ms, so idleness is checked once a
            // minute, and up to about a minute past the limit can still count as active.
            Away.Interval = (idleTimeout / 2) * 1000;
            Away.Elapsed += Away_Tick;
            UserTimes = new Dictionary<int, int>();
        }

        public void SetInitialTime(TimeSpan ts)
        {
            priorTime = ts;
        }

        public void Stop()
        {
            Active.Stop();
        }
        /// <summary>
        /// Also enables the polling timer; Stop leaves it running, so the next tick can restart the
        /// stopwatch once input is seen.
        /// </summary>
        public void Start()
        {
            Active.Start();
            Away.Enabled = true;
        }

        public int ActiveTime
        {
            get
            {
                // Rounds half away from zero: 90 seconds is 1.5 minutes and reports 2, while 89
                // seconds reports 1.
                return (int)Math.Round(Active.Elapsed.TotalMinutes, MidpointRounding.AwayFromZero);
            }
        }

        public int TotalActiveTime
        {
            get
            {
                // Each part is rounded on its own, so 1.5 + 1.5 minutes gives 2 + 2 = 4 rather
                // than 3.
                return ActiveTime + (int)Math.Round(priorTime.TotalMinutes, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// Leaves out the span from SetInitialTime and uses only the per-user table plus this
        /// session.
        /// </summary>
        public int GetCurrentUserActiveTime()
        {
            if (UserTimes.ContainsKey(IXRARIX.Project.Project.Instance.settings.User.VisualUserID))
            {
                return UserTimes[IXRARIX.Project.Project.Instance.settings.User.VisualUserID] + ActiveTime;
            }
            return ActiveTime;
        }

        void Away_Tick(object sender, EventArgs e)
        {
            uint inactiveTime = GetLastInputTime();
            // Exactly idleTimeout seconds matches neither branch, so the stopwatch stays as it is.
            if (inactiveTime > idleTimeout && Active.IsRunning) 
            {
                Stop();
            }
            else if (inactiveTime < idleTimeout && !Active.IsRunning)
            {
                Start();
            }
        }

        /// <summary>
        /// Returns whole seconds since the last input, or 0 when the call fails; with 0, Away_Tick
        /// treats the user as active and restarts a stopped stopwatch.
        /// </summary>
        static uint GetLastInputTime()
       {
            uint idleTime = 0;
            LASTINPUTINFO lastInputInfo = new LASTINPUTINFO();
            lastInputInfo.cbSize = (uint)Marshal.SizeOf(lastInputInfo);
            lastInputInfo.dwTime = 0;

            uint envTicks = (uint)Environment.TickCount;

            bool gotInput;
            // Where the system has no user32 (Mono on Linux) the call fails as below.
            try { gotInput = GetLastInputInfo(ref lastInputInfo); } catch (EntryPointNotFoundException) { gotInput = false; }
            if (gotInput) {
                uint lastInputTick = lastInputInfo.dwTime;

                // Both are 32-bit millisecond tick counts, so unsigned subtraction stays right
                // across a counter wrap. For example, ticks 5000 and last input 2000 give 3000 ms,
                // which is 3 seconds.
                idleTime = envTicks - lastInputTick;
            }

            if (idleTime <= 0) { return 0; }
            return idleTime / 1000;  // Convert the idle time to seconds and return it.
        }

        /// <summary>
        /// Each child holds one user's minutes in its id and minutes attributes, and a repeated id
        /// keeps the last value read. A null node leaves the table unchanged.
        /// </summary>
        public void ReadUserTimes(XmlNode node)
        {
            if (node != null)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    int id = XMLHelper.GetIntFromAttribute(child, "id");
                    int mins = XMLHelper.GetIntFromAttribute(child, "minutes");
                    UserTimes[id] = mins;
                }
            }
        }

        /// <summary>
        /// Adds a 0 entry for the current user if missing, then writes one time element per user
        /// under a new userTime element. Only the current user's value gets ActiveTime added, and
        /// the table itself is not updated, so each write adds the session again to the stored
        /// value.
        /// </summary>
        public void WriteUserTimes(XmlDocument xd, XmlElement parent)
        {
            if (UserTimes.Count == 0)
            {
                UserTimes[IXRARIX.Project.Project.Instance.settings.User.VisualUserID] = 0;
            }
            if (!UserTimes.ContainsKey(IXRARIX.Project.Project.Instance.settings.User.VisualUserID))
            {
                UserTimes[IXRARIX.Project.Project.Instance.settings.User.VisualUserID] = 0;
            }
            XmlElement utnode = xd.CreateElement("userTime");
            foreach (var user in UserTimes)
            {
                XmlNode timeNode = xd.CreateElement("time");
                XmlAttribute idAttribute = xd.CreateAttribute("id");
                idAttribute.Value = user.Key.ToString();
                timeNode.Attributes.Append(idAttribute);
                XmlAttribute minutesAttribute = xd.CreateAttribute("minutes");
                if (IXRARIX.Project.Project.Instance.settings.User.VisualUserID == user.Key)
                {
                    minutesAttribute.Value = (user.Value + ActiveTime).ToString();
                }
                else
                {
                    minutesAttribute.Value = user.Value.ToString();
                }
                timeNode.Attributes.Append(minutesAttribute);
                utnode.AppendChild(timeNode);
            }
            parent.AppendChild(utnode);
        }
    }
}
