/// <summary>
/// 目線の方向
/// </summary>
public enum DIRECTION
{
	NONE		= 0,	//　直進
	/// <summary>
	/// The four single directions are bits 1, 2, 4 and 8, and every other member is their OR. For
	/// example, LEFT_ALL 3 = 1|2, and ALL is 15.
	/// </summary>
	LEFT_UP		= 1,	//　左上
	LEFT_DOWN	= 2,	//　左下
	RIGHT_UP	= 4,	//　右上
	RIGHT_DOWN	= 8,	//　右下
	LEFT_ALL	= 3,	//　左
	UP_ALL		= 5,	//　上
	LEFT_UP_SYM = 9,    //　左斜め
	RIGHT_UP_SYM= 6,    //　右斜め
	DOWN_ALL	= 10,	//　下
	RIGHT_ALL	= 12,	//　右
	NON_LEFT_UP	= 14,	//　左上以外
	NON_LEFT_DOWN = 13,	//　左下以外
	NON_RIGH_UP	= 11,	//　右上以外
	NON_RIGH_DOWN = 7,	//　右下以外
	ALL			= 15,	//　全方向
}
