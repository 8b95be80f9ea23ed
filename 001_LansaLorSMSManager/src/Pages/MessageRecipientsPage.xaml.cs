/*
 * Edits the recipient list of the message open in MessagePage. The page starts from a copy of
 * SharedData.CurrentMessageRecipients. Numbers can be added by typing or by picking from the
 * phone's contacts, and entries can be removed through their delete event. Save writes the edited
 * list back to SharedData before going back, while Close goes back and leaves the shared list
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using LansaLor.Common;
using LansaLor.SMSManager.Business;
using LansaLor.SMSManager.Data;
using System.Windows.Threading;

namespace LansaLor.SMSManager.Pages
{
    public partial class MessageRecipientsPage : PhoneApplicationPage
    {
        #region Fields
        List<Recipient> _recipients;
        #endregion
        #region Constructors
        public MessageRecipientsPage()
        {
            InitializeComponent();
            // A new list holding the same Recipient objects, so adds and removals here do not
            // touch the shared list until Save.
            _recipients = SharedData.CurrentMessageRecipients.Select(r => r).ToList();
            
            var bmp = new System.Windows.Media.Imaging.BitmapImage(new Uri(string.Format(
                "/icons/add_{0}.png", Common.Helpers.IsDarkTheme ? "white" : "black"),
                UriKind.Relative));
            _writeNumberImage.Source = bmp;
            _fromContactsImage.Source = bmp;

            Loaded += (s, e) => UpdateData();
        }
        #endregion
        #region Events
        private void _closeButton_Click(object sender, System.EventArgs e)
        {
            Navigation.GoBack(this);
        }

        private void _saveButton_Click(object sender, System.EventArgs e)
        {
            SaveRecipients();
            Navigation.GoBack(this);
        }

        private void _fromContactsLink_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SelectFromContacts();
        }

        private void task_Completed(object sender, PhoneNumberResult e)
        {
            // A cancelled contact chooser adds nothing.
            if (e.TaskResult == TaskResult.OK)
            {
                AddNumber(e.DisplayName, e.PhoneNumber);
            }
        }

        private void _fromContactsImage_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            SelectFromContacts();
        }

        private void _writeNumberImage_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            WriteNewNumber();
        }

        private void _writeNumberLink_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            WriteNewNumber();
        }

        private void _addNumberButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AddNumber();
        }

        private void _numberTextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                AddNumber();
            }
        }

        private void _contact_Delete(object sender, Recipient recipient)
        {
            var index = -1;

            for (var i = 0; i < _recipients.Count; i++)
            {
                // Both TempId and Id must match, so typed entries are told apart by TempId and
                // stored ones by Id; only the first match is removed.
                if (_recipients[i].TempId == recipient.TempId &&
                    _recipients[i].Id == recipient.Id)
                {
                    index = i;
                    break;
                }
            }

            if (index != -1)
            {
                _recipients.RemoveAt(index);
                UpdateData();
            }
        }
        #endregion
        #region Methods
        private void SelectFromContacts()
        {
            var task = new PhoneNumberChooserTask();
            task.Completed += task_Completed;
            task.Show();
        }

        private void SaveRecipients()
        {
            SharedData.CurrentMessageRecipients = _recipients;
        }

        private void AddNumber()
        {
            if (!string.IsNullOrEmpty(_numberTextBox.Text))
            {
                // A typed entry uses the same text as both name and number.
                AddNumber(_numberTextBox.Text, _numberTextBox.Text);
            }
            // Runs even when nothing was typed: the box is cleared and the entry grid is toggled,
            // collapsing it if it was shown.
            _numberTextBox.Text = "";
            WriteNewNumber();
        }

        private void AddNumber(string name, string number)
        {
            var recipient = new Recipient {
                Name = name,
                Number = number,
                TempId = DateTime.Now.Ticks
            };
            _recipients.Add(recipient);
            UpdateData();
        }

        private void UpdateData()
        {
            // Resetting to null first forces the list box to rebind, because assigning the same
            // List instance again would not refresh it.
            _recipientsListBox.DataContext = null;
            _recipientsListBox.DataContext = _recipients;
        }

        private void WriteNewNumber()
        {
            _writeNumberGrid.Visibility = _writeNumberGrid.Visibility == Visibility.Visible ?
                Visibility.Collapsed :
                Visibility.Visible;
        }
        #endregion
    }
}
