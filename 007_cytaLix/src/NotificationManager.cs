using UnityEngine;
using UnityEngine.UI;

namespace cytaLix
{
    /// <summary>
    /// Shows a short message in its text for a few seconds.
    /// </summary>
    public class NotificationManager : Singleton<NotificationManager>
    {
        [SerializeField]
        private Text messageText;

        [SerializeField]
        private float showTime = 3f;

        private float hideTime;

        protected NotificationManager() { }

        public static void ShowMessage(string message)
        {
            var manager = Instance;
            manager.messageText.text = message;
            manager.messageText.gameObject.SetActive(true);
            manager.hideTime = Time.time + manager.showTime;
        }

        void Update()
        {
            if (Time.time > hideTime)
                messageText.gameObject.SetActive(false);
        }
    }
}
