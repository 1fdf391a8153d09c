/*
 * Picks the platform's social network, logs the player in through the SDK and manages server news
 * articles. Init chooses Google Play on Android, Game Center on iPhone and Windows Live elsewhere,
 * then, outside premium builds, registers LoginCallBack and starts the login. A successful login
 * sets a static flag and syncs achievements. InitNews separately starts article loading, and
 * ServerArticlesInitCallBack enables ShowArticles once at least one article exists.
 */
using System;
using HeroCraftSDK.API;
using HeroCraftSDK.Extern.DataTypes;
using UnityEngine;

namespace DeadShell
{
    public class SocialManager : Singleton<SocialManager>
    {
        /// <summary>
        /// Static, so the login state is shared by all instances; nothing here resets it to false.
        /// </summary>
        private static bool isLogined = false;

        public event Action OnArticlesInitializated = delegate { };

        public SocialNetworks ActualSocialNetwork { get; private set; }
        
        public bool ArticlesAvailable { get; private set; }

        public void Init()
        {
            // Определяем устройство и соцсеть.
            if (Application.platform == RuntimePlatform.Android)
            {
                ActualSocialNetwork = SocialNetworks.GooglePlay;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                ActualSocialNetwork = SocialNetworks.GameCenter;
            }
            else
            {
                ActualSocialNetwork = SocialNetworks.WindowsLive;
            }

            // В премиуме соцсети и новости отключены.
            if (BuildConfiguration.Premium)
                return;

            // Готовим соцсеть
            SocialNetwork.SetLoginCB(LoginCallBack);
            // Premium builds return before this line, so isLogined stays false and no achievement
            // sync starts from here.
            SocialNetwork.Login(ActualSocialNetwork, null);
        }

        // Обработка новостей
        public void InitNews()
        {
            // Если на пользовательской платформе новости не доступны, то выходим сразу
            if (!ServerArticles.IsSupported(Channels.AS_PLATFORM))
            {
                Debug.LogError("SocialManager error: Server articles not supported via config.");

                // не инициализированны - недоступны
                ArticlesAvailable = false;

                return;
            }

            //Инициализируем новости
            ServerArticles.Init((int)Channels.AS_PLATFORM, ServerArticlesInitCallBack);
        }

        public void ShowArticles()
        {
            // Does nothing until ServerArticlesInitCallBack has reported at least one article.
            if (ArticlesAvailable)
            {
                ServerArticles.Show(Channels.AS_PLATFORM);
            }
        }

        #region Callbacks

        public void LoginCallBack(ErrorCodes error, byte[] tag)
        {
            if (error != ErrorCodes.NO_ERROR)
            {
                Debug.LogErrorFormat("!!! SocialManager error: Cannot login to network with id {0}.", ActualSocialNetwork);
            }
            else
            {
                isLogined = true;
                AchievManager.Instance.SyncAchievs();
            }
        }

        //Кол-во новостей инициализировано
        public void ServerArticlesInitCallBack(int channel, int Qty)
        {
            Debug.Log("ServerArticlesInitCallBack. channel = " + channel + " , Qty = " + Qty);

            // инициализированны - доступны
            ArticlesAvailable = Qty > 0;

            // Listeners are raised whether or not any articles arrived, so they should check
            // ArticlesAvailable.
            OnArticlesInitializated();
        }

        #endregion

        #region IS AND GET
        public bool IsLogined()
        {
            return SocialManager.isLogined;
        }
        #endregion
    }
}
