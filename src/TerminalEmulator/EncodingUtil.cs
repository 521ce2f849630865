/*
 * Pairs display names with encoding types by array position and finds a type's position, treating
 * plain UTF8 as the utf-8 entry at index 0 and returning -1 for types not listed.
 */
namespace Selvotia.TerminalEmulator {
public static class EncodingUtil {

	public static string[] ENCODING_DESCRIPTIONS = new string[]{"utf-8", "shift-jis", "euc-jp", "euc-cn", "euc-kr", "iso-8859-1", "gb2312", "BIG5", "OEM850"};
	public static EncodingType[] ENCODNG_TYPES = new EncodingType[]{EncodingType.UTF8_Latin, EncodingType.SHIFT_JIS, EncodingType.EUC_JP, EncodingType.EUC_CN, EncodingType.EUC_KR, EncodingType.ISO8859_1, EncodingType.GB2312, EncodingType.BIG5, EncodingType.OEM850};

	public static int IndexOf(EncodingType et) {
		for(int i=0; i<ENCODNG_TYPES.Length; i++)
			if(ENCODNG_TYPES[i]==et) return i;
		if(et==EncodingType.UTF8) return 0;
		else
			return -1;
	}

}

}
