/*
 * Wraps one stored message as a list item whose context menu turns edit, send and delete clicks
 * into events carrying the message's Id.
 */
using System.Windows;
using System.Windows.Controls;
using LansaLor.SMSManager.Data;

namespace LansaLor.SMSManager.Controls
{
    public partial class Message : UserControl
    {
        /// <summary>
        /// Kept alongside the DataContext so the click handlers can read the Id directly.
        /// </summary>
        private Data.Message _message;

        public event MessageSelectionHandler DeleteRequested;

        public event MessageSelectionHandler SendRequested;

        public event MessageSelectionHandler EditRequested;

        public Message()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The menu handlers read _message.Id, so only instances built with this constructor can
        /// raise their events.
        /// </summary>
        public Message(Data.Message message)
        {
            InitializeComponent();

            _message = message;

            DataContext = message;
        }

        private void _editMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (EditRequested != null)
            {
                EditRequested(this, this._message.Id);
            }
        }

        private void _sendMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (SendRequested != null)
            {
                SendRequested(this, this._message.Id);
            }
        }

        private void _deleteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (DeleteRequested != null)
            {
                DeleteRequested(this, this._message.Id);
            }
        }
    }
}
