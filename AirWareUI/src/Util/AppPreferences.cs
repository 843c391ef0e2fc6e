/*
 * Stores the selected model slot number, a cache flag and a user name in one private Android
 * shared-preferences file. Reads go through the preferences object and writes through the single
 * editor created in the constructor. Every setter commits at once, so a value is stored before the
 * setter returns.
 */
using Android.Content;

namespace AirWare.UI.Util
{
    public class AppPreferences
    {
        private static string MODEL_SLOT_NO = "MODEL_SLOT_NO";
        private ISharedPreferences nameSharedPrefs;
        private ISharedPreferencesEditor namePrefsEditor;
        private Context mContext;
        private static string SHARED_PREFRENCE_NAME = "SELECTED_MODEL_SLOT_NUMBER";
        private static string ISCacheCleared="IsCacheCleared";
        private static string USER_NAME = "UserName";
		public static AppPreferences _appPrefererence { get; set; }
        public AppPreferences(Context context)
        {
            this.mContext = context;
            // Preferences and editor are fetched once per instance; every AppPreferences built
            // with any context opens the same named file.
            nameSharedPrefs = mContext.GetSharedPreferences(SHARED_PREFRENCE_NAME, FileCreationMode.Private);
            namePrefsEditor = nameSharedPrefs.Edit();
        }

        public void SaveSeletedModelSlotNumber(int slotnumber)
        {
            namePrefsEditor.PutInt(MODEL_SLOT_NO, slotnumber);
            namePrefsEditor.Commit();
        }

        public int GetSeletedModelSlotNumber()
        {
            // Falls back to slot 1 when nothing has been saved, including right after
            // ResetPreferences.
            return nameSharedPrefs.GetInt(MODEL_SLOT_NO, 1);
        }

        public bool IsCacheCleared() {
            // Reads true until SetCacheCleared has stored false; ResetPreferences removes the key,
            // so it reads true again.
            return nameSharedPrefs.GetBoolean(ISCacheCleared, true);
        }

        public void SetCacheCleared() {
            namePrefsEditor.PutBoolean(ISCacheCleared, false);
            namePrefsEditor.Commit();
        }

        public string GetUserName() {
            return nameSharedPrefs.GetString(USER_NAME,"");
        }
        public void SetUserName(string userName) {
            namePrefsEditor.PutString(USER_NAME, userName);
            namePrefsEditor.Commit();
        }

        /// <summary>
        /// Removes all three keys in one commit, so the getters return their defaults again: slot
        /// 1, cache flag true and an empty user name.
        /// </summary>
        public void ResetPreferences() {
            namePrefsEditor.Remove(MODEL_SLOT_NO);
            namePrefsEditor.Remove(USER_NAME);
            namePrefsEditor.Remove(ISCacheCleared);
            namePrefsEditor.Commit();
        }


    }
}
