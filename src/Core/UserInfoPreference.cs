/*
 * Keeps the device ID and licence key, reads and writes them as a two-field JSON object, and asks
 * the server for licence status. SafeLoad comes first: it fills ID and LicenseKey, and falls back
 * to the anonymous ID whenever the file is missing or unreadable, or lacks either value.
 * LoadLicenseInfo then posts these values with the storage ID and language, and copies the reply
 * into the server fields. Save writes only ID and LicenseKey back.
 */
using System;
using System.Text;
using System.IO;
using Travis.IO;

namespace Selvotia.Core
{
    public class UserInfoPreference
    {
        public string ID; //装置ID
        public string LicenseKey;

        //以下はサーバとの通信で受け取り一時保存
        public bool ServerResponseOK;
        public string UserName;
        public string LicenseStatus; // Active , Expired
        public string LicenseExpireDate;
        public int LicenseCount; //ライセンス台数
        public JSONArray News; //{"url":...,"message":...}
        public string LatestVersionDate; //yyyy-MM-dd 配布物がこの日付よりも未来だったら最新ではない。
        public double rateUSDJPY;

        public const string ANONYMOUS_USER = "anonymous";

        public UserInfoPreference() {
        }

        public void SafeLoad(string path) {
            try {
                JSONObject jso = RuntimeUtil.SafeReadJSON(path);
                if (jso == null) {
                    ResetForAnonymouse();
                    return;
                }
                else {
                    ID = jso.optString("ID", ANONYMOUS_USER);
                    LicenseKey = jso.optString("LicenseKey", string.Empty);

                    // A missing ID already defaults to the anonymous ID, and an empty key also
                    // forces anonymous, so a real ID survives only together with a non-empty key.
                    if (string.IsNullOrEmpty(ID) || string.IsNullOrEmpty(LicenseKey)) {
                        ResetForAnonymouse();
                    }
                }

            }
            catch (Exception) {
                ResetForAnonymouse();
            }
        }

        /// <summary>
        /// Only ID changes and LicenseKey keeps whatever was loaded, so IsAnonymous, not an empty
        /// key, marks the anonymous state.
        /// </summary>
        void ResetForAnonymouse() {
            ID = ANONYMOUS_USER;
        }

        public bool IsAnonymous {
            get {
                return ID == ANONYMOUS_USER;
            }
        }

        public void LoadLicenseInfo() {
            try {
                string tmp;
                JSONObject jso = new JSONObject();
                jso.put("diskid", GEnv.Platform.Preferences.StorageID);
                jso.put("lang", GEnv.Platform.Preferences.Lang);
                jso.put("edition", "OSX");
                // Anonymous users send only disk ID, language and edition; user ID and key are
                // added only for a non-anonymous ID.
                if (!IsAnonymous) {
                    jso.put("userid", ID);
                    jso.put("licsenseKey", LicenseKey);
                    jso.put("launchcount", 1); //固定して意味無いか
                }
                
                JSONObject res = GEnv.Platform.SelvotiaServerPost("HelloSelvotia", jso, out tmp);

                if (res != null) {
                    LicenseStatus = res.optString("status", string.Empty);
                    UserName = res.optString("name", string.Empty);
                    LicenseCount = res.optInt("licenseCount", 0);
                    LicenseExpireDate = res.optString("licenseExpireDate", string.Empty);
                    News = res.optJSONArray("news");
                    LatestVersionDate = res.optString("latestVersionDate", string.Empty);
                    rateUSDJPY = res.optDouble("rateUSDJPY");
                    ServerResponseOK = true;
                }
                else {
                    ServerResponseOK = false;
                }
            }
            catch (Exception) {
                ServerResponseOK = false;
            }
        }




        /// <summary>
        /// Overwrites the file with a UTF-8 JSON object holding just ID and LicenseKey, the two
        /// keys SafeLoad reads back.
        /// </summary>
        public void Save(string path) {
            StreamWriter sw = new StreamWriter(GEnv.Platform.Preferences.UserInfoFilePath, false, Encoding.UTF8);
            JSONWriter jw = new JSONWriter(sw);

            jw.beginObject();
            jw.key("ID").value(ID);
            jw.key("LicenseKey").value(LicenseKey);
            jw.endObject();

            sw.Close();
        }
    }
}
