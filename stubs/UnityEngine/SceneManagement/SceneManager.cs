// Stand-in for Unity's UnityEngine.SceneManagement: the game's files import the namespace but call nothing in it (scenes load through Application.LoadLevel).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
