/*
 * Loads a tab-separated translation table from a Resources text asset into one dictionary per
 * language, chooses the active language and answers key lookups from it. The constructor first
 * picks a language from the device's system language and fills db through LoadDB. LoadCurrentLang
 * then replaces that language with the one stored in PlayerPrefs and applies it through
 * ChangeLang. ChangeLang swaps currentDict, raises OnLangChanged and saves the choice, so every
 * switch is persisted. db must be filled before LoadCurrentLang runs, because ChangeLang indexes
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DeadShell
{
	public class LocalizationManager : Singleton<LocalizationManager>
	{
        // БД переводов (для всех языков).
		private Dictionary<Lang, Dictionary<string, string>> db;

        // Текучий перечень языковой локализации.
        private Lang currentLang;

        // Текущий список переводов (активного языка).
        private Dictionary< string, string> currentDict;

        // Событие изменения языка.
        public event System.Action OnLangChanged = delegate {};

        /// <summary>
        /// The byte values are what Save writes to PlayerPrefs. Each value plus one is also the
        /// file column holding that language, from English in column 1 to Portuguese in column 7.
        /// </summary>
        public enum Lang : byte
        {
            English = 0,
            Russian = 1,
            German = 2,
            French = 3,
            Italian = 4,
            Spanish = 5,
            Portuguese = 6,
        }

        // Конструктор, вызывается при первом обращении к объекту - загрузка перевода.
		public LocalizationManager()
		{
            // установка текущего языка по-умолчанию

            // Получаем системный язык. Английский - по умолчанию.
            if (Application.systemLanguage == SystemLanguage.Russian) 
            {
                // currentLang starts as English, the enum's zero value, so a system language not
                // tested here keeps English. The checks exclude each other, so at most one
                // assignment runs.
                currentLang = Lang.Russian;
            }

            if (Application.systemLanguage == SystemLanguage.German) 
            {
                currentLang = Lang.German;
            }

            if (Application.systemLanguage == SystemLanguage.French) 
            {
                currentLang = Lang.French;
            }

            if (Application.systemLanguage == SystemLanguage.Italian) 
            {
                currentLang = Lang.Italian;
            }

            if (Application.systemLanguage == SystemLanguage.Spanish) 
            {
                currentLang = Lang.Spanish;
            }

            if (Application.systemLanguage == SystemLanguage.Portuguese) 
            {
                currentLang = Lang.Portuguese;
            }

			db = new Dictionary<Lang, Dictionary<string, string>>();
            // LoadDB must run before LoadCurrentLang, since ChangeLang reads db[currentLang].
            LoadDB();
            LoadCurrentLang();
		}

		#region Get

		public Lang CurrentLang
		{
			get
			{
				return currentLang;
			}
		}

		#endregion

		#region Validation

        // Смена языка.
        public void ChangeLang(Lang newLang)
        {
            currentLang = newLang;
            // Replacing currentDict before raising the event means listeners of OnLangChanged
            // already get the new language from Get.
            currentDict = db[currentLang];
            OnLangChanged();
            Save();
        }

		// Возвращает перевод из БД.
		// Вернет ключ, если перевода нет.
		public string Get(string key)
		{
            string outVal;

			if (currentDict.TryGetValue(key, out outVal))
			{
				return outVal;
			}

            Debug.LogError(string.Format("LocalizationManager error: key '{0}' not found.", key));
			// A missing key is logged and the key itself is returned, so the caller shows the raw
			// key instead of failing.
			return key;
		}

        // Сохранение текущей локализации.
        private void Save()
        {
            PlayerPrefs.SetInt("LocalizationManager.currentLang", (byte)currentLang);
        }

        //Загрузка выбранной локализации.
        private void LoadCurrentLang()
        {
            // If no language was saved, the system-derived currentLang passes through as the
            // default, and ChangeLang then saves it.
            Lang lang = (Lang)(byte)PlayerPrefs.GetInt("LocalizationManager.currentLang", (byte)currentLang);
            ChangeLang(lang);
        }

		#endregion

		#region LoadDBMethods

		private void LoadDB()
		{
            // Загружаем из файла с текстом локализации
            db.Clear();

			TextAsset locaFileObject = Resources.Load("localization") as TextAsset;

			if (locaFileObject == null)
			{
                Debug.LogError("LocalizationManager error: Cannot open localization file.");
				return;
			}

            // Each non-empty line is one key; empty lines, including the one left after a trailing
            // newline, are skipped below.
            string[] lines = locaFileObject.text.Split('\n');
            
            db.Add(Lang.English, new Dictionary<string, string>());
            db.Add(Lang.Russian, new Dictionary<string, string>());
            db.Add(Lang.German, new Dictionary<string, string>());
            db.Add(Lang.French, new Dictionary<string, string>());
            db.Add(Lang.Italian, new Dictionary<string, string>());
            db.Add(Lang.Spanish, new Dictionary<string, string>());
            db.Add(Lang.Portuguese, new Dictionary<string, string>());

            // Формат бд локализации:
            //
            // Ключ_перевода<таб>текст_на_англе<таб>текст_на_русском<таб>...
            // raid.title 	Raid {0}	Рейд {0}
            foreach (string line in lines)
            {
                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }

                // Every line needs at least eight tab-separated columns, the key plus seven
                // translations, or the indexing below throws. A key repeated in the file makes
                // Dictionary.Add throw.
                string[] columns = line.Split('\t');
                db[Lang.English].Add(columns[0], columns[1]);
                db[Lang.Russian].Add(columns[0], columns[2]);
                db[Lang.German].Add(columns[0], columns[3]);
                db[Lang.French].Add(columns[0], columns[4]);
                db[Lang.Italian].Add(columns[0], columns[5]);
                db[Lang.Spanish].Add(columns[0], columns[6]);
                db[Lang.Portuguese].Add(columns[0], columns[7]);
            }
		}
		#endregion 
	}
}
