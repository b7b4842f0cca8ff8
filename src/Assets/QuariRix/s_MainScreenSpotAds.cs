/*
 * Shows on its SpriteRenderer the promo image for the entry SpotAdsManager has chosen, and hides
 * its own GameObject when nothing is chosen. Each enable asks the manager to pick again, redraws
 * at once, and then redraws on each later pick until disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class s_MainScreenSpotAds : MonoBehaviour {
    int NavigateURLIndex = 0;
    public Sprite LastHeroes;
    public Sprite ZombieCarnage;
    public Sprite ArcheryBlitz;

    void OnEnable()
    {
        // This runs before the subscription below, so the update event it raises does not reach
        // this object. The direct ChangeSpotAds call covers that first redraw.
        SpotAdsManager.Instance.DisplayIndexinScreen();

        SpotAdsManager.OnSpotAdsUpdate += SpotAdsManager_OnSpotAdsUpdate;
        ChangeSpotAds();
    }
    void Start () {
    }

    void SpotAdsManager_OnSpotAdsUpdate()
    {
        ChangeSpotAds();
    }

    void OnDisable()
    {
        SpotAdsManager.OnSpotAdsUpdate -= SpotAdsManager_OnSpotAdsUpdate;
    }

    void ChangeSpotAds()
    {
        NavigateURLIndex = SpotAdsManager.Instance.DisplaySpotAdIndex;
        if (NavigateURLIndex > -1)
        {
            // Only the first two names have their own sprite. Any other ApplicationName falls
            // through to the last sprite.
            if (SpotAdsManager.Instance.lstSpotAdsDisplay[NavigateURLIndex].ApplicationName == "LastHeroes")
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = LastHeroes;
            }
            else if (SpotAdsManager.Instance.lstSpotAdsDisplay[NavigateURLIndex].ApplicationName == "ZombieCarnage")
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = ZombieCarnage;
            }
            else
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = ArcheryBlitz;
            }
        }
        else
        {
            // Deactivating runs OnDisable, which removes the event subscription.
            this.gameObject.SetActive(false);
        }


    }
}
