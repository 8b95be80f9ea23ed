/*
 * Serves as a property-change-notifying base that fills in the application name and version from
 * SharedData on construction, and lets subclasses raise PropertyChanged by property name.
 */
using System.ComponentModel;

namespace LansaLor.SMSManager.Business
{
    public class BaseContext : INotifyPropertyChanged
    {
        public BaseContext()
        {
            ApplicationName = SharedData.APPLICATION_NAME;
            ApplicationVersion = SharedData.APPLICATION_VERSION;
        }

        public string ApplicationName { get; set; }

        public string ApplicationVersion { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when there are subscribers.
        /// </summary>
        protected void FirePropertyChanged(string propertyName)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
