// Stand-in of the Windows Phone 7.1 platform: Microsoft.Phone.Scheduler. Registrations are kept, one
// name a line, in the app's isolated storage, as the phone keeps them between runs. No scheduler runs
// the agent by itself: a host calls Invoke, as the phone's scheduler does.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;

namespace Microsoft.Phone.Scheduler
{
    public abstract class ScheduledAction
    {
        public string Name { get; protected set; }
    }

    public abstract class ScheduledTask : ScheduledAction
    {
        public string Description { get; set; }
    }

    public sealed class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name)
        {
            Name = name;
        }
    }

    public static class ScheduledActionService
    {
        private const string RegistrationsFile = "ScheduledActions.txt";

        public static void Add(ScheduledAction action)
        {
            List<string> names = ReadNames();
            if (names.Contains(action.Name))
            {
                throw new InvalidOperationException("A scheduled action named " + action.Name + " is already registered.");
            }
            names.Add(action.Name);
            WriteNames(names);
        }

        public static ScheduledAction Find(string name)
        {
            return ReadNames().Contains(name) ? new PeriodicTask(name) : null;
        }

        public static void Remove(string name)
        {
            WriteNames(ReadNames().Where(n => n != name).ToList());
        }

        private static List<string> ReadNames()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(RegistrationsFile))
                {
                    return new List<string>();
                }
                using (StreamReader reader = new StreamReader(store.OpenFile(RegistrationsFile, FileMode.Open)))
                {
                    return reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                }
            }
        }

        private static void WriteNames(List<string> names)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (StreamWriter writer = new StreamWriter(store.OpenFile(RegistrationsFile, FileMode.Create)))
            {
                writer.Write(string.Join("\n", names.ToArray()));
            }
        }
    }

    public abstract class ScheduledTaskAgent
    {
        protected abstract void OnInvoke(ScheduledTask task);

        // On the phone this ends the agent's run; no scheduler waits for it here.
        protected void NotifyComplete()
        {
        }

        // The host's one way to run the agent for its task, as the phone's scheduler does.
        public void Invoke(ScheduledTask task)
        {
            OnInvoke(task);
        }
    }
}
