/*
 * Scores the current run and settles it at game over. Every tenth frame during play it samples the
 * car's forward speed, adds speed-based points, tracks time above a high-speed threshold and
 * counts down the close-call timer. It then pushes the values to the UI and checks achievements.
 * AddCloseCall and AddExplosion add bonus points, and SetGameOver turns the run's totals into
 * cash, reports scores and analytics, and chooses between a rate-us dialog and a video ad.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{

    public static ScoreManager instance;

    private float speed;
    private float score;
    private float minSpeedToScore = 50f;
    private float highSpeed = 100f;
    private float timeOnHighSpeed;
    private float totalTimeOnHighSpeed;
    private int closeCallCombo;
    private float closeCallTimer;
    private int closeCallPoints = 100;
    private int maxCloseCallPoints = 2500;
    private float closeCallMaxTime = 5f;
    private int totalCloseCalls;
    private int explosionPoints = 500;
    private int totalExplosions;
    private int frames;
    private int speedInKmH;

    CarControl playerControl;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        playerControl = CarControl.instance;
        // The thresholds are written in km/h and divided by 3.6 here, so 50 becomes about 13.9 and
        // 100 about 27.8.
        minSpeedToScore = minSpeedToScore / 3.6f;
        highSpeed = highSpeed / 3.6f;
    }

    void Update()
    {
        if (GameController.instance.gameState == GameController.GameState.Playing)
        {
            frames++;
            // Time.deltaTime * 10 below approximates the time since the last sample, assuming
            // steady frame times.
            if (frames >= 10)
            {
                frames = 0;

                speed = playerControl.speed.z;
                CheckUnlockSpeedAchievement(speed);
                
                if (speed >= minSpeedToScore)
                {
                    // At a speed of 30 this adds 0.5 + 15 = 15.5 points; because 30 is above
                    // highSpeed (27.8), the excess of about 2.2 is added as well.
                    score += 0.5f + (speed / 2f);
                }
                if (speed >= highSpeed)
                {
                    timeOnHighSpeed += Time.deltaTime * 10;
                    totalTimeOnHighSpeed += Time.deltaTime * 10;
                    score += (speed - highSpeed);
                }
                else
                {
                    // Dropping below high speed resets the current streak and the close-call
                    // combo, but not the run total.
                    timeOnHighSpeed = 0;
                    closeCallCombo = 0;
                }
                // Once the timer runs out the combo resets, so close calls must come within 5
                // seconds of each other to chain.
                if (closeCallTimer > 0)
                {
                    closeCallTimer -= Time.deltaTime * 10;
                }
                else
                {
                    closeCallCombo = 0;
                }

                UIManager.instance.UpdateHighSpeedTime(timeOnHighSpeed);
                UIManager.instance.UpdateScore(score);
                UIManager.instance.UpdateCloseCallCombo(closeCallCombo);

                CheckUnlockScoreAchievement(score);
            }
        }
    }

    public void AddCloseCall()
    {
        // Uses the speed from the last sample. Points grow with the combo and cap at 2500: combo 3
        // gives 300, and combo 30 gives 2500.
        if (speed >= highSpeed)
        {
            closeCallTimer = closeCallMaxTime;
            closeCallCombo++;
            totalCloseCalls++;
            int points = closeCallCombo * closeCallPoints;
            if (points > maxCloseCallPoints)
                points = maxCloseCallPoints;

            UIManager.instance.UpdateCloseCall(points);
            score += points;
            CheckUnlockOvertakeAchievement();
         }
    }

    public void AddExplosion()
    {
        totalExplosions++;
        UIManager.instance.UpdateExplosion(explosionPoints);
        score += explosionPoints;
        CheckUnlockExplosionAchievement();
    }

    public void SetGameOver()
    {
        float distance = playerControl.transform.position.z;
        // For example, a distance of 2000 gives 240, 15 close calls give 150, 12 s at high speed
        // gives 60, and 2 explosions give 20, for a total of 470.
        int distanceBonus = Mathf.RoundToInt(distance * 0.12f);
        int closecallBonus = totalCloseCalls * 10;
        int highSpeedBonus = Mathf.RoundToInt(totalTimeOnHighSpeed / 0.2f);
        int explosionBonus = totalExplosions * 10;
        
        int cashGained = distanceBonus + closecallBonus + highSpeedBonus + explosionBonus;

        int cash = GameData.GetCash();
        cash += cashGained;
        GameData.SetCash(cash);

        UIManager.instance.ShowGameOverWindow(score, distance, totalCloseCalls, totalTimeOnHighSpeed, totalExplosions, distanceBonus, closecallBonus, highSpeedBonus, explosionBonus, cashGained, cash);

        GameServicesManager.ReportHighScore(score);
        GameServicesManager.ReportMaxDistance(distance);
        GameServicesManager.ReportMaxOvertakes(totalCloseCalls);
        GameServicesManager.ReportMaxExplosions(totalExplosions);

        AnalyticsIntegration.instance.EventRunFinished(distance / 1000f, Mathf.RoundToInt(score), totalCloseCalls, cashGained);
        // NumPlaysData.instance must exist. The play count is increased here and saved as today's
        // plays.
        NumPlaysData.instance.numPlays++;
        GameData.SetNumPlaysToday(NumPlaysData.instance.numPlays);

        bool showVideoAd = true;

        // The rate-us dialog replaces the ad only on a new daily best distance, after at least two
        // plays and two days. The daily best is updated only while the dialog is enabled.
        if (GameData.GetShowRateUsDialog())
        {
            float best = GameData.GetBestDistanceToday();
            if (distance > best)
            {
                GameData.SetBestDistanceToday(distance);
                if (NumPlaysData.instance.numPlays >= 2 && NumPlaysData.instance.numDays >= 2)
                {
                    UIManager.instance.ShowRateUsDialog();
                    showVideoAd = false;
                }
            }
        }

        // The cooldown is reset even when ShowVideoAd finds nothing to show.
        if (AdsInit.instance.adsCoolDown <= 0 && showVideoAd)
        {
            AdsManager.ShowVideoAd();
            AdsInit.instance.ResetAdsCoolDown();
        }
    }


    public void CheckUnlockOvertakeAchievement()
    {
        // Each tier matches a two-value window, for example totals 10 and 11, so the unlock call
        // is made on both of those close calls.
        if (totalCloseCalls >= 10 && totalCloseCalls < 12)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQCg");
        }
        else if (totalCloseCalls >= 25 && totalCloseCalls < 27)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQCw");
        }
        else if (totalCloseCalls >= 50 && totalCloseCalls < 52)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQDA");
        }
        else if (totalCloseCalls >= 100 && totalCloseCalls < 102)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQDQ");
        }
        else if (totalCloseCalls >= 200 && totalCloseCalls < 202)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQDg");
        }
    }

    public void CheckUnlockExplosionAchievement()
    {
        // Uses the same two-value windows as the close-call tiers, counting explosions instead.
        if (totalExplosions >= 5 && totalExplosions < 7)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQDw");
        }
        else if (totalExplosions >= 10 && totalExplosions < 12)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQEA");
        }
        else if (totalExplosions >= 25 && totalExplosions < 27)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQEQ");
        }
        else if (totalExplosions >= 50 && totalExplosions < 52)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQEg");
        }
        else if (totalExplosions >= 100 && totalExplosions < 102)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQEw");
        }
    }


    public void CheckUnlockSpeedAchievement(float speed)
    {
        // Converts the speed back to km/h and rounds it: 30 becomes 108, which is in the 100 to
        // 109 tier. Speeds between tiers, such as 112, unlock nothing.
        speedInKmH = Mathf.RoundToInt(speed * 3.6f);
        if (speedInKmH >= 100 && speedInKmH < 110)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQBA");
        }
        else if (speedInKmH >= 120 && speedInKmH < 130)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQBQ");
        }
        else if (speedInKmH >= 150 && speedInKmH < 160)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQBg");
        }
        else if (speedInKmH >= 175 && speedInKmH < 185)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQBw");
        }
    }

    public void CheckUnlockScoreAchievement(float score)
    {
        // Checked on every sample, so each tier's unlock call repeats for as long as the score
        // stays inside that tier's window.
        if (score > 25000 && score < 35000)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQFA");
        }
        else if (score > 50000 && score < 60000)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQFQ");
        }
        else if (score > 100000 && score < 110000)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQFg");
        }
        else if (score > 250000 && score < 260000)
        {
            GameServicesManager.UnlockAchievement("CgkI5NDEpfoIEAIQFw");
        }
    }
}
