// Stand-in for com.fenmetia.DFLibrary: QuickBuy imports the namespace but uses nothing in it, so
// the namespace only has to exist.
namespace com.fenmetia.DFLibrary
{
	internal static class DFLibrary
	{
	}
}
