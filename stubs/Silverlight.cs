// Stand-in of the Windows Phone 7.1 platform: the Silverlight types that the parts call. There is no
// UI thread, window or renderer: dispatched actions run at once, a message box prints its text and
// answers OK, a page's navigation only records where it went, and images only keep their bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        // The phone gives every process, the background agent's too, an application object.
        static Application()
        {
            new Application();
        }

        public Application()
        {
            Current = this;
            // The phone's theme resources for the dark theme, its default: the parts read only the
            // text of PhoneBackgroundColor, which is "#FF000000" on the phone.
            Resources = new Dictionary<object, object> { { "PhoneBackgroundColor", "#FF000000" } };
        }

        public static Application Current { get; private set; }

        public Dictionary<object, object> Resources { get; private set; }

#pragma warning disable 67 // raised by the phone's runtime, which isn't rebuilt
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
#pragma warning restore 67
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
    }

    public sealed class Deployment
    {
        private static readonly Deployment _current = new Deployment();
        private readonly Dispatcher _dispatcher = new Dispatcher();

        public static Deployment Current
        {
            get { return _current; }
        }

        public Dispatcher Dispatcher
        {
            get { return _dispatcher; }
        }
    }

    public enum MessageBoxButton
    {
        OKCancel
    }

    public enum MessageBoxResult
    {
        OK
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            Console.WriteLine(messageBoxText);
            return MessageBoxResult.OK;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("{0}: {1}", caption, messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Threading
{
    public sealed class Dispatcher
    {
        public void BeginInvoke(Action a)
        {
            a();
        }
    }
}

namespace System.Windows.Navigation
{
    public sealed class NavigationService
    {
        private readonly Stack<Uri> _backStack = new Stack<Uri>();

        public Uri Source { get; private set; }

        public bool CanGoBack
        {
            get { return _backStack.Count > 0; }
        }

        public bool Navigate(Uri source)
        {
            _backStack.Push(Source);
            Source = source;
            return true;
        }

        public void GoBack()
        {
            Source = _backStack.Pop();
        }
    }
}

namespace System.Windows.Controls
{
    public class Page
    {
        private readonly NavigationService _navigationService = new NavigationService();

        public NavigationService NavigationService
        {
            get { return _navigationService; }
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : System.Windows.Controls.Page
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage
    {
        internal byte[] Bytes { get; private set; }

        public void SetSource(Stream streamSource)
        {
            MemoryStream copy = new MemoryStream();
            streamSource.CopyTo(copy);
            Bytes = copy.ToArray();
        }
    }

    public class WriteableBitmap
    {
        private readonly byte[] _bytes;

        public WriteableBitmap(BitmapImage source)
        {
            _bytes = source.Bytes;
        }

        // Nothing is decoded, so the size is unknown.
        public int PixelWidth
        {
            get { return 0; }
        }

        public int PixelHeight
        {
            get { return 0; }
        }

        public void SaveJpeg(Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            targetStream.Write(_bytes, 0, _bytes.Length);
        }
    }
}
