/*
 * Keeps an in-memory list of messages, sorted newest first, and mirrors it in a binary file. At
 * start it loads the file, then waits until the player exists in the backend and fetches messages
 * from the backend. New entries are merged in by backend ID, and the file is rewritten when the
 * list grows. Marking a message read or adding one changes the list, raises the count event and
 * saves at once. Loading passes through a binder that accepts only a fixed set of types.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Facebook.MiniJSON;
using Vexe.Runtime.Types;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class MessageService :  BaseBehaviour {
	
	/// <summary>
	/// Listeners receive the message count after each change, not the changed message.
	/// </summary>
	public MessagesUpdatedEvent OnMessagesUpdated = new MessagesUpdatedEvent();
	
	private List<Message> messages = new List<Message>();
	[Show]
	public List<Message> Messages {
		get { return messages; }
	}

	void Start() {
        // This is set before any serialization runs, so the Mono runtime uses its reflection-based
        // serializer for BinaryFormatter.
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		StartCoroutine(StartRoutine());
	}
	
	[Show]
	private IEnumerator StartRoutine()
	{
		// Loading first means the backend merge compares against cached messages, so messages that
		// are already cached are not added twice.
		LoadFromDisk();
		yield return StartCoroutine(SyncWithBackendRoutine());
	}

	private IEnumerator SyncWithBackendRoutine(){
		// The consume request carries the player, so the backend player must exist before the URL
		// is built.
		yield return Player.Instance.EnsureExistsInBackend();

		AGWWW request = new AGWWW(WWWURLBuilder.Get(GameConfig.Instance.ServerMessagesConsumeURL, Player.Instance));
		Coroutine<JSONObject> performRoutine = request.PerformAndParseJSON (this);
		yield return performRoutine.coroutine;
		// On a request error the cached list is left as it is and no event is raised.
		if (string.IsNullOrEmpty(request.error)) {
			JSONObject json = performRoutine.Value;
			int oldCount = messages.Count;
			updateLocalCachedMessagesFromJSON(json);
			int newCount = messages.Count;
			// The merge only adds entries, so growth means new messages. For example, cached IDs A
			// and B plus incoming B and C add C, the count goes from 2 to 3, and the file is
			// saved.
			if (newCount > oldCount) SaveToDisk();
			OnMessagesUpdated.Invoke(messages.Count);
			AGLog.sLog(AGLog.Topic.Message, "Finished syncing messages " +messages);
		}
		yield return messages;
	}
	
	private void updateLocalCachedMessagesFromJSON(JSONObject json){
		List<JSONObject> messagesJson = json.list;
		for (int ui = 0; ui < messagesJson.Count; ++ui){
			JSONObject messageJson = messagesJson[ui];
			string messageID = messageJson["id"].str;
			// Cached messages with an empty BackendID never match, so they are never treated as
			// duplicates.
			Message existingMessage = messages.Find(delegate(Message m) {
				if (string.IsNullOrEmpty(m.BackendID)) return false;
				return m.BackendID.Equals(messageID);
			});
			if (existingMessage != null) {
				//this message already exists, but might still contain new information.
				continue;
			}
			messages.Add(Message.FromJSONObject(messageJson));
		}
		// Comparing y against x gives descending order, so the newest CreatedAt comes first.
		messages.Sort(delegate(Message x, Message y) {
			return y.CreatedAt.CompareTo(x.CreatedAt);
		});
	}

	public void MarkAsRead(Message message)
	{
		// Message does not override Equals here, so removal matches by reference. An unknown
		// message leaves the list unchanged, but the event still fires and the file is still
		// saved.
		messages.Remove(message);

		OnMessagesUpdated.Invoke(messages.Count);
		SaveToDisk();
	}

	public void AddMessage(Message message)
	{
		// Inserting at index 0 keeps the list newest first without a sort.
		messages.Insert(0,message);
		OnMessagesUpdated.Invoke(messages.Count);
		SaveToDisk();
	}

	[Show]
	private void SaveToDisk(){
		// FileMode.Create replaces any existing file, so each save writes the whole list.
		using (FileStream fileStream = new FileStream(serializationPath(), FileMode.Create)) {
			var bf = new BinaryFormatter();
			bf.Serialize(fileStream, messages);
		}
	}

	[Show]
	private void LoadFromDisk(){
		if (File.Exists(serializationPath()) == false) {
			return;
		}
		bool hadError = false;
		using (FileStream fileStream = new FileStream(serializationPath(), FileMode.Open)) {
			BinaryFormatter bf = new BinaryFormatter();
			// Any type outside the binder's list makes Deserialize throw, which the catch below
			// handles.
			bf.Binder = new MessageSerializationBinder();
			
			try{
				messages = (List<Message>)bf.Deserialize(fileStream);	
			}catch (Exception e){
				AGLog.sLogError(e.Message);
				hadError = true;
			}
		}
		// A file that cannot be read is replaced by an empty one, so the same error does not come
		// back at every start.
		if (hadError){
			messages = new List<Message>();
			SaveToDisk();
		}
	}
	
	private string serializationPath() {
		// The file name is joined with plain concatenation, so the configured path needs its own
		// trailing separator.
		return GameConfig.Instance.LocalUnreadMessagesPath + "unread.bytes";
	}
	
	
	/// <summary>
	/// The subclass has no type parameter, as Unity needs in order to serialize and show the event
	/// in the inspector.
	/// </summary>
	public class MessagesUpdatedEvent : UnityEngine.Events.UnityEvent<int> {
	}

	private class MessageSerializationBinder : SerializationBinder {
		private static readonly Type[] allowedTypes = {
			typeof(List<Message>), typeof(Message), typeof(Message[]), typeof(MessageAction),
			typeof(MessageAction.ActionType), typeof(uint?), typeof(int?), typeof(uint), typeof(int),
			typeof(bool), typeof(string), typeof(DateTime)
		};

		public override Type BindToType(string assemblyName, string typeName) {
			// The type is looked up with the assembly-qualified name first and then by the bare
			// name. Types that cannot be found, or that are not on the list, throw.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null) type = Type.GetType(typeName);
			if (type != null && Array.IndexOf(allowedTypes, type) >= 0) return type;
			throw new SerializationException("Unexpected type in messages file: " + typeName);
		}
	}
	
}
