/*
 * Shows the live-tile background agent switch and an About link. In the trial the switch is
 * disabled and the full-version text is shown. Toggling the switch turns the agent on or off and
 * updates the "On"/"Off" label.
 */
using LansaLor.SMSManager.Business;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace LansaLor.SMSManager.Pages
{
    public partial class SettingsPage : PhoneApplicationPage
    {
        #region Constructors
        public SettingsPage()
        {
            InitializeComponent();
            _liveTileSwitch.IsChecked = LiveTiles.IsAgentActive();
            // The current agent state is still shown in the trial, but it cannot be changed there.
            _liveTileSwitch.IsEnabled = !SharedData.IsTrial;
            _fullVersionTextBlock.Visibility = SharedData.IsTrial ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            DataContext = new BaseContext();
        }
        #endregion
        #region Events
        private void _liveTileSwitch_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // An unset IsChecked is treated as off, both for the agent and for the label.
            LiveTiles.SetBackgroundAgent(_liveTileSwitch.IsChecked ?? false);
            _liveTileStatusTextBlock.Text = (_liveTileSwitch.IsChecked ?? false) ? "On" : "Off";
        }

        private void _aboutButton_Click(object sender, System.EventArgs e)
        {
            Navigation.GoToAboutPage(this);
        }
        #endregion
    }
}
