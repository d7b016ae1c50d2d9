/*
 * Holds Inspector-assigned prefab references and maps each ElementType to its prefab through
 * GetElementPrefab. The fields fall into helper prefabs, layout elements, creation-mode building
 * pieces and landscape ground pieces; the Header attributes only group them in the Inspector.
 * Callers get whichever object is assigned, so an unassigned field yields null just like an
 * unmapped type.
 */
using UnityEngine;

public class PrefabManager : MonoBehaviour {
	/// <summary>
	/// These helper prefabs have no ElementType case, so GetElementPrefab never returns them; they
	/// are read directly from the fields.
	/// </summary>
	public GameObject ElementControlHelperPrefab;
	public GameObject MovementTrackerPositionPointPrefab;
	public GameObject MovementTrackerCollisionPointPrefab;
	public GameObject ElementSelectionButton;

	/// <summary>
	/// Each prefab under this header is returned for the ElementType case of the same name, except
	/// GravityInvertPrefab, which serves GravityInvertTotem.
	/// </summary>
	[Header("Layout Elements")]
	public GameObject PlayerBallPrefab;
	public GameObject TrampolinePrefab;
	public GameObject SpeedPanelPrefab;
	public GameObject AltarPrefab;
	public GameObject CollectablePrefab;
	public GameObject BombBallPrefab;
	public GameObject DestructibleBallPrefab;
	public GameObject DestructibleWallPrefab;
	public GameObject GhostTotemPrefab;
	public GameObject GravityInvertPrefab;
	public GameObject ExplosionTotemPrefab;
	public GameObject FrictionPlatformPrefab;
	public GameObject BumperPrefab;
	public GameObject DoorTotemPrefab;
	public GameObject DoorButtonPrefab;
	public GameObject DoorObjectPrefab;
	public GameObject DoorRotationalObjectPrefab;
	public GameObject PortalPrefab;
	public GameObject CannonPrefab;

	/// <summary>
	/// Building pieces whose size is part of the name, such as Pillar2x4 or Ramp4x2; each has its
	/// own ElementType case.
	/// </summary>
	[Header("Creation Mode Elements")]
	public GameObject Pillar1x4Prefab;
	public GameObject Pillar2x2Prefab;
	public GameObject Pillar2x4Prefab;
	public GameObject Ramp2x2Prefab;
	public GameObject Ramp4x2Prefab;
	public GameObject CurvedFloor1x1Prefab;
	public GameObject CurvedFloor2x2Prefab;

	/// <summary>
	/// Ground pieces in three sizes, each mapped from the ElementType of the same name.
	/// </summary>
	[Header("Landscape Elements")]
	public GameObject SmallGroundPrefab;
	public GameObject MediumGroundPrefab;
	public GameObject LargeGroundPrefab;

	/// <summary>
	/// A plain switch from ElementType to field; adding a new element type means adding both a
	/// field and a case here, or the lookup falls through to the default.
	/// </summary>
	public GameObject GetElementPrefab(ElementType elementType) {
		switch (elementType) {
		case ElementType.PlayerBall:
			return PlayerBallPrefab;
		case ElementType.SpeedPanel:
			return SpeedPanelPrefab;
		case ElementType.Trampoline:
			return TrampolinePrefab;
		case ElementType.Altar:
			return AltarPrefab;
		case ElementType.Collectable:
			return CollectablePrefab;
		case ElementType.BombBall:
			return BombBallPrefab;
		case ElementType.DestructibleBall:
			return DestructibleBallPrefab;
		case ElementType.DestructibleWall:
			return DestructibleWallPrefab;
		case ElementType.GhostTotem:
			return GhostTotemPrefab;
		case ElementType.GravityInvertTotem:
			return GravityInvertPrefab;
		case ElementType.ExplosionTotem:
			return ExplosionTotemPrefab;
		case ElementType.FrictionPlatform:
			return FrictionPlatformPrefab;
		case ElementType.Bumper:
			return BumperPrefab;
		case ElementType.DoorTotem:
			return DoorTotemPrefab;
		case ElementType.DoorButton:
			return DoorButtonPrefab;
		case ElementType.DoorObject:
			return DoorObjectPrefab;
		case ElementType.DoorRotationalObject:
			return DoorRotationalObjectPrefab;
		case ElementType.Portal:
			return PortalPrefab;
		case ElementType.Cannon:
			return CannonPrefab;
		case ElementType.Pillar1x4:
			return Pillar1x4Prefab;
		case ElementType.Pillar2x2:
			return Pillar2x2Prefab;
		case ElementType.Pillar2x4:
			return Pillar2x4Prefab;
		case ElementType.Ramp2x2:
			return Ramp2x2Prefab;
		case ElementType.Ramp4x2:
			return Ramp4x2Prefab;
		case ElementType.CurvedFloor1x1:
			return CurvedFloor1x1Prefab;
		case ElementType.CurvedFloor2x2:
			return CurvedFloor2x2Prefab;
		case ElementType.SmallGround:
			return SmallGroundPrefab;
		case ElementType.MediumGround:
			return MediumGroundPrefab;
		case ElementType.LargeGround:
			return LargeGroundPrefab;

		// Any type without a case logs an error through the AGLog singleton and returns null, so
		// callers must handle a null prefab.
		default:
			Singleton<AGLog>.Instance.LogError ("Element with type " + elementType + " doesn't have an associated prefab");
			return null;
		}
	}
}
