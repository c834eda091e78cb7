/*
 * Keeps the game's achievements on a local social platform and is reached through a lazily found
 * singleton. Awake builds one description and one zero-progress achievement per entry in
 * achievementInfos, with titles and texts pulled from Localization, and indexes the entries by
 * localID. Other code loads descriptions and achievements through it and reports progress. After a
 * language change, callers use RefreshLocalizedStringsIfNeeded so the stored texts are rebuilt.
 * Loading achievements and reaching completion both tell GameData to refresh its score multiplier.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
public class SocialManager : MonoBehaviour
{
    public const int SOCIAL_LOCAL  = 0;
    public AchievementInfos[] achievementInfos;
    public float achievementReward;

    private Dictionary<string, AchievementInfos> _achievementInfosFromLocalID;
    private LocalSocialPlatform _localSocialPlatform;
    private string _achievementsLastUsedLocalization;
    private int _selectedSocial;

    private static SocialManager _instance = null;
    public static SocialManager instance
    {
        get
        {
            // Falls back to a scene search when nothing is cached; logs an error and returns null
            // if no SocialManager exists.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(SocialManager)) as SocialManager;
            }

            if (_instance == null)
            {
                Debug.LogError("Could not locate an SocialManager object");
            }

            return _instance;
        }
    }
    
    public static bool ThereIsAnActiveInstance()
    {
        // Does not search the scene, so it stays false until Awake or the instance getter has
        // cached an object.
        return _instance != null
            && _instance.gameObject != null;
    }
    
    void Awake()
    {
        _instance = this;
        CreateLocalAchievements();
    }

    void OnEnable()
    {
        // Awake on this object has already run, so the platform exists here.
        _localSocialPlatform.LoadAchievements(null);
        GameData.instance.RefreshScoreMultiplier();
    }

    public static string achievementTitle(AchievementInfos aInfos)
    {
        return Localization.instance.Get(aInfos.localID);
    }
    public static string achievementTextAchieved(AchievementInfos aInfos)
    {
        return achievementTextX("_achieved", aInfos);
    }
    public static string achievementTextUnachieved(AchievementInfos aInfos)
    {
        return achievementTextX("_unachieved", aInfos);
    }
    private static string achievementTextX(string suffix, AchievementInfos aInfos)
    {
        // Builds the key from localID plus the suffix, e.g. a localID of coins10 reads
        // coins10_achieved, then puts numericValue wherever %amount% appears.
        return Localization.instance.Get(aInfos.localID + suffix).Replace("%amount%", aInfos.numericValue);
    }

    public void RefreshLocalizedStringsIfNeeded()
    {
        if (_achievementsLastUsedLocalization != Localization.instance.currentLanguage)
        {
            RefreshLocalizedStrings();
        }
    }

    private void CreateLocalAchievements()
    {
        LocalAchievementDescription[] descriptions = new LocalAchievementDescription[achievementInfos.Length];
        LocalAchievement[] achivements = new LocalAchievement[achievementInfos.Length];

        _localSocialPlatform = new LocalSocialPlatform();

        _achievementInfosFromLocalID = new Dictionary<string, AchievementInfos>();
        
        var i = 0;

        foreach (var aInfos in achievementInfos)
        {
            // Dictionary.Add throws on a duplicate localID, so every entry in achievementInfos
            // needs a distinct one.
            _achievementInfosFromLocalID.Add(aInfos.localID, aInfos);

            descriptions[i] = new LocalAchievementDescription(
                aInfos.localID,
                achievementTitle(aInfos),
                achievementTextAchieved(aInfos),
                achievementTextUnachieved(aInfos),
                aInfos.hidden,
                0);

            achivements[i] = new LocalAchievement(
                aInfos.localID,
                0,
                aInfos.hidden);

            i++;
        }

        _localSocialPlatform.SetAchievementDescriptions(descriptions);
        _localSocialPlatform.SetAchievements(achivements);
        _achievementsLastUsedLocalization = Localization.instance.currentLanguage;
        GameData.instance.RefreshScoreMultiplier();
    }

    public void RefreshLocalizedStrings()
    {
        _localSocialPlatform.LoadAchievementDescriptions(RefreshLocalizedStringsCallBack);
        _achievementsLastUsedLocalization = Localization.instance.currentLanguage;
    }

    private void RefreshLocalizedStringsCallBack(IAchievementDescription[] achievementDescriptions)
    {
        // Relies on the platform returning descriptions in the same order as achievementInfos, as
        // CreateLocalAchievements set them, and at least as many of them.
        for (int i = 0; i < achievementInfos.Length; i++)
        {
            var aInfos = achievementInfos[i];
            var desc = achievementDescriptions[i] as LocalAchievementDescription;
            desc.SetLocalizedStrings(
                achievementTitle(aInfos),
                achievementTextUnachieved(aInfos),
                achievementTextAchieved(aInfos));
        }
    }

    public AchievementInfos GetAchievementInfos(string achievementID)
    {
        // Throws KeyNotFoundException for an id that is not in achievementInfos.
        return _achievementInfosFromLocalID[achievementID];
    }


    public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
    {
        _localSocialPlatform.LoadAchievementDescriptions(callback);
    }

    public void LoadAchievements(Action<IAchievement[]> callback)
    {
        _localSocialPlatform.LoadAchievements(callback);
        GameData.instance.RefreshScoreMultiplier();
    }

    public IAchievement GetLocalAchievement(string achievementID)
    {
        return _localSocialPlatform.GetLocalAchievement(achievementID);
    }

    public void ReportProgress(string achievementLocalID, double progress)
    {
        _localSocialPlatform.ReportProgress(achievementLocalID, progress, LocalReportProgressCallback);
        // Reaching 100 or more counts as completion, e.g. 100 notifies and 99.5 does not; the
        // notification and multiplier refresh run after the progress report is handed to the
        // platform.
        if (progress >= 100)
        {
            var aInfos = GetAchievementInfos(achievementLocalID);
            MiscManagers.metro.Notify(achievementTitle(aInfos),achievementTextAchieved(aInfos), Metro.NotificationType.ACHIEVEMENT);

            GameData.instance.RefreshScoreMultiplier();
        }
    }

    private void LocalReportProgressCallback(bool res)
    {
    }

}
