// Stand-in for the EPiServer CMS: scheduled jobs, written from how the add-on declares them ([ScheduledPlugIn] on a
// ScheduledJobBase) and how its migration lists and deletes them. The registry is filled from the loaded assemblies at
// start; while the host runs the scheduler, each enabled job runs on its interval, and a job can be run now by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using EPiServer.DataAbstraction;
using EPiServer.PlugIn;
using EPiServer.Scheduler;
using EPiServer.StandIn;

namespace EPiServer.Scheduler
{
    /// <summary>
    /// Unlike the CMS class, which also offers Stop, IsStoppable and status-change reporting, this
    /// stub only has Execute.
    /// </summary>
    public abstract class ScheduledJobBase
    {
        public abstract string Execute();
    }
}

namespace EPiServer.PlugIn
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ScheduledPlugInAttribute : Attribute
    {
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public bool DefaultEnabled { get; set; }
        public ScheduledIntervalType IntervalType { get; set; }
        public int IntervalLength { get; set; }
        public string GUID { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class GuiPlugInAttribute : Attribute
    {
        public PlugInArea Area { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string UrlFromModuleFolder { get; set; }
    }

    [Flags]
    public enum PlugInArea
    {
        None = 0,
        AdminMenu = 1,
        AdminConfigMenu = 2
    }
}

namespace EPiServer.DataAbstraction
{
    public enum ScheduledIntervalType
    {
        None = 0,
        Seconds = 1,
        Minutes = 2,
        Hours = 3,
        Days = 4,
        Weeks = 5,
        Months = 6,
        Years = 7
    }

    public class ScheduledJob
    {
        internal Type jobType;
        internal bool enabled;
        internal ScheduledIntervalType intervalType;
        internal int intervalLength;
        internal DateTime nextExecution;
        internal bool running;
        internal string lastMessage;

        public string Name { get; internal set; }
        public Guid ID { get; internal set; }

        internal DateTime Next(DateTime from)
        {
            var n = intervalLength;
            switch (intervalType)
            {
                case ScheduledIntervalType.Seconds: return from.AddSeconds(n);
                case ScheduledIntervalType.Minutes: return from.AddMinutes(n);
                case ScheduledIntervalType.Hours: return from.AddHours(n);
                case ScheduledIntervalType.Days: return from.AddDays(n);
                case ScheduledIntervalType.Weeks: return from.AddDays(7 * n);
                case ScheduledIntervalType.Months: return from.AddMonths(n);
                case ScheduledIntervalType.Years: return from.AddYears(n);
                default: return DateTime.MaxValue;
            }
        }
    }

    public interface IScheduledJobRepository
    {
        IEnumerable<ScheduledJob> List();
        void Delete(Guid id);
    }

    internal class ScheduledJobs : IScheduledJobRepository
    {
        internal static readonly ScheduledJobs Instance = new ScheduledJobs();
        private readonly List<ScheduledJob> jobs = new List<ScheduledJob>();
        private Timer timer;

        public IEnumerable<ScheduledJob> List()
        {
            lock (jobs) return jobs.ToList();
        }

        public void Delete(Guid id)
        {
            lock (jobs) jobs.RemoveAll(j => j.ID == id);
        }

        // Registers the [ScheduledPlugIn] jobs not yet known (a deleted job comes back at the next start, as in the CMS).
        internal void Register(IEnumerable<Type> types)
        {
            lock (jobs)
                foreach (var t in types.Where(t => !t.IsAbstract && typeof(ScheduledJobBase).IsAssignableFrom(t)))
                {
                    var a = t.GetCustomAttribute<ScheduledPlugInAttribute>();
                    if (a == null || jobs.Any(j => j.jobType == t)) continue;
                    var job = new ScheduledJob
                    {
                        jobType = t,
                        Name = a.DisplayName ?? t.Name,
                        ID = a.GUID != null ? Guid.Parse(a.GUID) : new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(t.FullName))),
                        enabled = a.DefaultEnabled,
                        intervalType = a.IntervalType,
                        intervalLength = a.IntervalLength
                    };
                    job.nextExecution = job.Next(DateTime.Now);
                    jobs.Add(job);
                }
        }

        internal string Run(string name)
        {
            ScheduledJob job;
            lock (jobs) job = jobs.FirstOrDefault(j => j.Name == name || j.jobType.Name == name || j.jobType.FullName == name);
            if (job == null) throw new ArgumentException($"No scheduled job named '{name}'.");
            return Run(job);
        }

        private static string Run(ScheduledJob job)
        {
            try
            {
                job.lastMessage = ((ScheduledJobBase)Activator.CreateInstance(job.jobType)).Execute();
                Cms.WriteLog($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} INFO Scheduler: job '{job.Name}' finished: {job.lastMessage}");
                return job.lastMessage;
            }
            catch (Exception e)
            {
                job.lastMessage = e.Message;
                Cms.WriteLog($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} ERROR Scheduler: job '{job.Name}' failed: {e}");
                throw;
            }
        }

        internal void Clear()
        {
            Stop();
            lock (jobs) jobs.Clear();
        }

        internal void Start(TimeSpan tick)
        {
            lock (jobs) timer = timer ?? new Timer(_ => Tick(), null, tick, tick);
        }

        internal void Stop()
        {
            lock (jobs)
            {
                timer?.Dispose();
                timer = null;
            }
        }

        private void Tick()
        {
            List<ScheduledJob> due;
            var now = DateTime.Now;
            lock (jobs)
            {
                due = jobs.Where(j => j.enabled && !j.running && j.nextExecution <= now).ToList();
                foreach (var job in due)
                {
                    job.running = true;
                    job.nextExecution = job.Next(now);
                }
            }
            foreach (var job in due)
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try { Run(job); }
                    catch (Exception) { }
                    finally { job.running = false; }
                });
        }
    }
}
