/*
 * Shows the messages for one DisplayMode as a list of Message controls and re-raises their edit,
 * send and delete requests as its own events with the message Id. Load queues the rebuild on the
 * dispatcher. The rebuild fetches the messages for Mode, clears the list and adds a fresh control
 * for each message.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using LansaLor.SMSManager.Business;

namespace LansaLor.SMSManager.Controls
{
    public partial class MessagesList : UserControl
    {
        public event MessageSelectionHandler MessageEditRequested;

        public event MessageSelectionHandler MessageDeleteRequested;

        public event MessageSelectionHandler MessageSendRequested;

        public MessagesList()
        {
            InitializeComponent();
        }

        public void Load()
        {
            if (this.Dispatcher != null)
            {
                // BeginInvoke only queues the rebuild and returns, so the list changes after
                // Load's caller has finished.
                this.Dispatcher.BeginInvoke(new System.Action(loadRequiredData));
            }
        }

        private void fireMessageEdit(int messageId)
        {
            if (MessageEditRequested != null)
            {
                MessageEditRequested(this, messageId);
            }
        }

        private void fireMessageDelete(int messageId)
        {
            if (MessageDeleteRequested != null)
            {
                MessageDeleteRequested(this, messageId);
            }
        }

        private void fireMessageSend(int messageId)
        {
            if (MessageSendRequested != null)
            {
                MessageSendRequested(this, messageId);
            }
        }

        private void loadRequiredData()
        {
            IEnumerable<Data.Message> collection = Actions.GetMessages(this.Mode);
            
            this.DataContext = collection;
            // Cleared first so repeated loads replace the items instead of appending duplicates.
            this._messagesList.Items.Clear();

            foreach (Data.Message message in collection)
            {
                // Copied to a local so each handler below keeps the Id of its own message.
                int messageId = message.Id;

                Controls.Message messageControl = new Message(message);
                // A plain tap and the Edit menu item both lead to the same edit request.
                messageControl.Tap += (s, e) =>
                {
                    fireMessageEdit(messageId);
                };

                messageControl.DeleteRequested +=(s,e)=>
                {
                    fireMessageDelete(messageId);
                };

                messageControl.EditRequested += (s, e) =>
                {
                    fireMessageEdit(messageId);
                };

                messageControl.SendRequested += (s, e) =>
                {
                    fireMessageSend(messageId);
                };

                this._messagesList.Items.Add(messageControl);
            }
        }


        /// <summary>
        /// Must be set before the queued rebuild runs, since the rebuild passes it to
        /// Actions.GetMessages to choose which messages appear.
        /// </summary>
        public DisplayMode Mode { get; set; }
    }
}
