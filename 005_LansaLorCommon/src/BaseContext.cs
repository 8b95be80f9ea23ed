/*
 * Provides a bindable object that exposes the application name and version copied from Shared when
 * it is created.
 */
using System.ComponentModel;
using Microsoft.Phone.Controls;
using System.Windows.Controls;

namespace LansaLor.Common
{
    /// <summary>
    /// Inherit from this class when you need a DataContext to bind to the About Page stuff
    /// </summary>
    public class BaseContext : INotifyPropertyChanged
    {
        #region Private Fields

        private string _applicationName;
        private string _applicationVersion;

        #endregion

        /// <summary>
        /// The values are copied once, so Shared.ApplicationName and ApplicationVersion must be set
        /// before construction; later changes to Shared do not show up here.
        /// </summary>
        public BaseContext()
        {
            ApplicationName = Shared.ApplicationName;
            ApplicationVersion = Shared.ApplicationVersion;
        }

        #region Public Properties

        public string ApplicationName
        {
            get { return _applicationName; }
            // The setter does not raise PropertyChanged, so bindings only see the value present
            // when they first read it.
            set
            {
                _applicationName = value;
            }
        }

        public string ApplicationVersion
        {
            get { return _applicationVersion; }
            set
            {
                _applicationVersion = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Lets derived classes notify bindings. The event is raised only when at least one handler
        /// is attached.
        /// </summary>
        protected void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
