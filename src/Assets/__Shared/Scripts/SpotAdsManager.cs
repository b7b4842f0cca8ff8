/*
 * Holds the list of promoted apps and picks one at random to display. Awake keeps the first
 * instance in the static Instance field and destroys later copies. Start builds three entries and
 * makes a first pick. DisplayIndexinScreen hides any entry whose PlayerPrefs flag is 1 and stores
 * the chosen list position in DisplaySpotAdIndex, or -1 when none remain. It then raises
 * OnSpotAdsUpdate, which s_MainScreenSpotAds uses to redraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpotAdsManager : MonoBehaviour
{

    public static SpotAdsManager Instance;
    public static event Action OnSpotAdsUpdate;

    [HideInInspector]
    public List<SpotAdsClass> lstSpotAdsDisplay;

    [HideInInspector]
    public int DisplaySpotAdIndex = -1;

    private void OnEnable()
    { }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void init()
    {
        // Resets two banner flags in PlayerPrefs to 0. Nothing in this class reads them.
        PlayerPrefs.SetInt("ShowSpotAdBanner", 0);
        PlayerPrefs.SetInt("ShowSpotAdBannerLifeController", 0);
    }

    /// <summary>
    /// One promoted app: a display name, one store identifier per platform and two flags. The
    /// constructor marks every entry as not installed and displayable.
    /// </summary>
    public class SpotAdsClass
    {
        public string ApplicationName
        {
            get;
            set;
        }

        public string ApplicationPackageName
        {
            get;
            set;
        }

        public string GooglePackageName
        {
            get;
            set;
        }

        public string IOSPackageName
        {
            get;
            set;
        }

        public string AmazonPackageName
        {
            get;
            set;
        }

        public string SamsungPackageName
        {
            get;
            set;
        }

        public bool isApplicationInstall
        {
            get;
            set;
        }

        public bool isDisplayApplication
        {
            get;
            set;
        }

        public SpotAdsClass(string _ApplicationName, string _PackageName, string _GooglePackageName,
                        string _iosPackagename, string _amazonPackageName, string _samsungPackageName)
        {
            this.ApplicationName = _ApplicationName;
            this.ApplicationPackageName = _PackageName;
            this.GooglePackageName = _GooglePackageName;
            this.IOSPackageName = _iosPackagename;
            this.AmazonPackageName = _amazonPackageName;
            this.SamsungPackageName = _samsungPackageName;
            this.isApplicationInstall = false;
            this.isDisplayApplication = true;
        }
    }

    void Start()
    {
        lstSpotAdsDisplay = new List<SpotAdsClass>();
        lstSpotAdsDisplay.Add(new SpotAdsClass("LastHeroes", "com.lannolin.lastheroes", "com.lannolin.lastheroes&referrer=utm_source%3Dspotad%26utm_campaign%3Dzombieragdoll", "id776824213", "com.lannolin.lastheroes", "com.lannolin.ice.cream.paradise.match3"));
        lstSpotAdsDisplay.Add(new SpotAdsClass("ArcheryBlitz", "com.lannolin.archeryblitz1", "com.lannolin.archeryblitz1&referrer=utm_source%3Dspotad%26utm_campaign%3Dzombieragdoll", "id898746846", "com.lannolin.archeryblitz", "com.lannolin.match3_balloon_puzzle_game"));
        lstSpotAdsDisplay.Add(new SpotAdsClass("ZombieCarnage", "com.lannolin.zombiecarnage", "com.lannolin.zombiecarnage&referrer=utm_source%3Dspotad%26utm_campaign%3Dzombieragdoll", "id737285990", "com.lannolin.zombiecarnage", "com.lannolin.match3_balloon_puzzle_game"));

        DisplaySpotAdIndex = -1;

        // The list was just filled with three entries, so this first pick runs and fires
        // OnSpotAdsUpdate.
        if (lstSpotAdsDisplay.Count > 0)
            DisplayIndexinScreen();
    }

    public void DisplayIndexinScreen(bool isResponse = true)
    {
        for (int i = 0; i < lstSpotAdsDisplay.Count; i++)
        {
            // GetInt returns 0 for a missing key, so only a stored 1 hides an entry. Nothing here
            // sets isDisplayApplication back to true, so a hidden entry stays hidden for the life
            // of this list.
            if (PlayerPrefs.GetInt("SpotAds_" + lstSpotAdsDisplay[i].ApplicationName) == 1)
            {
                lstSpotAdsDisplay[i].isDisplayApplication = false;
            }
        }

        DisplaySpotAdIndex = -1;
        List<SpotAdsClass> shown = lstSpotAdsDisplay.FindAll(a => a.isDisplayApplication);

        if (shown.Count > 0)
            DisplaySpotAdIndex = lstSpotAdsDisplay.IndexOf(shown[UnityEngine.Random.Range(0, shown.Count)]);

        // Passing false updates DisplaySpotAdIndex without notifying listeners.
        if (isResponse)
            if (OnSpotAdsUpdate != null) OnSpotAdsUpdate();
    }
}
