/*
 * Refreshes the app's first live tile from the count of due messages, but only while the scheduled
 * agent is registered; otherwise the tile is reset to a plain zero state. The public UpdateTile
 * checks registration, builds StandardTileData with a numbered background image, and passes it to
 * the private overload that writes it to the tile.
 */
using System;
using System.Linq;
using Microsoft.Phone.Scheduler;
using LansaLor.SMSManager.Data;
using Microsoft.Phone.Shell;
using System.Windows.Threading;
using System.Windows;

namespace LansaLor.SMSManager.Agent
{
    public static class LiveTiles
    {
        public static void UpdateTile()
        {
            if (IsAgentActive())
            {
                int dues = Actions.GetMessages().Count();

                // Count stays 0, so the tile shows no badge number; the count appears only through
                // the background image and the back text.
                StandardTileData data = new StandardTileData
                {
                    Title = SharedData.APPLICATION_NAME,
                    BackgroundImage = GetTileImage(dues),
                    Count = 0,
                    BackTitle = SharedData.APPLICATION_NAME,
                    BackContent = (dues == 0 ? "you have no due sms :)" : string.Format("you have {0} due sms!", dues)),
                };

                UpdateTile(data);
            }
            else
            {
                ResetTile();
            }
        }

        public static bool IsAgentActive()
        {
            return ScheduledActionService.Find(SharedData.AGENT_NAME) != null;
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
            // When ActiveTiles is empty, FirstOrDefault gives null and the data is dropped without
            // error.
            var tile = ShellTile.ActiveTiles.FirstOrDefault();
            if (tile != null)
            {
                tile.Update(data);
            }
        }

        /// <summary>
        /// A count outside 0..50 falls back to "00": 7 gives /tileimages/7.png, and 51 gives
        /// /tileimages/00.png.
        /// </summary>
        private static Uri GetTileImage(int number)
        {
            // 00.png until 50.png
            string file = string.Format("/tileimages/{0}.png", number >= 0 && number <= 50 ? number.ToString() : "00");
            return new Uri(file, UriKind.RelativeOrAbsolute);
        }

    }
}
