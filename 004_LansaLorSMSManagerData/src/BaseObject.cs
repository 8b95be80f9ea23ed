/*
 * Gives subclasses one helper that raises PropertyChanged for a given property name, and only when
 * a handler is attached.
 */
using System.ComponentModel;

namespace LansaLor.SMSManager.Data
{
    public class BaseObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
