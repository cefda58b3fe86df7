/*
 * Declares the gameplay tuning asset and the serializable records it is built from. These cover
 * motor lives, combo rewards, difficulty steps, hole and speed settings, door bonuses, the skin
 * change interval and phrase lists. The file holds only data; the InfoBox and ListDrawerSettings
 * attributes change only how Odin Inspector shows the fields.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using FENLEVIA.BoomThrow.Ingame;

/// <summary>
/// Pairs a difficulty type with a float value; totalStageDifficultyInfos holds a list of these
/// pairs.
/// </summary>
[System.Serializable]
public class TotalStageDifficultyInfo
{
    public TotalStageDifficulyType difficulyType;
    public float value;
}

/// <summary>
/// A named serializable subclass lets Unity save the BonusType-to-bonus mapping in the asset, which
/// a plain Dictionary field would not.
/// </summary>
[System.Serializable]
public class HoleBonusDictionary : SerializableDictionary<BonusType, HoleBonusData> { }

[CreateAssetMenu(fileName = "GameSetting", menuName = "BoomThrow/GameSetting", order = 1)]
public class GameSetting : ScriptableObject
{
    [InfoBox("모터 라이프 갯수", InfoMessageType.Info)]
    public int motorMaxLifeCount;

    [InfoBox("콤보 리워드", InfoMessageType.Info)]
    public ComboRewardData[] comboRewardData;
    public ComboRewardData comboInfiniteRewardData;

    [InfoBox("반복에 따른 난이도 설정", InfoMessageType.Info)]
    public TotalStageDifficultyInfo[] totalStageDifficultyInfos;

    [InfoBox("난이도 세팅", InfoMessageType.Info)]
    [ListDrawerSettings(OnBeginListElementGUI = "BeginDrawListElement",
        OnEndListElementGUI = "EndDrawListElement")]
    public DiffcultySetting[] difficultySettings;

    [InfoBox("Hole 세팅", InfoMessageType.Info)]
    public HoleSetting[] holeSettings;

    [InfoBox("Speed 세팅", InfoMessageType.Info)]
    public SpeedSetting[] speedSettings;

    [InfoBox("Hole간 최소간격", InfoMessageType.Info)]
    public float minHoleInterval;

    [InfoBox("Door Bonus", InfoMessageType.Info)]
    public HoleBonusDictionary holeBonusDictionary;

    [InfoBox("스킨이 바뀌는 Room 간격", InfoMessageType.Info)]
    public int skinChangeRoomInterval;

    [InfoBox("게임 문구 설정 (일반 칭찬멘트)", InfoMessageType.Info)]
    public string[] normalPhrase;

    [InfoBox("게임 문구 설정 (n콤보 달성 마다 칭찬멘트)", InfoMessageType.Info)]
    public string[] comboPhrase;

    [InfoBox("게임 콤보효과단계 콤보수", InfoMessageType.Info)]
    public int[] effectCombos;
}

[System.Serializable]
public class DiffcultySetting
{
    public int speedId = 0;
    public int[] holeIds;
}

[System.Serializable]
public class HoleSetting
{
    public float width = 0;
}

[System.Serializable]
public class SpeedSetting
{
    public Vector2 speed = Vector2.zero;
}

[System.Serializable]
public class ComboRewardData
{
    public int targetCombo;
    public int coinReward;
}

/// <summary>
/// Value stored per BonusType in HoleBonusDictionary, holding an interval and a bonus amount.
/// </summary>
[System.Serializable]
public class HoleBonusData
{
    public int interval;
    public int bonusValue;
}
