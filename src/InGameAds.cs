using UnityEngine;
using UnityEngine.UI;

public class InGameAds : MonoBehaviour {

    private static InGameAds _instance;

    public Canvas adsCanvas;
    public Text title;
    public Text descriptiveText;
    public Image promoImage;

    private const string adPrefix = "AD_";

    public GameAd[] ads;

    private GameAd currentAd;

    public static InGameAds Instance
    {
        get {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InGameAds>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
    }

    public void ShowAd()
    {
        if (UpdateAd())
        {
            adsCanvas.gameObject.SetActive(true);
        }
    }

    private bool UpdateAd()
    {
        bool adFound = false;

        // Checks first that some ad is neither excluded nor already opened. Without this, the
        // retry loop below would never end. An empty array also returns false.
        for (int i = 0; i < ads.Length; i++)
        {
            if (!ads[i].exclude && !PlayerPrefs.HasKey(adPrefix + ads[i].title))
            {
                adFound = true;
                break;
            }
        }

        if (!adFound)
        {
            return false;
        }
        

        // The integer Range excludes its upper bound, so every index can be drawn. Draws repeat
        // until an eligible ad comes up.
        currentAd = ads[UnityEngine.Random.Range(0, ads.Length)];
        while (currentAd.exclude || PlayerPrefs.HasKey(adPrefix + currentAd.title))
        {
            currentAd = ads[UnityEngine.Random.Range(0, ads.Length)];
        }

        promoImage.GetComponent<Image>().sprite = currentAd.image;
        title.text = currentAd.title;
        descriptiveText.text = currentAd.description;

        return true;
    }

    public void Dismiss()
    {
        adsCanvas.gameObject.SetActive(false);
    }

    public void OpenLink()
    {
        // The key is the prefix plus the title, so ads that share a title are marked opened
        // together.
        PlayerPrefs.SetInt(adPrefix + currentAd.title, 1);
        
        string link = currentAd.standAloneLink;

#if UNITY_ANDROID
        link = currentAd.androidLink;
#elif UNITY_IOS
        link = currentAd.iOSLink;
#endif

        Dismiss();
        Application.OpenURL(link);
    }

    [System.Serializable]
    public class GameAd
    {
        public string title;
        public string description;
        public Sprite image;

        public string androidLink;
        public string iOSLink;
        public string standAloneLink;

        public bool exclude;
    }
}
