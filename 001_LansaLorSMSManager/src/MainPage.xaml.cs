/*
 * Hosts a pivot of five message lists, each pivot item paired with a MessagesList control through
 * the _pages map. Loading the page or selecting a pivot item reloads the list for the current
 * item. Edit requests open the message page. Sends and confirmed deletes go through the business
 * actions, and then the current list is reloaded. The first load also starts activity logging and
 * a live tile update on background threads.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace LansaLor.SMSManager
{
    public partial class MainPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        /// <summary>
        /// Maps each pivot item to its list and is filled by PreparePages; every pivot item that
        /// can be selected must be a key, or the lookups throw.
        /// </summary>
        private Dictionary<Microsoft.Phone.Controls.PivotItem, Controls.MessagesList> _pages;

        public MainPage()
        {
            InitializeComponent();

            // Filled before the selection is set, so a selection change raised here can already
            // find its list.
            this.PreparePages();

            this._pagesPivot.SelectedItem = this._duePivotItem;
            this.Loaded += (s, e) =>
            {
                this.LoadData();
            };
        }

        private void _newMessageButton_Click(object sender, EventArgs e)
        {
            if (Business.Actions.ValidateTrial())
            {
                // Passes 0 as the message Id, whereas edits pass the Id of an existing message.
                Business.Navigation.GoToMessagePage(this, 0);
            }
            else
            {
                MessageBoxResult result = MessageBox.Show("You can only add 5 messsages in the trial mode, click OK to buy the full version",
                    "Trial Mode", MessageBoxButton.OKCancel);

                if (result == MessageBoxResult.OK)
                {
                    Common.Tasks.BuyFullVersion();
                }
            }
        }

        private void _aboutButton_Click(object sender, EventArgs e)
        {
            Business.Navigation.GoToAboutPage(this);
        }

        private void _pagesPivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Loads only the list for the newly selected item.
            _pages[(Microsoft.Phone.Controls.PivotItem)e.AddedItems[0]].Load();
        }

        private void _messagesList_MessageEditRequested(object sender, int messageId)
        {
            Business.Navigation.GoToMessagePage(this, messageId);
        }

        private void _messagesList_MessageDeleteRequested(object sender, int messageId)
        {
            MessageBoxResult result = MessageBox.Show("Do you really want to delete this message",
                "Delete confirmation", MessageBoxButton.OKCancel);

            if (result == MessageBoxResult.OK)
            {
                // Reloading afterwards refetches the current list, so the deleted message no
                // longer appears.
                Business.Actions.DeleteMessage(messageId);

                LoadData();
            }
        }

        private void _messagesList_MessageSendRequested(object sender, int messageId)
        {
            // The current list is reloaded right after the send, so its contents are fetched again
            // for its Mode.
            Business.Actions.SendMessage(messageId);

            LoadData();
        }

        private void PreparePages()
        {
            _pages = new Dictionary<Microsoft.Phone.Controls.PivotItem, Controls.MessagesList>();

            this._pages.Add(this._allPivotItem, this._allMessagesControl);
            this._pages.Add(this._duePivotItem, this._dueMessagesControl);
            this._pages.Add(this._nextPivotItem, this._nextMessagesControl);
            this._pages.Add(this._othersPivotItem, this._otherMessagesControl);
            this._pages.Add(this._sentPivotItem, this._sentMessagesControl);
        }

        private void LoadData()
        {
            if (this._pagesPivot != null &&
                this._pagesPivot.SelectedItem != null)
            {
                Controls.MessagesList messageList = _pages[(Microsoft.Phone.Controls.PivotItem)this._pagesPivot.SelectedItem];

                if (messageList != null)
                {
                    messageList.Load();
                }
            }

            // Runs only while FirstTime is set. Both tasks start on their own threads so the page
            // does not wait on them, and the flag is cleared at once so later loads skip them.
            if (Business.SharedData.FirstTime)
            {
                new System.Threading.Thread(
                    new ThreadStart(() =>
                            {
                                Common.Activity.Log(Common.ApplicationId.SMSManager, Business.SharedData.APPLICATION_VERSION);
                            })).Start();

                new System.Threading.Thread(new ThreadStart(Business.LiveTiles.UpdateTile)).Start();

                Business.SharedData.FirstTime = false;
            }
        }

        private void _settingsButton_Click(object sender, EventArgs e)
        {
            Business.Navigation.GoToSettingsPage(this);
        }
    }
}
