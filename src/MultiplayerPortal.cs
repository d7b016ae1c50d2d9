/*
 * Describes a portal by numeric id, allowed element types and type. It also keeps the current
 * portal globally, which can be set only through CurrentType.
 */
using UnityEngine;

public class MultiplayerPortal {
	public readonly int Id;
	public readonly ElementType[] ElementTypes;
	public readonly PortalType Type;

	public MultiplayerPortal (int id, ElementType[] elementTypes, PortalType Type) {
		Id = id;
		ElementTypes = elementTypes;
		this.Type = Type;
	}

	public static MultiplayerPortal CurrentPortal {
		get;
		private set;
	}

	public static PortalType CurrentType {
		// Throws if read before any portal has been set.
		get { return CurrentPortal.Type; }
		set { CurrentPortal = PortalFromType(value); }
	}

	/// <summary>
	/// Maps each type to a fixed id from 1 to 4 and its element set, creating a new instance on
	/// every call. Unknown values give null.
	/// </summary>
	public static MultiplayerPortal PortalFromType(PortalType type) {
		switch (type) {
		case PortalType.Internal:
			return new MultiplayerPortal(1, ElementsManager.ElementTypesForSet(ElementsManager.ElementSet.All), type);
		case PortalType.First:
			return new MultiplayerPortal(2, ElementsManager.ElementTypesForSet(ElementsManager.ElementSet.FirstSet), type);
		case PortalType.Second:
			return new MultiplayerPortal(3, ElementsManager.ElementTypesForSet(ElementsManager.ElementSet.SecondSet), type);
		case PortalType.Third:
			return new MultiplayerPortal(4, ElementsManager.ElementTypesForSet(ElementsManager.ElementSet.ThirdSet), type);
		default:
			return null;
		}
	}

	public enum PortalType {
		Internal,
		First,
		Second,
		Third
	}
}
