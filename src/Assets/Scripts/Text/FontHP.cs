/*
 * Sets up the screen-font base class for one bitmap font. Its metrics, glyph count and shared
 * glyph-bounds table are assigned before InitBase builds the font. EffectHPLoss draws its number
 * with this font, and EffectScrollingText extends it.
 */
using UnityEngine;

public class FontHP : ScreenFontBaseClass
{
	
	public FontHP()
	{
	}
	/// <summary>
	/// This array is static, so every instance refers to the same one through charBounds. Each row
	/// holds two ints that the base class reads.
	/// </summary>
	protected static int[,] fontSpecificCharBounds=
	{
		{0,8},
		{15,12},
		{29,17},
		{47,22},
		{71,18},
		{92,27},
		{119,26},
		{146,11},
		{159,15},
		{174, 15},
		{190, 18},
		{209, 19},
		{229, 12},
		{242, 14},
		{259, 11},
		{270, 19},
		{290, 20},
		{313, 17},
		{334, 20},
		{356, 19},
		{377, 21},
		{400, 19},
		{422, 20},
		{444, 20},
		{466, 20},
		{488, 20},
		{510, 11},
		{522, 12},
		{537, 18},
		{558, 19},
		{581, 18},
		{601, 17},
		{619, 27},
		{647, 24},
		{673, 19},
		{694, 21},
		{718, 23},
		{743, 17},
		{764, 17},
		{783, 22},
		{809, 22},
		{835, 11},
		{848,15},
		{867,22},
		{891,16},
		{909,29},
		{940,23},
		{966,25},
		{994,19},
		{1029,25},
		{1057,21},
		{1079,18},
		{1098,20},
		{1120,23},
		{1144,25},
		{1168,33},
		{1200,24},
		{1224, 23},
		{1247, 22},
		{1271, 14},
		{1284,19},
		{1303,14 },
		{1319,20},
		{1338, 18},
		{1356,13},
		{1369,20 },
		{1391,20},
		{1411,17},
		{1428,20},
		{1449,19},
		{1469,16},
		{1485,20},
		{1507,19},
		{1528,12},
		{1541,11},
		{1554,20},
		{1574,11},
		{1587,26},
		{1615,19},
		{1635,20},
		{1657,20},
		{1677,20},
		{1699,15},
		{1715,15},
		{1731,16},
		{1748,19},
		{1768,19},
		{1787,26},
		{1813,21},
		{1833,20},
		{1852,18},
		{1870,17},
		{1892,10},
		{1907,17},
		{1924,20}
	};
	//--------------------------------------------------------------------------
	public void Init(SystemRegistry reg) 
	{
		// Uses Camera.main, so a camera tagged MainCamera must exist when this runs.
		Init(reg,Camera.main);
	}
	//--------------------------------------------------------------------------	
	public void Init(SystemRegistry reg, Camera camera) 
	{
		// All of these fields must be set before InitBase, which runs last.
		globalScale=0.86f;
		MAX_INDEX=94;					 //94 ! and " and # and $ and % and & and ' and ( and ) and * and + and , and - and . and / and 0123456789 and :  and ; and < and =  and > and ? and @ and ABCDEFGHIJKLMNOPQRSTUVWXYZ and [ and \ and ] and ^ and _ and ` and abcdefghijklmnopqrstuvwxyz and { and | and } and ~
		LINE_BREAK_AT_PIXEL=1024;
		NUMBER_OR_ROWS=2;
		FONT_HEIGHT_IN_PIXEL=32.0f;
		charBounds=fontSpecificCharBounds;
		InitBase(reg,camera);
	}
	
	public void EnforceRenderQueue(int queue)
	{
		// sharedMaterial is the material asset used by every renderer that shares it, so the new
		// queue applies to all of them, not only to this text.
		mf.GetComponent<Renderer>().sharedMaterial.renderQueue=queue;
	}
}
