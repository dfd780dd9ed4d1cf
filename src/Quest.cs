/*
 * A serializable quest definition together with its runtime state. The copy constructor creates a
 * copy, and StartQuest starts it by choosing the reward from GameValues by difficulty and stamping
 * the start time. OnQuestTrigger calls add progress when the trigger type and filter strings
 * match. Completion, the progress display and the post-collection cooldown are derived from
 * Progress, Target and timestamps compared in milliseconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Quest : IEquatable<Quest>
{
    public string Description;
    public QuestTrigger Trigger;
    public int Target;
    public List<string> FilterStrings;
    public int MinimumGameplaysRequired;

    [HideInInspector]
    public QuestRewardType RewardType;
    [HideInInspector]
    public int RewardAmount;
    [HideInInspector]
    public int Progress;
    [HideInInspector]
    public bool CollectedReward;
    [HideInInspector]
    public long CollectedTimeStamp;
    [HideInInspector]
    public long StartedTimeStamp;
    [HideInInspector]
    public QuestDifficulty Difficulty;

    /// <summary>
    /// Copies only the definition and reward fields; progress, collection state, timestamps and
    /// difficulty keep their defaults. FilterStrings refers to the same list object as the source.
    /// </summary>
    public Quest(Quest other)
    {
        Description = other.Description;
        Trigger = other.Trigger;
        Target = other.Target;
        FilterStrings = other.FilterStrings;
        RewardAmount = other.RewardAmount;
        RewardType = other.RewardType;
        MinimumGameplaysRequired = other.MinimumGameplaysRequired;
    }

    public void StartQuest(QuestDifficulty difficulty)
    {
        Difficulty = difficulty;

        if (Difficulty == QuestDifficulty.Easy)
        {
            RewardType = QuestRewardType.Coins;
            RewardAmount = GameValues.QuestEasyCoinRewards;
        }
        else
        {
            RewardType = QuestRewardType.Diamonds;
            RewardAmount = GameValues.QuestHardDiamondRewards;
        }

        StartedTimeStamp = Game.Current.GetUnixTime();
    }

    public virtual void OnQuestTrigger(QuestTrigger triggerType, int progressAmount, List<string> filterStrings)
    {
        if (Trigger == triggerType)
        {
            // Every filter of this quest must appear in the supplied list, so a quest with no
            // filters accepts any trigger of its type.
            foreach (string filter in FilterStrings)
            {
                if (!filterStrings.Contains(filter))
                {
                    return;
                }
            }

            Progress += progressAmount;
        }
    }

    public virtual void OnQuestTrigger(QuestTrigger triggerType, int progressAmount, string filter)
    {
        if (Trigger == triggerType)
        {
            // Progress counts when the quest has exactly one filter equal to the given one, or
            // when the caller passes string.Empty regardless of the quest's filters.
            if (FilterStrings.Count == 1 && FilterStrings[0] == filter)
            {
                Progress += progressAmount;
            }
            else if (filter == string.Empty)
            {
                Progress += progressAmount;
            }
        }
    }

    public string GetProgressString()
    {
        // Shows capped progress, so 7 of a target of 5 displays as "5/5".
        return Mathf.Min(Progress, Target).ToString() + "/" + Target.ToString();
    }

    public float GetProgress()
    {
        // Not capped, so progress 6 of a target of 4 returns 1.5; a Target of zero yields
        // infinity, or NaN when Progress is 0.
        return (1.0f / (float)Target) * Progress;
    }

    public bool IsCompleted()
    {
        return Progress >= Target;
    }

    public long TimeTillNextQuest()
    {
        // A result of zero or less means the cooldown after collecting has elapsed.
        return CollectedTimeStamp + (GameValues.QuestCooldownInMinutes * 60000) - Game.Current.GetUnixTime();
    }

    public bool IsRedundant()
    {
        // A quest is redundant once its reward is collected and the cooldown is over, or when it
        // started more than 86,400,000 ms (one day) ago with no progress.
        return (CollectedReward && TimeTillNextQuest() <= 0L) || (StartedTimeStamp < Game.Current.GetUnixTime() - 86400000L && Progress == 0);
    }

    public bool Equals(Quest other)
    {
        // Equality depends on Description alone, so two quests with the same text count as the
        // same quest.
        return this.Description == other.Description;
    }

    public enum QuestDifficulty
    {
        Easy = 0,
        Hard = 1,
    }

    public enum QuestRewardType
    {
        Coins,
        Diamonds
    }
}
