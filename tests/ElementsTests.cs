// Elements in play: each element's script reacting to the collision and trigger messages the physics engine sends it.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ElementsTests : LevelTest
{
	ElementPlacer placer;
	Rigidbody2D ball;
	Collider2D ballCollider;

	// Level 1 with the given elements added to its layout (as the editor places them), in play
	GameObject[] Play(params (ElementType type, float x, float y)[] elements)
	{
		EnterLevel("level1");
		placer = Find<ElementPlacer>();
		GameObject[] placed = new GameObject[elements.Length];
		// Added straight to the layout, without the drawer, so the level's one drawer element is
		// still free.
		for (int i = 0; i < elements.Length; i++) placed[i] = placer.PlaceLayoutElement(elements[i].type, new Vector2(elements[i].x, elements[i].y), false);
		Frames(2);
		// The drawer trampoline is needed, or Play leaves the state at Solution.
		PlaceFromDrawer(ElementType.Trampoline, new Vector2(-6f, -3.5f));
		Press(Named<Button>("Play button"));
		Assert.Equal(GameController.GameState.Play, State);
		ball = Layout(ElementType.PlayerBall).GetComponent<Rigidbody2D>();
		ballCollider = ball.GetComponent<Collider2D>();
		return placed;
	}

	// Where the physics engine has moved the ball, at rest
	void BallAt(float x, float y)
	{
		ball.position = new Vector2(x, y);
		// The velocity is zeroed so each later check sees only the element's effect.
		ball.velocity = Vector2.zero;
	}

	static Collision2D Hit(Collider2D collider, Vector2 relativeVelocity, Vector2 normal)
	{
		// A single contact whose normal points from the element toward the ball.
		return new Collision2D { collider = collider, rigidbody = collider.attachedRigidbody, relativeVelocity = relativeVelocity, contacts = new[] { new ContactPoint2D { normal = normal } } };
	}

	static bool Animated(GameObject element, string state)
	{
		// Reads layer 0 of the first Animator found among the children.
		return element.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
	}

	[Fact]
	public void TotemsAndSurfacesActOnTheBall()
	{
		GameObject[] e = Play((ElementType.GravityInvertTotem, -10f, 8f), (ElementType.GhostTotem, -8f, 8f), (ElementType.ExplosionTotem, -6f, 8f),
			(ElementType.DoorTotem, -4f, 8f), (ElementType.DoorObject, -2f, 8f), (ElementType.DoorButton, 0f, 8f),
			(ElementType.SpeedPanel, 4f, 8f), (ElementType.Bumper, 8f, 8f), (ElementType.Trampoline, 12f, 8f), (ElementType.FrictionPlatform, 16f, 8f));
		GameObject gravity = e[0], ghost = e[1], bounce = e[2], doorTotem = e[3], door = e[4], button = e[5], speed = e[6], bumper = e[7], trampoline = e[8], friction = e[9];

		// gravity totem: the ball's gravity turned over for the totem's time
		gravity.SendMessage("OnTriggerEnter2D", ballCollider);
		Assert.Equal(-1f, ball.gravityScale);
		// 150 frames outlast the totem's time, so the gravity is back to normal.
		Frames(150);
		Assert.Equal(1f, ball.gravityScale);
		// ghost totem: the ball passes through things, half seen; bounce totem: the ball takes its bouncy material
		ghost.SendMessage("OnTriggerEnter2D", ballCollider);
		Assert.True(ballCollider.isTrigger);
		Assert.Equal(0.5f, ball.GetComponent<SpriteRenderer>().color.a);
		Assert.True(ghost.GetComponent<GhostTotemScript>().ghostSFX.isPlaying);
		bounce.SendMessage("OnTriggerEnter2D", ballCollider);
		Assert.Same(bounce.GetComponent<BounceTotemScript>().bounceMaterial, ballCollider.sharedMaterial);

		// door totem, then the rock button hit from above: the door's motor opens it, then closes it
		SliderJoint2D doorJoint = door.GetComponentInChildren<SliderJoint2D>();
		// The door's motor runs at -2 when closed and +2 when open.
		Assert.Equal(-2f, doorJoint.motor.motorSpeed);
		doorTotem.SendMessage("OnTriggerEnter2D", ballCollider);
		Assert.Equal(2f, doorJoint.motor.motorSpeed);
		Assert.True(Animated(door, "doorActivate"));
		// Above the button, with relative velocity (0, -3) and normal up: a hit from above.
		BallAt(0f, 8.8f);
		button.SendMessage("OnCollisionEnter2D", Hit(ballCollider, new Vector2(0f, -3f), Vector2.up));
		Assert.Equal(-2f, doorJoint.motor.motorSpeed);
		Assert.True(Animated(button, "buttonActivate"));
		// its press clip ends and re-arms it: a second hit opens the door again
		Frames(1);
		button.SendMessage("OnCollisionEnter2D", Hit(ballCollider, new Vector2(0f, -3f), Vector2.up));
		Assert.Equal(2f, doorJoint.motor.motorSpeed);

		// speed panel: a push along it; bumper: a bump off its surface; trampoline: its spring; friction: the ball slowed and held
		BallAt(4f, 8.5f);
		speed.SendMessage("OnTriggerStay2D", ballCollider);
		// At least 10 along x after a single stay message.
		Assert.True(ball.velocity.x >= 10f);
		BallAt(8f, 8.7f);
		bumper.SendMessage("OnCollisionEnter2D", Hit(ballCollider, Vector2.zero, Vector2.up));
		// A zero relative velocity and an up normal give exactly (0, 8).
		Assert.Equal(new Vector2(0f, 8f), ball.velocity);
		Assert.True(bumper.GetComponent<BumperSurfaceScript>().bumpSFX.isPlaying);
		ball.velocity = new Vector2(0f, -5f);
		trampoline.SendMessage("OnCollisionEnter2D", Hit(ballCollider, new Vector2(0f, -5f), Vector2.up));
		Assert.True(Animated(trampoline, "hitSurface"));
		BallAt(16f, 8.8f);
		// The ghost totem left the collider as a trigger; this resets it for the friction check.
		ballCollider.isTrigger = false;
		ball.velocity = new Vector2(4f, 0f);
		friction.SendMessage("OnTriggerEnter2D", ballCollider);
		Frames(3);
		// After three frames the speed is below 4 but not yet zero.
		Assert.InRange(ball.velocity.x, 0.1f, 3.9f);
		Assert.Equal(0f, ball.gravityScale);
	}

	[Fact]
	public void BombsPortalsAndCannonsActOnWhatTheyReach()
	{
		// The bomb is first played in an earlier level scene, so the checks below run in a second
		// one.
		Play((ElementType.BombBall, 0f, 8f)); // a bomb in an earlier level scene
		GameObject[] e = Play((ElementType.BombBall, 0f, 8f), (ElementType.DestructibleWall, 1.5f, 8f), (ElementType.Portal, -10f, 8f),
			(ElementType.Cannon, 10f, 8f), (ElementType.DestructibleBall, 5f, 12f));
		GameObject bomb = e[0], wall = e[1], portal = e[2], cannon = e[3], destructibleBall = e[4];

		// the ball hits the bomb: it explodes (its blast in the auxiliary graphics root), pushes the ball away and destroys the wall next to it
		BallAt(-1.2f, 8f);
		bomb.SendMessage("OnCollisionEnter2D", Hit(ballCollider, new Vector2(1f, 0f), new Vector2(-1f, 0f)));
		Assert.True(Animated(bomb, "activateBomb"));
		Assert.Same(GameObject.Find("Auxiliar graphics root").transform, GameObject.Find("Explosion").transform.parent);
		Assert.True(ball.velocity.x < 0f);
		Assert.True(Animated(wall, "destroyObject"));

		// a hard hit destroys the destructible ball
		Collider2D ground = placer.GetAllLandscapeElements()[0].GetComponent<Collider2D>();
		// The ground hits it at 12 downward, a hard enough hit to destroy it.
		destructibleBall.SendMessage("OnCollisionEnter2D", Hit(ground, new Vector2(0f, -12f), Vector2.up));
		Assert.True(Animated(destructibleBall, "destroyObject"));
		Assert.True(destructibleBall.GetComponent<ObjectPhysicalPropertiesController>().IsObjectDestroyed);

		// a portal takes the ball to its pair: faded out on the way, fully seen again when it leaves
		Transform from = portal.transform.GetChild(0), to = portal.transform.GetChild(1);
		BallAt(from.position.x, from.position.y);
		from.SendMessage("OnTriggerEnter2D", ballCollider);
		Until(() => (ball.position - (Vector2)to.position).magnitude < 0.01f);
		// Fully transparent while travelling.
		Assert.Equal(0f, ball.GetComponent<SpriteRenderer>().color.a);
		BallAt(0f, 14f);
		Until(() => !ball.GetComponent<PortalEffectScript>().isTravelling);
		Assert.Equal(Color.white, ball.GetComponent<SpriteRenderer>().color);
		// a ball that leaves the portal's pull before it is drawn in stays where it went, the portal shut down again
		BallAt(from.position.x, from.position.y);
		from.SendMessage("OnTriggerEnter2D", ballCollider);
		BallAt(0f, 14f);
		Frames(60);
		Assert.Equal(new Vector2(0f, 14f), ball.position);
		Assert.False(ball.GetComponent<PortalEffectScript>().isTravelling);

		// a cannon holds the ball at its center, then fires it along its barrel
		BallAt(10f, 8f);
		cannon.SendMessage("OnTriggerEnter2D", ballCollider);
		// Along +x only, because the cannon is not turned.
		Until(() => ball.velocity == new Vector2(cannon.GetComponent<CannonScript>().impulseSpeed, 0f));
		Assert.False(ball.isKinematic);
	}
}
