/*
 * Displays one recipient with a theme-matched delete icon and a name that can be tapped to reveal
 * the number. A tap on the delete icon raises the instance Delete event with the bound Recipient.
 * A static DisplayNumber event is shared by all loaded contacts, so showing one number first
 * collapses the others.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using LansaLor.Common;
using LansaLor.SMSManager.Data;

namespace LansaLor.SMSManager.Controls
{
    public partial class Contact : UserControl
    {
        public event RecipientDeleteHandler Delete;
        public static event RecipientNumberDisplayHandler DisplayNumber;

        public Contact()
        {
            InitializeComponent();

            // Chooses the white icon on a dark theme and the black one otherwise, so the icon
            // contrasts with the background.
            string path = string.Format("/icons/delete_{0}.png", Helpers.IsDarkTheme ? "white" : "black");
            var deleteImageSource = new BitmapImage(new System.Uri(path, System.UriKind.Relative));
            this._deleteImage.Source = deleteImageSource;

            // Every loaded instance subscribes to the shared static event, so a tap on any contact
            // can collapse the numbers of all others; it leaves on unload, so the event holds no
            // discarded control.
            Loaded += (s, e) => Contact.DisplayNumber += new RecipientNumberDisplayHandler(Contact_DisplayNumber);
            Unloaded += (s, e) => Contact.DisplayNumber -= new RecipientNumberDisplayHandler(Contact_DisplayNumber);
        }

        private void Contact_DisplayNumber()
        {
            this.HideNumber();
        }

        private void _deleteImage_Tap(object sender, GestureEventArgs e)
        {
            // The DataContext must hold a Recipient; the cast throws for any other type.
            Recipient recipient = (Recipient)DataContext;
            if (Delete != null)
            {
                Delete(this, recipient);
            }
        }

        private void _nameTextBlock_Tap(object sender, GestureEventArgs e)
        {
            // When the number text equals the name there is nothing extra to reveal, so the tap is
            // ignored.
            if (this._numberTextBlock.Text != this._nameTextBlock.Text)
            {
                if (this._numberTextBlock.Visibility == Visibility.Collapsed)
                {
                    if (DisplayNumber != null)
                    {
                        // Raised before this control turns Visible: every subscribed contact, this
                        // one included, collapses its number, and then only this one is shown
                        // again.
                        DisplayNumber();
                    }

                    this._numberTextBlock.Visibility = Visibility.Visible;
                }
                else
                {
                    this._numberTextBlock.Visibility = Visibility.Collapsed;
                }
            }
        }

        public void HideNumber()
        {
            this._numberTextBlock.Visibility = Visibility.Collapsed;
        }
    }
}
