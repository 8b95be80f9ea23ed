using System;
using System.Linq;
using LansaLor.SMSManager.Agent;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;

namespace AgentHost
{
    /// <summary>
    /// Does the phone's part for the background agent: when its task is registered, runs it as the
    /// phone's scheduler does, then shows the app's primary tile.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            ScheduledTask task = (ScheduledTask)ScheduledActionService.Find(SharedData.AGENT_NAME);
            if (task != null)
            {
                new ScheduledAgent().Invoke(task);
            }
            else
            {
                Console.WriteLine("{0} is not registered: the app registers it from its settings page.", SharedData.AGENT_NAME);
            }

            StandardTileData tile = (StandardTileData)ShellTile.ActiveTiles.First().Data;
            Console.WriteLine("Title: {0}", tile.Title);
            Console.WriteLine("BackContent: {0}", tile.BackContent);
            Console.WriteLine("BackgroundImage: {0}", tile.BackgroundImage);
        }
    }
}
