/*
 * Holds one inbox message that is built from a backend JSON object and can be stored with binary
 * serialization. The ID, text fields and creation time are fixed once the constructor has run. The
 * action is optional and is present only when the JSON carries both an action path and an action
 * label.
 */
using System;

/// <summary>
/// The attribute lets BinaryFormatter write and read lists of messages to and from the cache file.
/// </summary>
[Serializable]
public class Message
{

    public readonly string BackendID, Title, Body;
    public readonly MessageAction Action;
    public readonly DateTime CreatedAt;

    public Message(string BackendID, string Title, string Body, MessageAction Action, DateTime CreatedAt)
    {
        this.BackendID = BackendID;
        this.Title = Title; this.Body = Body; this.Action = Action;
        this.CreatedAt = CreatedAt;
    }

    public static Message FromJSONObject(JSONObject json)
    {
        string backendID = json["id"].str;
        string title = json["title"].str;
        string body = json["body"].str;

        string createdAtString = json["createdAt"].str;
        // DateTime.Parse throws on a missing or badly formatted date, so one bad entry stops the
        // whole parse.
        DateTime createdAt = DateTime.Parse(createdAtString);

        string actionPath = null;
        if (json.HasField("actionPath")) actionPath = json["actionPath"].str;
        string actionLabel = null;
        if (json.HasField("actionLabel")) actionLabel = json["actionLabel"].str;

        MessageAction action = null;
        // If either field is absent, Action stays null, so readers of Action must check for null.
        if (actionPath != null && actionLabel != null)
        {
            action = new MessageAction(actionPath, actionLabel);
        }

        return new Message(backendID, title, body, action, createdAt);
    }

    public override string ToString()
    {
        return string.Format("[Message] : Title: {0}, Body {1}", Title, Body);
    }
}
