// The host's part: PrefabManager's prefabs as the project's prefab assets hold them — one table of the element prefabs, and the tool prefabs.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds every element and tool prefab in code, the first time a scene's PrefabManager is filled,
/// and keeps them in a static table shared by all later scenes of the same engine run.
/// </summary>
public static class ElementPrefabs
{
	/// <summary>
	/// Tag given to every ball (player, bomb and destructible balls) in Ball.
	/// </summary>
	const string BallTag = "BallElementTag";
	/// <summary>
	/// Resolved by name once, when the class is first used, and shared by all balls.
	/// </summary>
	static readonly int PlayerWorld = LayerMask.NameToLayer("PlayerWorld");

	// Keyed by PrefabManager's field names; built once per engine run (EngineHost.Reset destroys them)
	static Dictionary<string, GameObject> prefabs;

	// Gives the scene's PrefabManager every prefab it names
	public static void Fill(PrefabManager manager)
	{
		// Rebuilds the table on first use. It also rebuilds when the player ball entry compares
		// equal to null, which Unity's equality gives for a destroyed object. Checking one entry
		// stands for the whole table, because Build refills every key together.
		if (prefabs == null || prefabs["PlayerBallPrefab"] == null) Build();
		// GetFields with no flags returns the public fields. Each one of type GameObject is looked
		// up by its exact name, so every such field needs a key in the table; a missing key throws
		// KeyNotFoundException and stops the fill partway.
		foreach (FieldInfo field in typeof(PrefabManager).GetFields())
			if (field.FieldType == typeof(GameObject)) field.SetValue(manager, prefabs[field.Name]);
	}

