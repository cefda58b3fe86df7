/*
 * Holds shared tuning values edited as a ScriptableObject asset; NotificationManager reads it
 * through SdbInstance, and the InfoBox attributes only group fields in the Odin Inspector.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using FENLEVIA.BoomThrow.Data;

[CreateAssetMenu(fileName = "CommonSetting", menuName = "BoomThrow/CommonSetting", order = 1)]
public class CommonSetting : ScriptableObject
{
    public float continueAvailableTime;

    [InfoBox("광고 관련", InfoMessageType.Info)]
    public int adReward;
    public int mpClickReward;

    public int continuePopupInterval;
    public int interInterval;
    public int mpCoinPacingMin;

    [InfoBox("가격 관련", InfoMessageType.Info)]
    public int dicePrice;

    public int[] coins;

    [InfoBox("푸쉬관련", InfoMessageType.Info)]
    public int[] localPushDayIntervals;
    public int showReviewCount;

    [InfoBox("스킨 관련", InfoMessageType.Info)]
    public Sprite[] skinSprites = null;
    public string[] skinNames = null;
    public Sprite diceSprite = null;

    [InfoBox("유저 정보 관련", InfoMessageType.Info)]
    public UserInfo defaultInfo = null;
    public AdInfo adInfo = null;

    [InfoBox("기타", InfoMessageType.Info)]
    public int loadingPopupDuration;
}
