/*
 * Holds static ElementType tables that sort element kinds by role: layout, landscape,
 * solution-usable, dynamic and collector, plus the sets offered for level creation. The creation
 * sets nest. The first set is contained in the second, the second in the third, and the third is
 * the layout table minus Collectable. Every getter returns the shared static array itself, so
 * writing into a returned array changes it for all callers.
 */
using UnityEngine;

public class ElementsManager : MonoBehaviour {
	


	public enum ElementSet{
		All,
		FirstSet,
		SecondSet,
		ThirdSet
	}


	/// <summary>
	/// 26 types. Solution-usable is this list minus Altar, Collectable, Pillar2x4, Ramp2x2, Ramp4x2
	/// and CurvedFloor2x2, leaving 20.
	/// </summary>
	private static ElementType[] layoutElementTypes = {ElementType.PlayerBall, ElementType.Altar, ElementType.Pillar2x2, ElementType.Pillar1x4, ElementType.Trampoline, ElementType.SpeedPanel, ElementType.Bumper, ElementType.BombBall, ElementType.CurvedFloor1x1, ElementType.DestructibleWall, ElementType.DestructibleBall, ElementType.FrictionPlatform, ElementType.GravityInvertTotem, ElementType.GhostTotem, ElementType.ExplosionTotem, ElementType.DoorObject, ElementType.DoorRotationalObject, ElementType.Cannon, ElementType.DoorTotem, ElementType.DoorButton, ElementType.Portal, ElementType.Collectable, ElementType.Pillar2x4, ElementType.Ramp2x2, ElementType.Ramp4x2, ElementType.CurvedFloor2x2};
	/// <summary>
	/// Only the three ground sizes. None of them appear in the layout table.
	/// </summary>
	private static ElementType[] landscapeElementTypes = {ElementType.SmallGround, ElementType.MediumGround, ElementType.LargeGround};
	private static ElementType[] solutionUsableElementTypes = {ElementType.PlayerBall, ElementType.Pillar2x2, ElementType.Pillar1x4, ElementType.Trampoline, ElementType.SpeedPanel, ElementType.Bumper, ElementType.BombBall, ElementType.CurvedFloor1x1, ElementType.DestructibleWall, ElementType.DestructibleBall, ElementType.FrictionPlatform, ElementType.GravityInvertTotem, ElementType.GhostTotem, ElementType.ExplosionTotem, ElementType.DoorObject, ElementType.DoorRotationalObject, ElementType.Cannon, ElementType.DoorTotem, ElementType.DoorButton, ElementType.Portal};
	/// <summary>
	/// The 20 solution-usable types minus Pillar2x2, Pillar1x4 and CurvedFloor1x1, leaving 17.
	/// </summary>
	private static ElementType[] dynamicElementTypes = {ElementType.PlayerBall, ElementType.Trampoline, ElementType.SpeedPanel, ElementType.Bumper, ElementType.BombBall, ElementType.DestructibleWall, ElementType.DestructibleBall, ElementType.FrictionPlatform, ElementType.GravityInvertTotem, ElementType.GhostTotem, ElementType.ExplosionTotem, ElementType.DoorObject, ElementType.DoorRotationalObject, ElementType.Cannon, ElementType.DoorTotem, ElementType.DoorButton, ElementType.Portal};
	/// <summary>
	/// This is the same array instance as layoutElementTypes, not a copy.
	/// </summary>
	public static ElementType[] createLevelAllElementTypes = layoutElementTypes;
	public static ElementType[] createLevelFirstSetElementTypes = {ElementType.PlayerBall, ElementType.Altar, ElementType.Pillar2x2, ElementType.Pillar1x4, ElementType.Trampoline, ElementType.SpeedPanel, ElementType.Bumper, ElementType.BombBall, ElementType.CurvedFloor1x1, ElementType.Pillar2x4, ElementType.Ramp2x2, ElementType.Ramp4x2, ElementType.CurvedFloor2x2 };
	/// <summary>
	/// The first set plus the destructible, friction and three totem types. The third set adds the
	/// door, cannon, button and portal types on top of this.
	/// </summary>
	public static ElementType[] createLevelSecondSetElementTypes = {ElementType.PlayerBall, ElementType.Altar,ElementType.Pillar2x2, ElementType.Pillar1x4, ElementType.Trampoline, ElementType.SpeedPanel, ElementType.Bumper, ElementType.BombBall, ElementType.CurvedFloor1x1, ElementType.DestructibleWall, ElementType.DestructibleBall, ElementType.FrictionPlatform, ElementType.GravityInvertTotem, ElementType.GhostTotem, ElementType.ExplosionTotem, ElementType.Pillar2x4, ElementType.Ramp2x2, ElementType.Ramp4x2, ElementType.CurvedFloor2x2 };
	public static ElementType[] createLevelThirdSetElementTypes = {ElementType.PlayerBall, ElementType.Altar, ElementType.Pillar2x2, ElementType.Pillar1x4, ElementType.Trampoline, ElementType.SpeedPanel, ElementType.Bumper, ElementType.BombBall, ElementType.CurvedFloor1x1, ElementType.DestructibleWall, ElementType.DestructibleBall, ElementType.FrictionPlatform, ElementType.GravityInvertTotem, ElementType.GhostTotem, ElementType.ExplosionTotem, ElementType.DoorObject, ElementType.DoorRotationalObject, ElementType.Cannon, ElementType.DoorTotem, ElementType.DoorButton, ElementType.Portal, ElementType.Pillar2x4, ElementType.Ramp2x2, ElementType.Ramp4x2, ElementType.CurvedFloor2x2 };
	private static ElementType[] collectorElementTypes = {ElementType.PlayerBall, ElementType.DestructibleBall};
	
	public static ElementType[] ElementTypesForSet(ElementSet set){
		switch (set) {
		case ElementSet.All:
			return createLevelAllElementTypes;
		case ElementSet.FirstSet:
			return createLevelFirstSetElementTypes;
		case ElementSet.SecondSet:
			return createLevelSecondSetElementTypes;
		case ElementSet.ThirdSet:
			return createLevelThirdSetElementTypes;
		}
		// Reached only for a value outside the four named sets, such as an int cast to ElementSet.
		// Callers then get null.
		return null;
	}

	public static ElementType[] GetCreateLayoutElementTypes(){
		return layoutElementTypes;
	}

	public static ElementType[] GetLandscapeElementTypes(){
		return landscapeElementTypes;
	}

	public static ElementType[] GetSolutionElementTypes(){
		return solutionUsableElementTypes;
	}

	public static ElementType[] GetCollectorsElementTypes(){
		return collectorElementTypes;
	}
		
	public static bool IsDynamic(ElementType type){
		// A linear scan. For example, Trampoline gives true and Pillar2x2 gives false.
		return System.Array.FindIndex (dynamicElementTypes, t => t == type) >= 0;
	}
}