	// Each element: its type, its size in world units (sprite and main collider), whether it turns and flips, and its own parts.
	// Colliders built solid are the ones PreventPhysicsOverlapScript turns into triggers while the solution is edited.
	static void Build()
	{
		// A new dictionary on each build, so no prefab from an earlier, destroyed set is left
		// behind.
		prefabs = new Dictionary<string, GameObject>();
		// One row per element. Each row's parts action runs after the shared SpriteRenderer and
		// ElementConfiguration exist, so the actions can fetch them with GetComponent (the
		// collectable's renderer, the rotational door's configuration).
		var table = new (ElementType type, float w, float h, bool rotatable, bool flippable, Action<GameObject> parts)[] {
			(ElementType.PlayerBall, 1f, 1f, false, false, e => { Ball(e); e.AddComponent<MovementTracker>(); }),
			(ElementType.BombBall, 1f, 1f, false, false, e => {
				// Ball adds the circle collider first, so it is the only Collider2D on the object
				// when the bomb asks for one below.
				Ball(e);
				BombScript bomb = e.AddComponent<BombScript>();
				bomb.bombCollider = e.GetComponent<Collider2D>();
				// DefaultRaycastLayers is every layer except Ignore Raycast. That leaves out only
				// the level's background, which GameStart puts on that layer.
				bomb.affectsCollisionLayer = Physics2D.DefaultRaycastLayers;
				bomb.explosionSample = Clip("Explosion");
				bomb.dangerSample = Clip("Danger");
				Node("Explosion", e.transform, typeof(Animator));
			}),
			(ElementType.DestructibleBall, 1f, 1f, false, false, e => {
				Ball(e);
				DestructibleBallScript ball = e.AddComponent<DestructibleBallScript>();
				// The renderer added by the shared step in Build, not a new one.
				ball.ballRenderer = e.GetComponent<SpriteRenderer>();
				ball.destructionClip = Clip("Destruction");
				ball.nudgeClip = Clip("Nudge");
			}),
			(ElementType.Altar, 2f, 1f, false, false, e => {
				// The altar's own trigger takes BoxCollider2D's default size, since no size is set
				// here.
				e.AddComponent<BoxCollider2D>().isTrigger = true;
				e.AddComponent<AudioSource>().clip = Clip("Altar lift");
				AltarConditionScript altar = e.AddComponent<AltarConditionScript>();
				GameObject moving = Node("Moving altar", e.transform, typeof(Rigidbody2D), typeof(SliderJoint2D));
				// Kinematic, so gravity and collisions do not move the lift; only its joint and
				// script do.
				moving.GetComponent<Rigidbody2D>().isKinematic = true;
				Box(moving, 2f, 0.5f);
				altar.movingAltar = moving.GetComponent<Rigidbody2D>();
				altar.altarJoint = moving.GetComponent<SliderJoint2D>();
				// With a 0.5-high box, an anchor at y -0.25 sits on the box's bottom edge.
				altar.altarJoint.anchor = new Vector2(0f, -0.25f);
				// The curve rises from 0 at time 0 to 2 at time 1.
				altar.altarJointAnimation = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 2f));
				altar.movingAltarPS = Add<ParticleSystem>("Particles", e.transform);
				altar.activationFinishedClip = Clip("Altar finished");
				altar.activationSuccessClip = Clip("Altar success");
			}),
			(ElementType.Collectable, 0.6f, 0.6f, false, false, e => {
				// The coin has only a trigger collider and no solid one. Its type is also the one
				// Build gives no PreventPhysicsOverlapScript.
				Collectable coin = e.AddComponent<Collectable>();
				coin.gemCollider = e.AddComponent<CircleCollider2D>();
				coin.gemCollider.radius = 0.3f;
				coin.gemCollider.isTrigger = true;
				coin.spriteRenderer = e.GetComponent<SpriteRenderer>();
				coin.collectAudioPlayer = e.AddComponent<AudioSource>();
				coin.collectAudioPlayer.clip = Clip("Coin");
				coin.animator = e.AddComponent<Animator>();
			}),
			(ElementType.Trampoline, 2f, 0.5f, true, true, e => {
				// A bounciness above 1 gives back more speed than the hit brought in.
				Box(e, 2f, 0.5f).sharedMaterial = new PhysicsMaterial2D { bounciness = 1.2f };
				e.AddComponent<Animator>();
				e.AddComponent<TrampolineSurfaceScript>();
			}),
			(ElementType.SpeedPanel, 2f, 0.5f, true, true, e => {
				Box(e, 2f, 0.3f);
				// A 2 by 1 trigger raised by 0.5 spans y 0 to 1, so it covers the space over the
				// panel, while the solid 0.3-high box spans only -0.15 to 0.15.
				Trigger(Box(e, 2f, 1f), new Vector2(0f, 0.5f));
				e.AddComponent<AudioSource>();
				Node("Lights", e.transform, typeof(Animator));
				SpeedPanelScript panel = e.AddComponent<SpeedPanelScript>();
				panel.powerOnClip = Clip("Power on");
				panel.powerOffClip = Clip("Power off");
			}),
			(ElementType.Bumper, 2f, 0.5f, true, true, e => {
				Box(e, 2f, 0.4f);
				e.AddComponent<Animator>();
				BumperSurfaceScript bumper = e.AddComponent<BumperSurfaceScript>();
				bumper.surfaceCollider = e.AddComponent<EdgeCollider2D>();
				// The edge runs along y 0.25, the top of the 0.5-high sprite. That is 0.05 above
				// the top of the 0.4-high solid box, which is at 0.2.
				bumper.surfaceCollider.points = new[] { new Vector2(-1f, 0.25f), new Vector2(1f, 0.25f) };
				bumper.bumpSFX = e.AddComponent<AudioSource>();
				bumper.bumpSFX.clip = Clip("Bump");
			}),
			(ElementType.FrictionPlatform, 3f, 0.5f, true, true, e => {
				Box(e, 3f, 0.4f);
				FrictionSurfaceScript friction = e.AddComponent<FrictionSurfaceScript>();
				// The 0.3-high trigger raised by 0.35 spans y 0.2 to 0.5, starting exactly at the
				// top of the 0.4-high solid box (0.2). Only a body resting on the surface enters
				// it.
				friction.frictionSurfaceCollider = Trigger(Box(e, 3f, 0.3f), new Vector2(0f, 0.35f));
				friction.frictionSamples = new[] { Clip("Friction 1"), Clip("Friction 2") };
				e.AddComponent<AudioSource>();
			}),
			(ElementType.GravityInvertTotem, 1f, 2f, false, false, e => {
				// Totem gives the trigger and Animator that all four totem types share; each row
				// then adds its own script.
				Totem(e);
				e.AddComponent<GravityShiftTotemScript>().gravityDuration = 2f;
			}),
			(ElementType.GhostTotem, 1f, 2f, false, false, e => {
				Totem(e);
				GhostTotemScript totem = e.AddComponent<GhostTotemScript>();
				totem.ghostSFX = e.AddComponent<AudioSource>();
				totem.ghostSFX.clip = Clip("Ghost");
			}),
			// the bounce totem: the one totem script no other element uses
			(ElementType.ExplosionTotem, 1f, 2f, false, false, e => {
				Totem(e);
				BounceTotemScript totem = e.AddComponent<BounceTotemScript>();
				// A bounciness just under 1, so each bounce loses a little speed.
				totem.bounceMaterial = new PhysicsMaterial2D { bounciness = 0.95f };
				totem.affectsCollisionLayer = Physics2D.DefaultRaycastLayers;
				totem.bounceClip = Clip("Bounce");
			}),
			(ElementType.DoorTotem, 1f, 2f, false, false, e => { Totem(e); e.AddComponent<DoorTotemScript>(); }),
			(ElementType.DoorButton, 1.5f, 0.5f, true, false, e => {
				Box(e, 1.5f, 0.5f);
				RockButtonScript button = e.AddComponent<RockButtonScript>();
				// The activation trigger sits on its own child. At 1.4 by 0.2 raised by 0.3, it
				// spans y 0.2 to 0.4, across the 0.5-high button's top edge at 0.25. The cast
				// holds because Trigger returns the BoxCollider2D it was given.
				button.buttonActivationCollider = (BoxCollider2D)Trigger(Box(Node("Activation", e.transform), 1.4f, 0.2f), new Vector2(0f, 0.3f));
				button.buttonMovementPS = Add<ParticleSystem>("Particles", e.transform);
				EngineHost.SetClipEvents(e.GetComponent<Animator>(), "buttonActivate", 0f, "ReenableAnimation"); // its press clip (on the Animator the script requires) re-arms it at its end
			}),
			(ElementType.DoorObject, 0.5f, 3f, true, true, e => {
				// Only the "Door" child moves: a kinematic body on a slider joint, sized like the
				// whole element.
				DoorObjectScript door = e.AddComponent<DoorObjectScript>();
				GameObject movable = Node("Door", e.transform, typeof(Rigidbody2D), typeof(SliderJoint2D));
				Box(movable, 0.5f, 3f);
				door.doorMovable = movable.GetComponent<Rigidbody2D>();
				door.doorMovable.isKinematic = true;
				movable.GetComponent<SliderJoint2D>().motor = new JointMotor2D { motorSpeed = 2f };
				door.doorSymbolAnimator = Add<Animator>("Symbol", e.transform);
				door.doorMovementPS = Add<ParticleSystem>("Particles", e.transform);
				door.soundFXPlayer = e.AddComponent<AudioSource>();
				door.doorMovementClip = Clip("Door moves");
				door.doorStopClip = Clip("Door stops");
			}),
			(ElementType.DoorRotationalObject, 3f, 0.5f, true, true, e => {
				// Sets the ElementConfiguration made by the shared step in Build, which exists
				// before any parts action runs.
				e.GetComponent<ElementConfiguration>().defaultFlipBehaviour = false;
				DoorRotationalObjectScript door = e.AddComponent<DoorRotationalObjectScript>();
				GameObject movable = Node("Door", e.transform, typeof(Rigidbody2D), typeof(HingeJoint2D), typeof(SpriteRenderer));
				Box(movable, 3f, 0.5f);
				door.doorMovable = movable.GetComponent<Rigidbody2D>();
				door.doorMovable.isKinematic = true;
				door.doorSprite = movable.GetComponent<SpriteRenderer>();
				HingeJoint2D hinge = movable.GetComponent<HingeJoint2D>();
				// An anchor at x -1.5 is the left end of the 3-wide door, so the door swings about
				// that end, within the 0 to 90 limits set below.
				hinge.anchor = new Vector2(-1.5f, 0f);
				hinge.motor = new JointMotor2D { motorSpeed = 90f };
				hinge.limits = new JointAngleLimits2D { min = 0f, max = 90f };
				door.doorSymbolAnimator = Add<Animator>("Symbol", e.transform);
				door.doorMovementPS = Add<ParticleSystem>("Particles", e.transform);
				door.soundFXPlayer = e.AddComponent<AudioSource>();
				door.doorMovementClip = Clip("Door moves");
				door.doorStopClip = Clip("Door stops");
			}),
			(ElementType.Cannon, 2f, 1f, true, true, e => {
				// A kinematic body, so the cannon stays where it was placed while the balls it
				// acts on move.
				e.AddComponent<Rigidbody2D>().isKinematic = true;
				Box(e, 2f, 1f);
				e.AddComponent<Animator>();
				e.AddComponent<AudioSource>();
				CannonScript cannon = e.AddComponent<CannonScript>();
				GameObject attractor = Node("Attractor", e.transform, typeof(PointEffector2D));
				cannon.cannonAttractorCollider = Trigger(Circle(attractor, 1f), Vector2.zero);
				// Offset by 1.2 with width 0.4, the tip spans x 1.0 to 1.4, just past the right
				// end of the 2-wide body at x 1.0.
				cannon.cannonTipCollider = Box(Node("Tip", e.transform), 0.4f, 1f);
				cannon.cannonTipCollider.offset = new Vector2(1.2f, 0f);
				cannon.chargingClip = Clip("Charging");
				cannon.fireClip = Clip("Fire");
			}),
			// a pair of portals, each the other's destination
			(ElementType.Portal, 4f, 1f, false, false, e => {
				// Two children of one 4-wide element, at x -1.5 and x 1.5. Each is then linked to
				// the other.
				PortalScript first = Portal(e, -1.5f), second = Portal(e, 1.5f);
				first.destinationPortal = second;
				second.destinationPortal = first;
			}),
			(ElementType.DestructibleWall, 0.5f, 3f, true, false, e => {
				// The wall has two destruction scripts, one for bombs and one for balls, each with
				// its own clips.
				Box(e, 0.5f, 3f);
				e.AddComponent<BombDestructibleObjectScript>().destructionClip = Clip("Wall destroyed");
				BallDestructiblePlatformScript platform = e.AddComponent<BallDestructiblePlatformScript>();
				platform.destructionClip = Clip("Wall destroyed");
				platform.nudgeClip = Clip("Wall nudged");
			}),
			(ElementType.Pillar2x2, 2f, 2f, true, true, e => Box(e, 2f, 2f)),
			(ElementType.Pillar1x4, 1f, 4f, true, true, e => Box(e, 1f, 4f)),
			(ElementType.Pillar2x4, 2f, 4f, true, true, e => Box(e, 2f, 4f)),
			(ElementType.Ramp2x2, 2f, 2f, true, true, e => Box(e, 2f, 2f)),
			(ElementType.Ramp4x2, 4f, 2f, true, true, e => Box(e, 4f, 2f)),
			(ElementType.CurvedFloor1x1, 1f, 1f, true, true, e => Box(e, 1f, 1f)),
			(ElementType.CurvedFloor2x2, 2f, 2f, true, true, e => Box(e, 2f, 2f)),
			(ElementType.SmallGround, 6f, 1f, false, true, e => Box(e, 6f, 1f)),
			(ElementType.MediumGround, 12f, 1f, false, true, e => Box(e, 12f, 1f)),
			(ElementType.LargeGround, 24f, 1f, false, true, e => Box(e, 24f, 1f)),
		};
		// Order matters in each pass. The sprite and configuration come first, then the row's
		// parts. The renderer list and collider list are gathered only after that, so they include
		// every child the parts added, inactive ones too.
		foreach (var element in table) {
			// The object is named after its element type.
			GameObject e = Prefab(element.type.ToString(), typeof(SpriteRenderer), typeof(ElementConfiguration));
			// The sprite has the row's size in world units, for example 2 by 0.5 for the
			// trampoline.
			e.GetComponent<SpriteRenderer>().sprite = Blank(element.w, element.h);
			ElementConfiguration configuration = e.GetComponent<ElementConfiguration>();
			configuration.type = element.type;
			configuration.isRotatable = element.rotatable;
			configuration.isFlippable = element.flippable;
			configuration.icon = Blank(1f, 1f);
			element.parts(e);
			e.AddComponent<ElementSandboxRenderer>().spriteRenderers = e.GetComponentsInChildren<SpriteRenderer>(true);
			// The collectable is the one element left out. All other elements get the script with
			// only their non-trigger colliders, from the root and every child.
			if (element.type != ElementType.Collectable)
				e.AddComponent<PreventPhysicsOverlapScript>().elementPhysicsColliders =
					Array.FindAll(e.GetComponentsInChildren<Collider2D>(true), collider => !collider.isTrigger);
			// Keys follow PrefabManager's field names: type name plus "Prefab", for example Bumper
			// gives "BumperPrefab". The gravity totem is the one exception, keyed
			// "GravityInvertPrefab".
			prefabs[element.type == ElementType.GravityInvertTotem ? "GravityInvertPrefab" : element.type + "Prefab"] = e;
		}
		// The tool prefabs go into the same table, so one Fill hands over elements and tools
		// together.
		BuildTools();
	}

	// A ball: a dynamic body on the player's layer that every effect (ghost, gravity, bounce, doors, portals) can act on
	static void Ball(GameObject e)
	{
		// If no layer has this name, NameToLayer gives -1.
		e.layer = PlayerWorld;
		e.tag = BallTag;
		Circle(e, 0.5f);
		Rigidbody2D body = e.AddComponent<Rigidbody2D>();
		ObjectPhysicalPropertiesController physics = e.AddComponent<ObjectPhysicalPropertiesController>();
		// The physical properties controller keeps its body in a non-public field, so reflection
		// writes it. If that field is renamed, GetField returns null and SetValue throws
		// NullReferenceException.
		typeof(ObjectPhysicalPropertiesController).GetField("objectRigidbody", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(physics, body);
		e.AddComponent<SpriteCustomShader>();
		e.AddComponent<AudioSource>();
		e.AddComponent<Animator>();
		e.AddComponent<GhostEffectScript>();
		e.AddComponent<GravityShiftEffectScript>();
		e.AddComponent<BounceEffectScript>();
		e.AddComponent<DoorEffectScript>();
		// into a portal the ball darkens, fades out and takes the portal's tint; out of it, the reverse
		PortalEffectScript portal = e.AddComponent<PortalEffectScript>();
		// Both curves run from 1 at time 0 to 0 at time 1, while the tint curve below runs from 0
		// to 1.
		portal.blackAnimation = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
		portal.alphaAnimation = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
		portal.additiveTintAnimation = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		OnCollisionFX fx = e.AddComponent<OnCollisionFX>();
		fx.collisionSoundEffect = Clip("Hit");
		fx.particleFX = Add<ParticleSystem>("Hit particles", e.transform);
	}

	// A totem: the ball passes through its trigger
	static void Totem(GameObject e)
	{
		// The trigger matches the 1 by 2 sprite and is centred on it.
		Trigger(Box(e, 1f, 2f), Vector2.zero);
		e.AddComponent<Animator>();
	}

	static PortalScript Portal(GameObject e, float x)
	{
		// The portal at negative x is named "Portal A" and the other "Portal B"; the two names
		// tell the pair apart.
		GameObject portalObject = Node(x < 0f ? "Portal A" : "Portal B", e.transform, typeof(AudioSource), typeof(Animator), typeof(PointEffector2D));
		portalObject.transform.localPosition = new Vector3(x, 0f, 0f);
		PortalScript portal = portalObject.AddComponent<PortalScript>();
		// Two circle triggers on the same child: a 0.5 radius one for the teleport and a 1 radius
		// one for the attraction. Both casts hold because Circle makes CircleCollider2D.
		portal.teleportTrigger = (CircleCollider2D)Trigger(Circle(portalObject, 0.5f), Vector2.zero);
		portal.attractionCollider = (CircleCollider2D)Trigger(Circle(portalObject, 1f), Vector2.zero);
		portal.portalAttractor = portalObject.GetComponent<PointEffector2D>();
		portal.portalBurstParticles = Add<ParticleSystem>("Burst", portalObject.transform);
		portal.teleportClip = Clip("Teleport");
		return portal;
	}

	// The tools: the element controls (rotation and flip handles, out of the way of the selected element), the movement
	// tracker's points and the drawer's element button
	static void BuildTools()
	{
		// The tool is a prefab, and each level scene instantiates its own copy of it.
		GameObject helperObject = Prefab("ElementControlHelper", typeof(AudioSource), typeof(ElementControlHelper));
		ElementControlHelper helper = helperObject.GetComponent<ElementControlHelper>();
		helper.sfxPlayer = helperObject.GetComponent<AudioSource>();
		helper.objectSelectedClip = Clip("Selected");
		helper.objectUnselectedClip = Clip("Unselected");
		helper.objectMoveClip = Clip("Move");
		helper.objectRotateClip = Clip("Rotate");
		helper.gameSolutionInvalid = Clip("Solution invalid");
		helper.gameSolutionValid = Clip("Solution valid");
		// The move focus renderer is a child of the helper.
		helper.focusOnMove = new[] { Add<SpriteRenderer>("Move focus", helperObject.transform) };
		Circle(helperObject, 1f); // the drag area over the selected element
		helper.rotationHandler = Node("Rotation handler", helperObject.transform, typeof(RotationHandler)).GetComponent<RotationHandler>();
		GameObject grip = Node("Rotation grip", helper.rotationHandler.transform, typeof(SpriteRenderer));
		// The grip sits 2.6 units to the right of the selected element's centre.
		grip.transform.localPosition = new Vector3(2.6f, 0f, 0f);
		helper.focusOnRotation = new[] { grip.GetComponent<SpriteRenderer>() };
		// The touch circle is moved 2.6 to the right, the same as the grip, so dragging the grip
		// turns the element.
		Circle(helper.rotationHandler.gameObject, 0.4f).offset = new Vector2(2.6f, 0f);
		helper.flipHandler = Node("Flip handler", helperObject.transform, typeof(SpriteRenderer), typeof(FlipHandler)).GetComponent<FlipHandler>();
		// The flip handle sits up and to the left, at (-2, 2).
		helper.flipHandler.transform.localPosition = new Vector3(-2f, 2f, 0f);
		// The flip handle plays its clip through the helper's own AudioSource.
		helper.flipHandler.sfxPlayer = helper.sfxPlayer;
		helper.flipHandler.buttonTouchedClip = Clip("Flip");
		Circle(helper.flipHandler.gameObject, 0.4f);
		// Every collider of the helper, on the root and on its children, goes on the controls
		// layer. GameStart sets that layer to collide with no layer, so the handles never push
		// elements.
		foreach (Collider2D control in helperObject.GetComponentsInChildren<Collider2D>(true)) control.gameObject.layer = GameStart.ElementControlsLayer;
		prefabs["ElementControlHelperPrefab"] = helperObject;

		// The movement tracker's point prefabs are bare sprite objects.
		prefabs["MovementTrackerPositionPointPrefab"] = Prefab("Movement tracker position point", typeof(SpriteRenderer));
		prefabs["MovementTrackerCollisionPointPrefab"] = Prefab("Movement tracker collision point", typeof(SpriteRenderer));

		// A UI prefab for the drawer's per-element button, with its icon and count badge as
		// children.
		GameObject buttonObject = Prefab("ElementSelectionButton", typeof(RectTransform), typeof(Image), typeof(ElementSelectionButton));
		ElementSelectionButton button = buttonObject.GetComponent<ElementSelectionButton>();
		button.iconImage = UI<Image>("Icon", buttonObject.transform);
		button.numAvailableElementsBackground = UI<Image>("Count background", buttonObject.transform);
		button.numAvailableElementsTextElement = Text("Count", button.numAvailableElementsBackground.transform);
		// This key has no "Prefab" suffix, so it must match a PrefabManager field of exactly this
		// name.
		prefabs["ElementSelectionButton"] = buttonObject;
	}

	/// <summary>
	/// Adds a box collider of the given size in world units and returns it, so callers can chain
	/// Trigger or set the offset.
	/// </summary>
	static BoxCollider2D Box(GameObject gameObject, float w, float h)
	{
		BoxCollider2D box = gameObject.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		return box;
	}

	/// <summary>
	/// Adds a circle collider of the given radius and returns it for chaining.
	/// </summary>
	static CircleCollider2D Circle(GameObject gameObject, float radius)
	{
		CircleCollider2D circle = gameObject.AddComponent<CircleCollider2D>();
		circle.radius = radius;
		return circle;
	}

	/// <summary>
	/// Changes the collider in place and returns the same object, which is why callers can cast the
	/// result back to the box or circle they passed in.
	/// </summary>
	static Collider2D Trigger(Collider2D collider, Vector2 offset)
	{
		collider.isTrigger = true;
		collider.offset = offset;
		return collider;
	}

	static Sprite Blank(float w, float h)
	{
		// The rect is w×100 by h×100 pixels at 100 pixels per unit, with a centred pivot. So
		// Blank(24, 1) gives a 2400 by 100 rect that spans 24 by 1 world units.
		return Sprite.Create(null, new Rect(0f, 0f, w * 100f, h * 100f), new Vector2(0.5f, 0.5f), 100f);
	}
}
