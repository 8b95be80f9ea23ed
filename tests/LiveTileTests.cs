/*
 * Checks that the primary tile follows the number of due messages, that is, unsent dated messages
 * up to one hour ahead. The tests drive this in three ways: through SetBackgroundAgent, by
 * invoking the agent directly, and by saving messages while the agent is registered. Each test
 * then reads back the data the Shell stub's tile was last given.
 */
using System;
using System.Linq;
using LansaLor.SMSManager.Business;
using Microsoft.Phone.Scheduler;
using Xunit;

namespace LansaLor.SMSManager.Tests
{
    public class LiveTileTests : AppTest
    {
        [Fact]
        public void SetBackgroundAgent_RegistersTheAgentWithTheDueCountOnTheTile_AndRemovesIt()
        {
            Save("in 10 minutes", DateTime.Now.AddMinutes(10), "555");

            LiveTiles.SetBackgroundAgent(true);
            // The second call must not fail, although the stub's Add throws for a name that is
            // already registered.
            LiveTiles.SetBackgroundAgent(true);

            Assert.NotNull(ScheduledActionService.Find(SharedData.AGENT_NAME));
            // Only the message ten minutes ahead exists, and it falls inside the one-hour window,
            // so the count is 1.
            Assert.Equal("you have 1 due sms!", Tile.BackContent);
            Assert.Equal("/tileimages/1.png", Tile.BackgroundImage.ToString());

            LiveTiles.SetBackgroundAgent(false);

            // Switching off unregisters the agent and resets the tile to its title, an empty back
            // and image 0.
            Assert.Null(ScheduledActionService.Find(SharedData.AGENT_NAME));
            Assert.Equal("SMS Manager", Tile.Title);
            Assert.Equal("", Tile.BackContent);
            Assert.Equal("/tileimages/0.png", Tile.BackgroundImage.ToString());
        }

        [Fact]
        public void ScheduledAgent_PutsTheDueCountOnTheTile_AndResetsItWhenNotRegistered()
        {
            var task = new PeriodicTask(SharedData.AGENT_NAME);
            ScheduledActionService.Add(task);
            new Agent.ScheduledAgent().Invoke(task);
            // With an empty database the agent shows the no-due text and image 0.
            Assert.Equal("you have no due sms :)", Tile.BackContent);
            Assert.Equal("/tileimages/0.png", Tile.BackgroundImage.ToString());

            ScheduledActionService.Remove(SharedData.AGENT_NAME);
            DateTime now = DateTime.Now;
            // Of these five, the count is 2: the overdue message and the one 30 minutes ahead.
            // Tomorrow's is beyond the hour, the undated one has no date, and the sent one is
            // excluded.
            Save("overdue", now.AddHours(-3), "555");
            Save("in 30 minutes", now.AddMinutes(30), "555");
            Save("tomorrow", now.AddDays(1), "555");
            Save("no date", null, "555");
            int sent = Save("sent", now.AddHours(-1), "555");
            // Output keeps the compose line out of the test's console.
            Output(() => Actions.SendMessage(sent));
            ScheduledActionService.Add(task);
            new Agent.ScheduledAgent().Invoke(task);
            Assert.Equal("SMS Manager", Tile.Title);
            Assert.Equal("you have 2 due sms!", Tile.BackContent);
            Assert.Equal("/tileimages/2.png", Tile.BackgroundImage.ToString());

            ScheduledActionService.Remove(SharedData.AGENT_NAME);
            // With the agent no longer registered, the same run resets the tile instead of
            // counting.
            new Agent.ScheduledAgent().Invoke(task);
            Assert.Equal("", Tile.BackContent);
            Assert.Equal("/tileimages/0.png", Tile.BackgroundImage.ToString());
        }

        [Fact]
        public void TileImage_NamesTheCountUpToFifty_And00Above()
        {
            // No agent run follows in this test, so each save must itself refresh the tile of the
            // registered agent.
            LiveTiles.SetBackgroundAgent(true);
            for (int i = 0; i < 50; i++)
            {
                Save("due", DateTime.Now, "555");
            }
            Assert.Equal("/tileimages/50.png", Tile.BackgroundImage.ToString());

            Save("due", DateTime.Now, "555");
            Assert.Equal("you have 51 due sms!", Tile.BackContent);
            // At 51 the text still shows the count, but the image name becomes 00.
            Assert.Equal("/tileimages/00.png", Tile.BackgroundImage.ToString());
        }
    }
}
