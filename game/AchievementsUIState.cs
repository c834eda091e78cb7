/*
 * Shows the player's achievements as a grid of prefab rows. Enabling the state first loads
 * achievement descriptions from SocialManager. From that callback it then loads achievement
 * progress, and only after that does it fill the grid, so Fill always has descriptions to work
 * from. Disabling the state destroys the rows again.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievementsUIState : UIState 
{
    public UIPanel panel;
    public UIGrid grid;
    public GameObject achievementPrefab;

    private IAchievement[] _achievements;
    private IAchievementDescription[] _achievementDescriptions;

    void OnEnable()
    {
        SocialManager.instance.LoadAchievementDescriptions(LoadAchievementAndFill);
    }

    void OnDisable()
    {
        if (grid != null)
        {
            // DestroyImmediate removes the child at once, so index 0 moves on to the next child
            // each pass; the counter only fixes how many passes run.
            for (int i = grid.transform.childCount; i > 0; --i)
                DestroyImmediate(grid.transform.GetChild(0).gameObject);
        }
    }

    public void BackButtonPressed(GameObject btn)
    {
        UIManager.instance.currentState = UIManager.instance.socialUIState;
    }

    #region Social Callbacks

    private void LoadAchievementAndFill(IAchievementDescription[] descriptions)
    {
        _achievementDescriptions = descriptions;
        SocialManager.instance.LoadAchievements(Fill);
    }

    private void Fill(IAchievement[] achievements)
    {
        if (grid != null)
        {
            for (int i = grid.transform.childCount; i > 0; --i)
                DestroyImmediate(grid.transform.GetChild(0).gameObject);
        }

        _achievements = achievements;

        UIAchievement uiAchievement = null;
        // Makes one row per description, whatever number of achievement records came back; a
        // description with no matching completed record keeps the unachieved look.
        for (int i = 0, max = _achievementDescriptions.Length; i < max; ++i)
        {

            uiAchievement = (Instantiate(achievementPrefab) as GameObject).GetComponent<UIAchievement>();
            uiAchievement.transform.parent = grid.transform;
            uiAchievement.transform.localScale = achievementPrefab.transform.localScale;
            // The index is zero-padded so name order matches list order, e.g. 7 becomes 00007 and
            // sorts before 00012.
            uiAchievement.name = i.ToString("D5");

            uiAchievement.nameLabel.text = _achievementDescriptions[i].title;
            uiAchievement.descriptionLabel.text = "description";

            uiAchievement.Unachieved();
            uiAchievement.descriptionLabel.text = _achievementDescriptions[i].unachievedDescription;

            for (int j = 0; j < _achievements.Length; j++)
            {
                // Records are matched by id; a record that is not completed leaves the unachieved
                // text set above in place.
                if (_achievements[j].id == _achievementDescriptions[i].id
                    && _achievements[j].completed)
                {
                    uiAchievement.Achieved();
                    uiAchievement.descriptionLabel.text = _achievementDescriptions[i].achievedDescription;
                }
            }

            uiAchievement.transform.localPosition = new Vector3(0, 0, -1);
        }

        grid.Reposition();
    }
#endregion
}
