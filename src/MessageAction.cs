/*
 * Represents a message button built from a slash-separated path. The constructor turns the first
 * segment into an action type and, for reward and level actions, the second segment into a gem
 * count or a level id. Execute acts on that value and flags the action as used, which
 * CanBeExecuted reports.
 */
using System;
using UnityEngine;

[Serializable]
public class MessageAction
{
    public enum ActionType {
        CollectReward,
        PlayLevel,
        GoToScreen,
        PlayLevelPack,
        GoToUrl
    }

    [SerializeField]
    public string ValueStr {
        get;
        private set;
    }

    [SerializeField]
    public int? ValueInt {
        get;
        private set;
    }

    [SerializeField]
    public uint? ValueUInt {
        get;
        private set;
    }

    [SerializeField]
    public ActionType Type {
        get;
        private set;
    }

    [SerializeField]
    public string Label {
        get;
        private set;
    }

    [SerializeField]
    public bool AlreadyExecuted {
        get;
        private set;
    }

    public MessageAction(string ActionPath, string ActionLabel) {
        Label = ActionLabel;
        AlreadyExecuted = false;
        ParseActionPath(ActionPath);
    }

    public void Execute() {
        if (Type == ActionType.CollectReward)
        {
			Player.Instance.Reward (PlayerReward.WithGems (ValueUInt.Value, PlayerReward.Origin.CollectedRewardInMessage));
        }
        else if (Type== ActionType.PlayLevel)
        {
            CommunityLevelIterator.Instance.PlayLevelById(ValueStr);
        }
        // This is set for every type, including types Execute does nothing for, so CanBeExecuted
        // returns false after any call.
        AlreadyExecuted = true;
    }

    public bool CanBeExecuted() {
        return !AlreadyExecuted;
    }

    private void ParseActionPath(string ActionPath) {
        // "CollectReward/10" splits into "CollectReward" and "10". For the two typed cases, a path
        // with no second segment throws, and a non-numeric reward makes uint.Parse throw.
        string[] split = ActionPath.Split(new char[]{ '/' });
        string actionType = split[0];
        
        if (actionType == "CollectReward") {
            Type = ActionType.CollectReward;
            ValueUInt = uint.Parse(split[1]);
        }else if (actionType == "PlayLevel")
        {
            Type = ActionType.PlayLevel;
            ValueStr = split[1];
        }else
        {
            // The remaining types carry no value, and a name not in ActionType makes Enum.Parse
            // throw.
            Type = (ActionType)Enum.Parse(typeof(ActionType), actionType);
        }
        
    }
}
