/*
 * On start, keeps its object alive across scene loads and records the platform. Unless a stored
 * flag marks an earlier success, it obtains an identifier and sends it once in a GET request built
 * from a URL template, the CID field and the platform. On Android and iOS the identifier comes
 * from the advertising-ID request and is sent only when tracking is enabled and no error came
 * back. Elsewhere the device unique identifier is sent. Network errors restart the send a limited
 * number of times, and the object destroys itself once sending ends without a further retry.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Marketing
{

    public class AdvertisingHelper : MonoBehaviour
    {

        public bool showLog = true;

        public int CID;

        /// <summary>
        /// The placeholders take the identifier, CID and platform in that order, as filled in by
        /// SendData.
        /// </summary>
        private string serviceUrlFormat = "https://api.tracking-service.example?action=idfa&adid={0}&cid={1}&platform={2}";
        private string prefKey = "advertisingTracked";
        
        private string platform;

        private void Start()
        {
            DontDestroyOnLoad(gameObject);
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    platform = "android";
                    break;
                case RuntimePlatform.IPhonePlayer:
                    platform = "ios";
                    break;
                default:
                    platform = "other";
                    break;
            }
            // Any non-empty stored value counts as already sent; SendData stores "done" only after
            // a reply starting with "success:".
            string trackId = PlayerPrefs.GetString(prefKey, string.Empty);
            if (!string.IsNullOrEmpty(trackId))
            {
                ShowLog("Data has been sent");
                Destroy(gameObject);
            }
            else
            {
                CollectData();
            }
        }

        public void CollectData()
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.RequestAdvertisingIdentifierAsync(RequestAdsIdCallback);
            }
            else
            {
                // On non-mobile platforms this overwrites any CID set in the inspector.
                CID = 1;
                StartCoroutine(SendData(SystemInfo.deviceUniqueIdentifier));
            }
        }

        private void RequestAdsIdCallback(string advertisingId, bool trackingEnabled, string errorMsg)
        {
            if (trackingEnabled && string.IsNullOrEmpty(errorMsg) && !string.IsNullOrEmpty(advertisingId))
            {
                StartCoroutine(SendData(advertisingId));
            }
        }

        /// <summary>
        /// With the default of 3, a lasting error runs four requests (retryCount 3, 2, 1, 0); the
        /// one seeing 0 stops retrying and destroys the object.
        /// </summary>
        IEnumerator SendData(string advertisingId, int retryCount = 3)
        {
            bool retry = false;
            string requestUri = string.Format(serviceUrlFormat, advertisingId, CID, platform);

            UnityWebRequest www = UnityWebRequest.Get(requestUri);
            yield return www.Send();

            ShowLog(advertisingId + " - " + www.downloadHandler.text);
            if (!www.isError)
            {
                retry = false;
                // Any other reply still ends with the object destroyed but no flag stored, so the
                // next launch sends again.
                if (www.downloadHandler.text.StartsWith("success:"))
                {
                    PlayerPrefs.SetString(prefKey, "done");
                }
            }
            else
            {
                if (retryCount > 0)
                {
                    // Each retry is a new coroutine, and this one ends without destroying the
                    // object, so only the latest attempt destroys it.
                    retry = true;
                    retryCount--;
                    ShowLog("Send failed, retry: " + retryCount);
                    StartCoroutine(SendData(advertisingId, retryCount));
                }
                else
                {
                    retry = false;
                }
            }
            www.Dispose();
            if (!retry)
            {
                Destroy(gameObject);
            }
        }

        private void ShowLog(string msg)
        {
            if (showLog)
            {
                Debug.Log("[ADS]:" + msg);
            }
        }
    }

}
