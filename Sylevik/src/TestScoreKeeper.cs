/*
 * A Unity component that exercises a score keeper. Start adds logging to an optional achievement
 * and to change events, pushes a series of scores, and applies and removes multiplier influences.
 * Each frame then increments the score and records Time.time as the lap time, and the last lap
 * time is logged on destroy. The nested keeper creates the base properties and derives the
 * average, minimum and maximum from Score.
 */
using Sylevik.ScoreKeeper;
using UnityEngine;

public class TestScoreKeeper : MonoBehaviour
{
    public Achievement achievement;
    MyScoreKeeper scoreKeeper = new MyScoreKeeper();

    void Start()
    {
        if(achievement != null)
        {
            achievement.Setup(scoreKeeper);
            achievement.onAchieved += (Achievement a) =>
            {
                Debug.LogError("Achievement Achieved!");
            };
        }

        scoreKeeper.Score.onChange += (int val) =>
        {
            Debug.Log("Score changed to " + val);
        };

        scoreKeeper.LapTime.onChange += (float val) =>
        {
            Debug.Log("LapTime changed to " + val);
        };

        // Through the min and max filters this series leaves 70 as MaxScore and 1 as MinScore,
        // while Score itself ends at 8.
        scoreKeeper.Score.Value = 12;
        scoreKeeper.Score.Value = 18;
        scoreKeeper.Score.Value = 70;
        scoreKeeper.Score.Value = 1;
        scoreKeeper.Score.Value = 8;

        // Each influence is registered under a string key, and RemoveInfluence takes that same key
        // to drop only that one. The logs show the value after each step.
        scoreKeeper.Multiplier.BaseValue = 1.0f;
        Debug.Log("Mulitplier = " + scoreKeeper.Multiplier.Value);
        scoreKeeper.Multiplier.ApplyInfluence("double", DoubleFunc);
        Debug.Log("Mulitplier = " + scoreKeeper.Multiplier.Value);
        scoreKeeper.Multiplier.ApplyInfluence("minusThree", (float f) => { return f - 3.0f; });
        Debug.Log("Mulitplier = " + scoreKeeper.Multiplier.Value);
        scoreKeeper.Multiplier.RemoveInfluence("double");
        Debug.Log("Mulitplier = " + scoreKeeper.Multiplier.Value);

        Debug.Log("Score: " + scoreKeeper.Score.Value);
        Debug.Log("Average Score: " + scoreKeeper.AverageScore.Value);
        Debug.Log("Min Score: " + scoreKeeper.MinScore.Value);
        Debug.Log("Max Score: " + scoreKeeper.MaxScore.Value);

        if(achievement != null)
        {
            Debug.Log("Achievement Progress: " + achievement.GetPercentComplete());
        }
    }

    private float DoubleFunc(float f)
    {
        return 2.0f * f;
    }

    void Update()
    {
        // Incrementing every frame keeps changing Score, which also reaches the derived properties
        // through their onChange subscriptions.
        scoreKeeper.Score.Value++;
        scoreKeeper.LapTime.Value = Time.time;
    }

    void OnDestroy()
    {
        Debug.Log("Time: " + scoreKeeper.LapTime.Value);
    }

    class MyScoreKeeper : ScoreKeeperBase
    {
        /// <summary>
        /// Readonly fields can be assigned only in the constructor below, so the null initializers
        /// are always replaced there.
        /// </summary>
        public readonly IProperty<int>              Score           = null;
        public readonly IProperty<float>            LapTime         = null;
        public readonly IProperty<float>            AverageScore    = null;
        public readonly IProperty<int>              MinScore        = null;
        public readonly IProperty<int>              MaxScore        = null;
        public readonly ICollectiveProperty<float>  Multiplier      = null;

        public MyScoreKeeper()
        {
            Score       = CreateIntProperty("score");
            LapTime     = CreateFloatProperty("lapTime");
            // Score must be created before these lines, because the min and max bases subscribe to
            // the property passed in, and a null would fail at that subscription.
            AverageScore= CreateAverageProperty(Score, "averageScore");
            MinScore    = CreateMinValueProperty(Score, "minScore");
            MaxScore    = CreateMaxValueProperty(Score, "maxScore");
            Multiplier  = CreateFloatCollectiveProperty("multiplier", 1.0f);
            Multiplier.IsContinuousUpdate = true;
        }
    }
}
