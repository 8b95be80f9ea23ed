/*
 * Edits one SMS message: its text, an optional scheduled date and time, and its recipients. Each
 * time the page's Loaded event fires, Initialize chooses between two paths. On a fresh open, the
 * message is loaded from the data context by the "Id" query value. On a return from date or
 * recipient selection, the state is restored from SharedData. Before leaving for either selection,
 * the page sets a SharedData flag and copies its state there, because the flag is what makes the
 * next Loaded restore rather than reload. Save, send and delete pass the page's id, text and
 * recipient list to Actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using LansaLor.Common;
using LansaLor.SMSManager.Business;
using LansaLor.SMSManager.Data;

namespace LansaLor.SMSManager.Pages
{
    public partial class MessagePage : PhoneApplicationPage
    {
        #region Fields
        /// <summary>
        /// Id of the message being edited; 0 means a new message that has not been saved yet.
        /// </summary>
        int _id;
        List<Recipient> _recipients = new List<Recipient>();
        #endregion
        #region Constructors
        public MessagePage()
        {
            InitializeComponent();
            var bmp = new System.Windows.Media.Imaging.BitmapImage(new Uri(string.Format(
                "/icons/add_{0}.png", Common.Helpers.IsDarkTheme ? "white" : "black"), 
                UriKind.Relative));
            _addImage.Source = bmp;
            Loaded += (s, e) => Initialize();
        }
        #endregion
        #region Methods
        private void Initialize()
        {
            if (SharedData.IsSelectingDate || SharedData.IsSelectingRecipients)
            {
                // Coming back from the date picker or the recipients page, so the in-progress
                // edits kept in SharedData win over the stored message.
                LoadAppTempValues();
            }
            else
            {
                LoadData();
            }
        }

        private void LoadData()
        {
            const string ID_KEY = "Id";
            // Fields are cleared first so that a new or unknown message starts blank instead of
            // keeping values from an earlier visit.
            SetDefaultValues();

            var id = NavigationContext.QueryString.ContainsKey(ID_KEY) ? NavigationContext.QueryString[ID_KEY] : "";

            if (!string.IsNullOrEmpty(id))
            {
                var context = Business.Helpers.GetDataContext();
                // Ids are compared as lowercase strings, so the query value must be the integer's
                // plain text, e.g. "12" matches Id 12.
                var message = context.Messages.FirstOrDefault(m => m.Id.ToString().ToLower() == id.ToLower());
                if (message != null)
                {
                    _messageTextBox.Text = message.Text;
                    _dateSwitch.IsChecked = message.Date != null;
                    if (message.Date != null)
                    {
                        _datePicker.Value = message.Date.Value.Date;
                        _timePicker.Value = message.Date;
                    }
                    _recipientsLink.Content = string.Format(
                        "{0} recipients", message.Recipients.Count());
                    SetGlobalValues(message.Id, message.Recipients);
                }
                else SetGlobalValues(0, new List<Recipient>());
            }
            else SetGlobalValues(0, new List<Recipient>());
        }

        private void SetGlobalValues(int id, IEnumerable<Recipient> recipients)
        {
            _id = id;
            _recipients = recipients.ToList();
        }

        private void SetDefaultValues()
        {
            _messageTextBox.Text = "";
            _dateSwitch.IsChecked = false;
            _datePicker.IsEnabled = false;
            // Both pickers start at midnight today; the date picker stays disabled until the date
            // switch is turned on.
            _datePicker.Value = _timePicker.Value = DateTime.Now.Date;
        }

        private void SetAppTempValues()
        {
            SharedData.CurrentMessageText = _messageTextBox.Text;
            SharedData.CurrentMessageId = _id;
            SharedData.CurrentMessageRecipients = _recipients;
            SharedData.CurrentMessageDateStatus = _dateSwitch.IsChecked ?? false;
            SharedData.CurrentMessageDate = _datePicker.Value;
        }

        private void LoadAppTempValues()
        {
            // Only the return from the recipients page restores the date; after date selection the
            // picker already holds the newly chosen value, which this would overwrite.
            if (SharedData.IsSelectingRecipients)
            {
                _datePicker.Value = SharedData.CurrentMessageDate;
            }
            
            // Both flags are cleared so the next Loaded without a preceding selection loads from
            // the data context again.
            SharedData.IsSelectingDate = false;
            SharedData.IsSelectingRecipients = false;
            _messageTextBox.Text = SharedData.CurrentMessageText;
            _id = SharedData.CurrentMessageId;
            _recipients = SharedData.CurrentMessageRecipients;
            _dateSwitch.IsChecked = SharedData.CurrentMessageDateStatus;
            _recipientsLink.Content = string.Format("{0} recipients", _recipients.Count);
        }

        private void ToggleDateSwitch()
        {
            _timePicker.IsEnabled = _datePicker.IsEnabled = _dateSwitch.IsChecked ?? false;
        }

        private void EditRecipients()
        {
            // The flag and the SharedData copy must be set before navigating, since the recipients
            // page reads SharedData.CurrentMessageRecipients when it is constructed.
            SharedData.IsSelectingRecipients = true;
            SetAppTempValues();
            Navigation.GoToRecipientsPage(this, _id);
        }
        #endregion
        #region Events
        private void _saveButton_Click(object sender, System.EventArgs e)
        {
            var text = _messageTextBox.Text;
            // A date is saved only while the switch is on and the picker is enabled; otherwise
            // null is passed, leaving the message unscheduled.
            DateTime? date =
                _datePicker.IsEnabled && 
                _dateSwitch.IsChecked == true ? _datePicker.Value : null;
            if (date != null && _timePicker.IsEnabled && _timePicker.Value != null)
            {
                // Time of day keeps hours and minutes but drops seconds and their fractions, e.g.
                // 14:35:27.5 becomes 14:35:00 added to the chosen date.
                var time = new TimeSpan(_timePicker.Value.Value.Ticks - _timePicker.Value.Value.Date.Ticks)
                    .Subtract(new TimeSpan(_timePicker.Value.Value.Ticks % TimeSpan.TicksPerMinute));
                date = date.Value.Add(time);
            }

            Actions.SaveMessage(_id, text, date, _recipients);
            Navigation.GoBack(this);
        }

        private void _sendButton_Click(object sender, System.EventArgs e)
        {
            // Sends the current text and recipients as shown, whether or not they have been saved.
            Actions.SendMessage(_id, _messageTextBox.Text, _recipients);
        }

        private void _deleteButton_Click(object sender, System.EventArgs e)
        {
            var result = MessageBox.Show("Do you really want to delete this message", "Delete confirmation", MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                // An id of 0 has never been stored, so confirming only leaves the page.
                if(_id != 0)
                    Actions.DeleteMessage(_id);
                Navigation.GoBack(this);
            }
        }

        private void _dateSwitch_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            ToggleDateSwitch();
        }

        private void _recipientsLink_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            EditRecipients();
        }

        private void _datePicker_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Focus on the date picker precedes its own selection screen, so state is copied now
            // to survive the round trip.
            SharedData.IsSelectingDate = true;
            SetAppTempValues();
        }

        private void _addImage_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            EditRecipients();
        }
        #endregion
    }
}
