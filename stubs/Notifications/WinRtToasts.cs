// Stand-in for the WinRT toast API (Windows.UI.Notifications, Windows.Data.Xml.Dom,
// Windows.Foundation) that zalviNex calls. There is no Windows shell here: a toast that is shown
// is printed as its XML on standard output, and hiding one prints its tag.
using System;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.Data.Xml.Dom
{
    public class XmlDocument
    {
        private readonly System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

        public void LoadXml(string xml) => doc.LoadXml(xml);

        public string GetXml() => doc.OuterXml;
    }
}

namespace Windows.UI.Notifications
{
    using Windows.Data.Xml.Dom;

    public enum ToastDismissalReason { UserCanceled, ApplicationHidden, TimedOut }

    public class ToastDismissedEventArgs : EventArgs
    {
        public ToastDismissalReason Reason { get; set; }
    }

    public class ToastNotification
    {
        public ToastNotification(XmlDocument content) { Content = content; }

        public XmlDocument Content { get; }
        public string Tag { get; set; }
        public string Group { get; set; }

        public event Windows.Foundation.TypedEventHandler<ToastNotification, ToastDismissedEventArgs> Dismissed;
    }

    public class ToastNotifier
    {
        public void Show(ToastNotification notification)
        {
            Console.WriteLine("toast {0}/{1}: {2}", notification.Group, notification.Tag, notification.Content.GetXml());
        }

        public void Hide(ToastNotification notification)
        {
            Console.WriteLine("toast hidden {0}/{1}", notification.Group, notification.Tag);
        }
    }

    public static class ToastNotificationManager
    {
        public static ToastNotifier CreateToastNotifier() => new ToastNotifier();
    }
}
