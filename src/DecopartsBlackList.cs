/*
 * Holds the decoration-part names that DecopartsManager.IsWearingEnable rejects. A listed part is
 * refused by the wait-line and usable checks when the caller asks for the wearing check and the
 * character's accessory can be unset.
 */
using System.Collections.Generic;

public static class DecopartsBlackList {
	/// <summary>
	/// Entries are enum member names, so a match needs the GameObject's transform name to equal the
	/// member name exactly. The set is a static, writable field shared by every manager.
	/// </summary>
	public static HashSet<string> WearingBlackList = new HashSet<string> {
		ItemList.SKIGROUND.ToString(),
		ItemList.SALARDEUYUNI.ToString(),
		// コフィン
		ItemList.HALLOWEENCOFFIN.ToString(),
		ItemList.HEARTBOX.ToString(),
		ItemList.TEACUPRED.ToString(),
		ItemList.TEACUPBLUE.ToString(),
		// スヌーピー
		ItemList.SNOOPYDOGHOUSE.ToString(),
		ItemList.HALLOWEENPUMPKINBOX.ToString(),
		// ボールプール
		ItemList.BALLPOOL.ToString(),
		ItemList.HINAPOOL.ToString(),
		// 花かご
		ItemList.FLOWERBASKET.ToString(),
		ItemList.STARFESHOUSE.ToString(),
		// 北欧小屋
		ItemList.NORTHEUROHOUSE1.ToString(),
		// もつれ小屋
		ItemList.TANGLEDHOUSE.ToString(),
		// あじさい池
		ItemList.HYDRANGEAPOND.ToString(),
		// 池橋
		ItemList.PONDANDBRIDGE.ToString(),
		// カエルすべり台
		ItemList.FROGSLIDE.ToString(),
		// お城の遊具2
		ItemList.CASTLEPLAYEQUIP2.ToString(),
		// らせんすべり台
		ItemList.SPIRALSLIDE.ToString(),
		// かぼちゃ屋台！
		ItemList.PUMPKINWAGON.ToString(),
		ItemList.PUMPKINWAGON2.ToString(),
	};
}
