using UnityEngine;
using UnityEngine.UI;

namespace cytaLix
{
    /// <summary>
    /// Shows a short message for a few seconds.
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
            if (manager.messageText)
                manager.messageText.text = message;
            manager.hideTime = Time.time + manager.showTime;
            manager.gameObject.SetActive(true);
        }

        void Update()
        {
            if (Time.time > hideTime)
                gameObject.SetActive(false);
        }
    }
}
