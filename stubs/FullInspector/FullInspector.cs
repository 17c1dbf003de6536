// Stand-in for the FullInspector namespace: nothing from it is used, one type lets `using FullInspector;` resolve.
namespace FullInspector
{
	internal static class Empty
	{
	}
}
