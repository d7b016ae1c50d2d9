// Stand-in for Vexe's Vexe.Runtime.Types.BaseBehaviour (the editor framework is not here).
namespace Vexe.Runtime.Types
{
	// The base of the game's behaviours that show members in Vexe's inspector; at run time it is a plain MonoBehaviour.
	public abstract class BaseBehaviour : UnityEngine.MonoBehaviour
	{
	}
}
