using System;
using DeadShell.Notifications;
using DeadShell.Notifications.NotificationProviders;
using UnityEngine;

namespace DeadShell
{
    // Отправляет локальные оповещения на устройство.
    public class NotificationManager
    {
        // Заголовок сообщения для оповещения.
        private static readonly string title;

        // Провайдер для посылки оповещений.
        private static readonly INotificationProvider notificationProvider;

        // Ключ параметра PlayerPrefs включения/выключения оповещений.
        private const string isOnPrefsKey = "NotificationManager.isEnabled";

        // Конструктор. Загружает все необходимые данные.
        static NotificationManager()
        {
            // Загружаем локализованный заголовок для локальных оповещений.
            title = Singleton<LocalizationManager>.Instance.Get("notification.title");

            // The Android provider is used on Android, the dummy on every other platform.
            notificationProvider = Application.platform == RuntimePlatform.Android ? new AndroidNotificationProvider() : new DummyNotificationProvider();
        }

        // Проверяет, включены ли оповещения в настройках игры.
        public static bool IsEnabled
        {
            // возвращает установленное значение из профиля пользователя
            get
            {
                // Notifications are on by default if the setting has never been saved.
                return PlayerPrefsExtra.GetBool(isOnPrefsKey, true);
            }
            // сохраняет значение в профиль пользователя; сбрасывает все оповещения при выключении.
            set
            {
                PlayerPrefsExtra.SetBool(isOnPrefsKey, value);
                if (!value)
                {
                    // Turning notifications off also cancels any already scheduled; turning them
                    // on does not reschedule anything.
                    CancelAllNotifications();
                }
            }
        }

        // Проверяет, поддерживаются ли продвинутые оповещения.
        public static bool CanSendAdvancedNotification
        {
            // возвращает значение из провайдера оповещений
            get
            {
                return notificationProvider.CanSendAdvancedNotifications;
            }
        }

        // Посылает простое оповещение с заголовком по умолчанию с заданной задержкой.
        public static void SendNotification(string messageKey, TimeSpan delay)
        {
            // When disabled, nothing is localized and nothing is sent.
            if (!IsEnabled)
            {
                return;
            }

            string message = Singleton<LocalizationManager>.Instance.Get(messageKey);

            notificationProvider.SendNotification(title, message, delay);
        }

        // Посылает повторяющееся простое оповещение с заголовком по умолчанию с заданной задержкой и интервалом повторных оповещений.
        public static void SendRepeatingNotification(string messageKey, TimeSpan delay, RepeatIntervals repeatInterval)
        {
            if (!IsEnabled)
            {
                return;
            }

            string message = Singleton<LocalizationManager>.Instance.Get(messageKey);

            notificationProvider.SendRepeatingNotification(title, message, delay, repeatInterval);
        }

        // Посылает продвинутое (с изображением и группой заголово) оповещение с заголовком по умолчанию с заданной задержкой, связанное с отдельным ресурсом.
        public static void SendAdvancedNotification(string messageKey, TimeSpan delay, string resourceFileName, string categoryId, int exploreTime)
        {
            if (!IsEnabled)
            {
                return;
            }

            string message = Singleton<LocalizationManager>.Instance.Get(messageKey);

            notificationProvider.SendAdvancedNotification(title, message, delay, resourceFileName, categoryId, exploreTime);
        }

        // Сбрасывает все посланные оповещения.
        public static void CancelAllNotifications()
        {
            notificationProvider.CancelAllNotifications();
        }
    }
}
