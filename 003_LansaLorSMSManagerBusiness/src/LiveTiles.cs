/*
 * Keeps the app's primary tile in step with a periodic agent registered under
 * SharedData.AGENT_NAME. SetBackgroundAgent removes any existing registration, then either adds a
 * fresh task and refreshes the tile or resets it. UpdateTile shows the due-message count only
 * while the agent exists; otherwise it falls back to a plain tile with the zero image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Phone.Shell;
using LansaLor.SMSManager.Data;

namespace LansaLor.SMSManager.Business
{
  public static class LiveTiles
  {
    public static void UpdateTile()
    {
      if (IsAgentActive())
      {
        var dueCount = Actions.GetMessages(DisplayMode.Due).Count();
        // Count stays 0 because the due number is drawn into the background image instead.
        StandardTileData data = new StandardTileData
          {
            Title = SharedData.APPLICATION_NAME,
            BackgroundImage = GetTileImage(dueCount),
            Count = 0,
            BackTitle = SharedData.APPLICATION_NAME,
            BackContent = dueCount == 0 ? "you have no due sms :)" : string.Format("you have {0} due sms!", dueCount),
          };

        UpdateTile(data);
      }
      else
        ResetTile();
    }

    public static void SetBackgroundAgent(bool isEnabled)
    {
      // Removing first means Add never meets an existing task with the same name.
      RemoveBackgroundAgent();

      if (isEnabled)
      {
        var task = new Microsoft.Phone.Scheduler.PeriodicTask(SharedData.AGENT_NAME)
          {
            Description = "SMS Manager Live Tile Agent",
          };
        Microsoft.Phone.Scheduler.ScheduledActionService.Add(task);
        UpdateTile();
      }
      else
        ResetTile();
    }

    public static bool IsAgentActive()
    {
      return Microsoft.Phone.Scheduler.ScheduledActionService.Find(SharedData.AGENT_NAME) != null;
    }

    private static void RemoveBackgroundAgent()
    {
      if (Microsoft.Phone.Scheduler.ScheduledActionService.Find(SharedData.AGENT_NAME) != null)
        Microsoft.Phone.Scheduler.ScheduledActionService.Remove(SharedData.AGENT_NAME);
    }

    private static void ResetTile()
    {
      StandardTileData data = new StandardTileData
        {
          Title = SharedData.APPLICATION_NAME,
          BackgroundImage = GetTileImage(0),
          Count = 0,
          BackContent = string.Empty,
          BackTitle = string.Empty,
        };

      UpdateTile(data);
    }

    private static void UpdateTile(ShellTileData data)
    {
      // Only the first active tile, the app's primary tile, is updated; with none, nothing
      // happens.
      var tile = ShellTile.ActiveTiles.FirstOrDefault();
      if (tile != null)
        tile.Update(data);
    }

    private static Uri GetTileImage(int number)
    {
      // Counts 0 to 50 pick a numbered image, e.g. 7 gives /tileimages/7.png; negatives or 51 and
      // above use 00.png.
      var imageName = number >= 0 && number <= 50 ? number.ToString() : "00";
      var tileImage = string.Format("/tileimages/{0}.png", imageName);

      return new Uri(tileImage, UriKind.RelativeOrAbsolute);
    }
  }
}
