// Stand-in for Unity's 2D joints and effectors (the engine is not here): they hold their values; no motor turns, no force is applied.
namespace UnityEngine
{
	public enum JointLimitState2D { Inactive, LowerLimit, UpperLimit, EqualLimits }

	public struct JointMotor2D
	{
		public float motorSpeed { get; set; }
	}

	public struct JointAngleLimits2D
	{
		public float min { get; set; }
		public float max { get; set; }
	}

	public class Joint2D : Behaviour { }

	public class AnchoredJoint2D : Joint2D
	{
		[SerializeField] private Vector2 m_Anchor;
		public Vector2 anchor { get { return m_Anchor; } set { m_Anchor = value; } }
	}

	public sealed class SliderJoint2D : AnchoredJoint2D
	{
		[SerializeField] private JointMotor2D m_Motor;
		public JointMotor2D motor { get { return m_Motor; } set { m_Motor = value; } }
		// Nothing moves the joint to a limit: whoever plays the physics engine's part (a test) sets it.
		public JointLimitState2D limitState { get; set; }
	}

	public sealed class HingeJoint2D : AnchoredJoint2D
	{
		[SerializeField] private JointMotor2D m_Motor;
		[SerializeField] private JointAngleLimits2D m_AngleLimits;
		public JointMotor2D motor { get { return m_Motor; } set { m_Motor = value; } }
		public JointAngleLimits2D limits { get { return m_AngleLimits; } set { m_AngleLimits = value; } }
		// Nothing moves the joint to a limit: whoever plays the physics engine's part (a test) sets it.
		public JointLimitState2D limitState { get; set; }
	}

	public class Effector2D : Behaviour { }

	public sealed class PointEffector2D : Effector2D { }
}
