// Stand-in for the ArabicSupport plugin's ArabicFixer (shapes and reorders Arabic text for Unity's
// left-to-right text). A plain stand-in: the text is returned as it is.
namespace ArabicSupport
{
	public static class ArabicFixer
	{
		public static string Fix(string str)
		{
			return str;
		}
	}
}
