// Stand-in for Vexe's Vexe.Runtime and Vexe.Runtime.Extensions namespaces: the game imports them but uses nothing from them.
namespace Vexe.Runtime
{
	internal static class ImportedNamespace
	{
	}
}

namespace Vexe.Runtime.Extensions
{
	internal static class ImportedNamespace
	{
	}
}
