using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

using GameAnalyticsSDK;

#if UNITY_ANALYTICS
using UnityEngine.Analytics;
#endif

namespace TorteTo
{
    public class CustomCrossPromo : MonoBehaviour
    {
        static string platform;

        string url = null;
        static List<string> packages;
        static List<CustomSprite> promotionalSprites;

        static bool haltEverything;

        public string ApplicationPackage;
        public bool is3DGame;
        List<string> packageCheck;

        int currentPromotionIndex = -1;

        IEnumerator makeTextures()
        {
            for (int i = 0; i < packages.Count; i++)
            {
                if (is3DGame)
                {
                    url = "http://promo.example/games/CrossPromotion/" + platform + "/icons/" + packages[i] + ".png";
                }
                else
                {
                    url = "http://promo.example/games/CrossPromotion/2D/" + platform + "/icons/" + packages[i] + ".png";
                }
                log(url);
                Texture2D tex = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                WWW www = new WWW(url);
                yield return www;
                if (www.error != null)
                {
                    Debug.Log("Error .. " + www.error);
                    haltEverything = true;
                }
                else
                {
                    log("Done.." + tex.texelSize);
                    if (tex != null)
                    {
                        www.LoadImageIntoTexture(tex);
                        if (!ApplicationPackage.Equals(packages[i]))
                        {
                            promotionalSprites.Add(new CustomSprite(tex, packages[i]));
                        }
                    }
                }
                www.Dispose();
            }
            Debug.Log("Promotions" + promotionalSprites.Count);
            log("Packages::" + packages.Count);
            InvokeRepeating("verifyTextures", 3, 3);
        }

        IEnumerator start()
        {
            Debug.Log("CustomCrossPromoStarted..");
            platform = "Android";
            if (promotionalSprites == null)
                promotionalSprites = new List<CustomSprite>();
            
            packageCheck = new List<string>();
            if (promotionalSprites.Count == 0)
            {
                string URL = "";
                if (is3DGame)
                {
                    URL = "http://promo.example/games/CrossPromotion/" + platform + "/Settings/crossPromo.txt";
                }
                else
                {
                    URL = "http://promo.example/games/CrossPromotion/2D/" + platform + "/Settings/crossPromo.txt";
                }
                WWW w = new WWW(URL);
                yield return w;
                if (w.error != null)
                {
                    Debug.Log("Error .. " + w.error);
                    haltEverything = true;
                }
                else
                {
                    packages = new List<string>(w.text.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries));
                    if (packages.Count > 0)
                    {
                        StartCoroutine(makeTextures());
                    }
                }
            }
            else
            {
                InvokeRepeating("verifyTextures", 3, 3);
            }
        }

        void OnEnable()
        {
            StartCoroutine(start());
        }

        void OnDisable()
        {
            CancelInvoke("verifyTextures");
        }

        void verifyTextures()
        {
            try
            {
                if (currentPromotionIndex >= promotionalSprites.Count - 1) currentPromotionIndex = -1;
                currentPromotionIndex = currentPromotionIndex + 1;
                log(currentPromotionIndex + "");
                GetComponent<Image>().color = new Color(1, 1, 1, 1);
                GetComponent<Image>().sprite = promotionalSprites[currentPromotionIndex]._sprite;
                log("verifyTextures " + currentPromotionIndex + " SIZE" + promotionalSprites.Count);

                try
                {
                    StartCoroutine(updateImpressionsCounter());
                }
                catch (Exception)
                {
                }
            }
            catch (Exception ex)
            {
                Debug.Log("Error in verifyTextures:" + ex);
            }
        }

        void log(string msg)
        {
        }

        public void onClick()
        {
            // Nothing is shown before the first rotation tick.
            if (currentPromotionIndex < 0) return;
            try
            {
                StartCoroutine(updateClickCounter());
            }
            catch (Exception)
            {
            }
            Application.OpenURL("http://play.google.com/store/apps/details?id=" + promotionalSprites[currentPromotionIndex]._package);
            try
            {
                ConsoliPELDERIXUtills.logScreen("CustomCrossPromotionClicked");
            }
            catch (Exception)
            {
            }
        }

        IEnumerator updateClickCounter()
        {
            string s = "http://promo.example/ads_mgmt/controllers/set_ads_stats.php?package_id=" + promotionalSprites[currentPromotionIndex]._package + "&click=1&impression=0";
            log(s);
            WWW www = new WWW(s);
            yield return www;
        }

        IEnumerator updateImpressionsCounter()
        {
            if (!packageCheck.Contains(promotionalSprites[currentPromotionIndex]._package))
            {
                string s = "http://promo.example/ads_mgmt/controllers/set_ads_stats.php?package_id=" + promotionalSprites[currentPromotionIndex]._package + "&click=0&impression=1";
                log(s);
                WWW www = new WWW(s);
                packageCheck.Add(promotionalSprites[currentPromotionIndex]._package);
                yield return www;
            }
        }
    }

    class CustomSprite
    {
        public Sprite _sprite;
        public string _package;
        public CustomSprite(Texture2D tex, string package)
        {
            _sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            _package = package;
        }
    }
}
