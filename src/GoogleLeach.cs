/*
 * Connects the game to Google Play Games services through one persistent object. It signs the
 * player in at startup, posts the overall score when it is at least the stored best, checks the
 * player's rank for a top-5 achievement, and reports or increments achievements by id. Awake
 * activates the platform and keeps the first instance, Start authenticates, and game code then
 * calls the public methods through instance. The loggedIn flag gates score posting, while the
 * viewers and the achievement lookups ask the platform directly. The best score is kept in
 * GameInventory under the key OverallScore.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi;
using UnityEngine.UI;

public class GoogleLeach : MonoBehaviour
{
    /// <summary>
    /// The switch in CheckAchievement uses these ids as case labels, so they must be compile-time
    /// constants, and two equal ids would be duplicate labels that do not compile.
    /// </summary>
    const string ACH_TUTORIAL = GPGSIds.achievement_tutorial;
    const string ACH_THATS_ALL_FOLKS = GPGSIds.achievement_thats_all_folks;
    const string ACH_SUMMER_CRUSH_MASTER = GPGSIds.achievement_summer_crush_master;
    const string ACH_STUBBORN = GPGSIds.achievement_stubborn;
    const string ACH_TAKE_YOUR_TIME_I = GPGSIds.achievement_take_your_time_i;
    const string ACH_TAKE_YOUR_TIME_II = GPGSIds.achievement_take_your_time_ii;
    const string ACH_TAKE_YOUR_TIME_III = GPGSIds.achievement_take_your_time_iii;
    const string ACH_DIAMOND_DIGGER = GPGSIds.achievement_diamond_digger;
    const string ACH_BOMBER = GPGSIds.achievement_bomber;
    const string ACH_IN_THE_NICK_OF_TIME = GPGSIds.achievement_in_the_nick_of_time;
    const string ACH_COMEBACK = GPGSIds.achievement_comeback;
    const string ACH_LASER_ADDICT = GPGSIds.achievement_laser_addict;
    const string ACH_SUMMER_CRUSH_PANTHEON = GPGSIds.achievement_summer_crush_pantheon;

    /// <summary>
    /// The only leaderboard PostLeaderboard posts to; CheckTop5Position also reads ranks from it.
    /// </summary>
    const string LEAD_OVERALL_SCORE = GPGSIds.leaderboard_overall_score;

    /// <summary>
    /// Holds the first GoogleLeach that ran Awake; later copies destroy their own GameObject
    /// instead of replacing it.
    /// </summary>
    private static GoogleLeach googleLA_instance;

    /// <summary>
    /// Stays "not login" until Start's sign-in callback sets the platform user name, or
    /// "unavailable" on failure; TogglePlayServices does not update it.
    /// </summary>
    public string username = "not login";
    /// <summary>
    /// Set only by the two sign-in callbacks and by sign-out, so it can briefly disagree with
    /// IsAuthenticated while a sign-in is still pending.
    /// </summary>
    public bool loggedIn = false;
    /// <summary>
    /// Null until the first Awake runs, so callers must not use it earlier.
    /// </summary>
    public static GoogleLeach instance
    {
        get { return googleLA_instance; }
    }

    void Awake()
    {
        // The object is kept across scene loads before the duplicate check, so a second copy
        // brought by a reloaded scene is the one that gets destroyed.
        DontDestroyOnLoad(gameObject);
        PlayGamesPlatform.DebugLogEnabled = false;
        // Activate runs in every copy's Awake, including copies that then destroy themselves.
        PlayGamesPlatform.Activate();
        if (googleLA_instance != null)
        {
            if (googleLA_instance != this)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            googleLA_instance = this;
        }
    }
    // Start is called before the first frame update
    void Start()
    {

        // Sign-in is asynchronous; loggedIn stays false until the callback runs, so
        // PostLeaderboard calls made before then post nothing.
        Social.localUser.Authenticate((bool success) =>
        {

            if (success)
            {
                loggedIn = true;
                username = Social.localUser.userName;
                Debug.Log("We're signed in! Welcome " + username);
                // Each successful startup sign-in adds one step to the comeback achievement.
                CheckAchievement(ACH_COMEBACK, 1);
            }
            else
            {
                loggedIn = false;
                username = "unavailable";
            }
        });
    }

    public void PostLeaderboard(string leaderboardId, int currentScore)
    {
        // Checks the local flag rather than the platform, so nothing is posted or checked while
        // loggedIn is false.
        if (loggedIn)
        {
            // Any other leaderboard id skips posting but still runs the rank check below.
            if (leaderboardId == LEAD_OVERALL_SCORE)
            {
                int score = 0;
                // With no stored best, score takes currentScore, so the comparison passes and the
                // first score is always posted and stored.
                if(GameInventory.instance.HasValue("OverallScore"))
                {
                     score = GameInventory.instance.GetInt("OverallScore");   
                }
                else
                {
                    score = currentScore;
                }
                // Only a score at least equal to the stored best is reported and saved. Example:
                // stored 500, currentScore 450, so nothing happens; currentScore 600 reports 600
                // and stores "600".
                if ( currentScore >= score)
                {
                    Social.ReportScore(currentScore, LEAD_OVERALL_SCORE, (bool success) =>
                    {
                        if (success)
                        {
                        }
                        else
                        {

                        }
                    });
                    // The best is saved as text right after the report call, whatever the callback
                    // later reports.
                    GameInventory.instance.SetValue("OverallScore", currentScore.ToString());
                }
            }
            CheckTop5Position();
        }
    }
    void CheckTop5Position()
    {

        // Loads one row centred on the player from the public all-time board, which is enough to
        // read the player's own rank.
        PlayGamesPlatform.Instance.LoadScores(LEAD_OVERALL_SCORE,
    LeaderboardStart.PlayerCentered,
    1,
    LeaderboardCollection.Public,
    LeaderboardTimeSpan.AllTime, (data) =>
    {
        // Ranks 1 to 5 unlock the pantheon achievement by reporting 100 percent progress. A player
        // with no score has no rank.
        if (data.PlayerScore != null && data.PlayerScore.rank > 0 && data.PlayerScore.rank <= 5)
        {
            CheckAchievement(ACH_SUMMER_CRUSH_PANTHEON, 100);
        }
    });
    }
    /// <summary>
    /// Writes one log line per achievement with id, percent, completed flag and last report date;
    /// an empty list writes nothing.
    /// </summary>
    public void GetAchievementProgress()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
        Social.LoadAchievements(achievements =>
        {
            if (achievements.Length > 0)
            {
                string mymessage = "My achievements:\n";
                foreach (IAchievement achievement in achievements)
                {
                    mymessage += "\t" + achievement.id + " " + achievement.percentCompleted + " " + achievement.completed + " " + achievement.lastReportedDate + "\n";
                }
                Debug.Log(mymessage);
            }
            else
            {
            }
        });
        }
    }

    /// <summary>
    /// Looks up one achievement by id and returns the completed flag of the first entry whose id
    /// matches. isCompleted starts false and is only changed inside the LoadAchievements callback.
    /// When the player is not authenticated, it returns false without loading.
    /// </summary>
    public bool CheckAchievementCompletion(string ACH_ID)
    {
        bool isCompleted = false;
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {

            Social.LoadAchievements(achievements =>
            {
                if (achievements.Length > 0)
                {
                    string mymessage = "My achievement:\n";
                    foreach (IAchievement achievement in achievements)
                    {
                        if (ACH_ID == achievement.id)
                        {
                            mymessage = "\t" + achievement.id + " " + achievement.percentCompleted + " " + achievement.completed + " " + achievement.lastReportedDate + "\n";
                            isCompleted = achievement.completed;
                            break;
                        }
                    }

                }
                else
                {
                    isCompleted = false;
                }
            });
        }
        return isCompleted;
    }

    public void CheckAchievement(string TITLE, int VALUE)
    {
        // A zero or negative VALUE does nothing. A title that matches no case also does nothing.
        if (VALUE > 0)
            switch (TITLE)
            {
                case ACH_TUTORIAL:
                    // ReportProgress cases pass VALUE as a completion percentage, so 100 unlocks
                    // the achievement.
                    Social.ReportProgress(ACH_TUTORIAL, VALUE, (bool success) =>
                    {
                        if (success)
                        {
                        }
                        else
                        {
                            if (CheckAchievementCompletion(ACH_TUTORIAL))
                            {
                            }
                            else
                            {
                            }
                        }
                    });
                    break;
                case ACH_THATS_ALL_FOLKS:
                    Social.ReportProgress(ACH_THATS_ALL_FOLKS, VALUE, (bool success) =>
                    {
                        if (success)
                        {
                        }
                        else
                        {
                            if (CheckAchievementCompletion(ACH_THATS_ALL_FOLKS))
                            {
                            }
                            else
                            {
                            }
                        }
                    });
                    break;
                case ACH_SUMMER_CRUSH_MASTER:
                    Social.ReportProgress(ACH_SUMMER_CRUSH_MASTER, VALUE, (bool success) =>
                    {
                        if (success)
                        {
                        }
                        else
                        {
                            if (CheckAchievementCompletion(ACH_SUMMER_CRUSH_MASTER))
                            {
                            }
                            else
                            {
                            }
                        }
                    });
                    break;
                case ACH_STUBBORN:
                    // Incremental achievements use IncrementAchievement, where VALUE is a number
                    // of steps added to the current count.
                    PlayGamesPlatform.Instance.IncrementAchievement(ACH_STUBBORN, VALUE, (bool success) =>
                    {
                    });
                    break;
                case ACH_TAKE_YOUR_TIME_I:
                case ACH_TAKE_YOUR_TIME_II:
                case ACH_TAKE_YOUR_TIME_III:
                    // Any one of the three ids increments all three by VALUE. Example:
                    // CheckAchievement(ACH_TAKE_YOUR_TIME_II, 3) adds 3 steps to I, II and III.
                    PlayGamesPlatform.Instance.IncrementAchievement(ACH_TAKE_YOUR_TIME_I, VALUE, (bool success) =>
                    {
                    });
                    PlayGamesPlatform.Instance.IncrementAchievement(ACH_TAKE_YOUR_TIME_II, VALUE, (bool success) =>
                    {
                    });
                    PlayGamesPlatform.Instance.IncrementAchievement(ACH_TAKE_YOUR_TIME_III, VALUE, (bool success) =>
                    {
                    });
                    break;
               case ACH_DIAMOND_DIGGER:
                    PlayGamesPlatform.Instance.IncrementAchievement(ACH_DIAMOND_DIGGER, VALUE, (bool success) =>
                    {
                    });
                    break;
                case ACH_BOMBER:
                    PlayGamesPlatform.Instance.IncrementAchievement(ACH_BOMBER, VALUE, (bool success) =>
                    {
                    });
                    break;
                case ACH_IN_THE_NICK_OF_TIME:
                    Social.ReportProgress(ACH_IN_THE_NICK_OF_TIME, VALUE, (bool success) =>
                    {
                        if (success)
                        {
                        }
                        else
                        {
                            if (CheckAchievementCompletion(ACH_IN_THE_NICK_OF_TIME))
                            {
                            }
                            else
                            {
                            }
                        }
                    });
                    break;
                case ACH_COMEBACK:
                    PlayGamesPlatform.Instance.IncrementAchievement(ACH_COMEBACK, VALUE, (bool success) =>
                    {
                    });
                    break;
                case ACH_LASER_ADDICT:

                    PlayGamesPlatform.Instance.IncrementAchievement(ACH_LASER_ADDICT, VALUE, (bool success) =>
                    {
                    });

                    break;
                case ACH_SUMMER_CRUSH_PANTHEON:
                    // CheckTop5Position reaches this case with VALUE 100.
                    Social.ReportProgress(ACH_SUMMER_CRUSH_PANTHEON, VALUE, (bool success) =>
                    {
                        if (success)
                        {
                        }
                        else
                        {
                            if (CheckAchievementCompletion(ACH_SUMMER_CRUSH_PANTHEON))
                            {
                            }
                            else
                            {
                            }
                        }
                    });
                    break;

            }
    }


    public void ShowAchievements()
    {

        // When the player is not authenticated, the call does nothing and no sign-in is attempted.
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            Social.ShowAchievementsUI();

        }

    }
    public void ShowLeaderboards()
    {

        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {


            Social.ShowLeaderboardUI();
        }
    }

    public void TogglePlayServices()
    {
        // Signs out when authenticated and otherwise starts a sign-in. Either way, the GameManager
        // icon and loggedIn are updated to match the result.
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.SignOut();
            GameManager.instance.ShowGoogleServicesStateIcon(false);
            loggedIn = false;
        }
        else
        {
            // The icon and flag change only when this asynchronous callback runs.
            Social.localUser.Authenticate((bool success) =>
            {

                if (success)
                {

                    Debug.Log("We're signed in! Welcome " + Social.localUser.userName);
                    GameManager.instance.ShowGoogleServicesStateIcon(true);
                    loggedIn = true;
                }
                else
                {

                    Debug.Log("Oh... we're not signed in.");
                    GameManager.instance.ShowGoogleServicesStateIcon(false);
                    loggedIn = false;
                }
            });
        }
    }

}
