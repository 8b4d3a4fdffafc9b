/*
 * Rotates a news line on a UI panel. Start caches the shared array of JSON feed strings from
 * data_provider and, unless the host is being set up automatically, starts ShowFeed after one
 * second. Each ShowFeed call parses the current non-empty entry into the title and body texts. It
 * then moves the index past that entry and past any empty entries after it, and schedules itself
 * again, so the feed loops through the array indefinitely.
 */
using UnityEngine;
using UnityEngine.UI;

public class Feed : MonoBehaviour
{
	 StoreDataForLocalPlayer StoreDataForLocalPlayerCs;
    Text FeedType;
    Text FeedText;
    int currentFeed;
    int FeedLengh;
    Animator FeedTextAnimator;
    bool Is_In,is_Out;
    float ShowFeedDelay;
    int SkipCount;
    FeedData FeedInfo;

    // Use this for initialization
    void Start( ) {
    	 currentFeed = 0;
        StoreDataForLocalPlayerCs = GameObject.Find("data_provider").GetComponent<StoreDataForLocalPlayer>( ); 
        // The length is read once here, and ShowFeed needs at least one entry in the array.
        FeedLengh = StoreDataForLocalPlayerCs.FeedsJsonDataArrays.Length;
        FeedText = transform.Find("Text").GetComponent<Text>( );
        FeedType = transform.Find("TitlePanel/Text").GetComponent<Text>( );
        FeedTextAnimator = FeedText.GetComponent<Animator>( );
        
        // This value is squared when rescheduling, so 5 × 5 gives 25 seconds between entries.
        ShowFeedDelay = 5.0f;
        if(!ConnectionInfo.AutoSetupHost)
        Invoke("ShowFeed",1f);
    }
    
    void ShowFeed( ) {
        SkipCount = 0;
        FeedText.color = new Color(FeedText.color.r,FeedText.color.g,FeedText.color.b,0);
        if(currentFeed >= FeedLengh) {
            currentFeed = 0;
        }
        // Shows the current entry when it is not empty.
        if(StoreDataForLocalPlayerCs.FeedsJsonDataArrays[currentFeed].Length > 0) {
            if(StoreDataForLocalPlayerCs.FeedsJsonDataArrays[currentFeed] != string.Empty) {
                FeedInfo = JsonUtility.FromJson<FeedData>(StoreDataForLocalPlayerCs.FeedsJsonDataArrays[currentFeed]);
                FeedType.text = string.Empty + FeedInfo.type;
                FeedText.text = string.Empty + FeedInfo.text;
                Is_In = true;
                currentFeed ++;
            }
        }
        // Skips at most 50 empty entries per call and stops at the end of the array; wrapping back
        // to 0 is left to the next call.
        while (currentFeed < FeedLengh && StoreDataForLocalPlayerCs.FeedsJsonDataArrays[currentFeed] == string.Empty && SkipCount < 50) {
            SkipCount ++;
            currentFeed ++;
        }
        // The next entry is scheduled also when this one was empty.
        Invoke("ShowFeed",ShowFeedDelay * ShowFeedDelay);

    }
   }
