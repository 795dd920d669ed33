/// <summary>
/// None is 0, the default of any uninitialised CharacterState. Every other member has an explicit
/// number grouped by purpose: hidden 5000, general 10000, customers 15000, customers at decorations
/// 16000, workers 20000, UI poses 30000, decorations 40000, debug 50000, tutorial 60000. Moving
/// lines changes no value; editing a number does.
/// </summary>
public enum CharacterState
{
	// 何もしていない状態
	None = 0,
	// 看板娘専用の非表示
	Hide = 5000,
	// 汎用動作
	Walk = 10000,		// 歩く
	/// <summary>
	/// General actions start at Walk 10000 and may grow up to 14999 before reaching the customer
	/// block.
	/// </summary>
	Glad = 10001,		// うれしい
	Sleep = 10002,		// 睡眠
	GotoDecoparts = 10003, // デコパーツ用の移動
	AccessoryPose = 10004, // アクセサリー用ポーズ
	// 客動作
	Customer_Walk = 15000,					// 歩く
	/// <summary>
	/// New customer states must stay below 16000, where the decoration-customer block starts; 15017
	/// to 15999 are free.
	/// </summary>
	Customer_Wait = 15001,					// 待機
	Customer_UI = 15002,					// UI中
	/// <summary>
	/// Cruise-ship states are 15003 and 15005 to 15007, with CenterParkGo 15004 between them. A
	/// range test over 15003 to 15007 therefore also catches CenterParkGo.
	/// </summary>
	Customer_CruiseShipGo = 15003,			// クルーズ船へGo
	Customer_CenterParkGo = 15004,			// センターパークへGo
	Customer_CruiseShipIn = 15005,			// クルーズ船へin
	Customer_CruiseShipInJump = 15006,		// クルーズ船ジャンプ
	Customer_CruiseShipInWait = 15007,		// クルーズ船でwait
	Customer_WaitStand = 15008,				// 立ち待ち
	Customer_WaitLine = 15009,				// 並び待ち
	Customer_OrderCancel = 15010,			// オーダーキャンセル
	Customer_OrderSuccess = 15011,			// オーダー成功
	/// <summary>
	/// The arrival-event states form the unbroken run 15012 to 15016, with no other state inside
	/// it.
	/// </summary>
	Customer_EventNewCustomerWait = 15012,	// 登場演出用待機
	Customer_EventNewCustomerJump = 15013,	// 登場演出Jump
	Customer_EventNewCustomer = 15014,		// 登場演出歩き
	Customer_EventNewCustomerGladWait = 15015,	// 登場演出喜び
	Customer_EventNewCustomerEnd = 15016,	// 登場演出終了
	// デコパーツ客動作
	Decoparts_Customer_Eat = 16000,				// 飲食店デコパーツに並んでるお客待機（客モデル位置調整用）
	/// <summary>
	/// The Decoparts_ prefix does not place a state in the 40000 block: these customer poses use
	/// 16000 to 16007.
	/// </summary>
	Decoparts_Customer_ShopWaitLine = 16001,	// 飲食店デコパーツに並んでるお客待機（通常ショップ用）
	/// <summary>
	/// The seated customers run Donut, Soup, Ramen, Crepe at 16002 to 16005, but the shops run
	/// Donut, Soup, Crepe, Ramen at 40281 to 40284. No fixed offset maps one list to the other:
	/// 16002 plus 24279 gives DonutShop 40281, yet Ramen 16004 plus 24279 gives CrepeShop 40283.
	/// </summary>
	Decoparts_Customer_EatDonutShop = 16002,	// ドーナッツ用のお席ありお客
	Decoparts_Customer_EatSoupShop = 16003,		// スープ用のお席ありお客
	Decoparts_Customer_EatRamenShop = 16004,	// ラーメン用のお席ありお客
	Decoparts_Customer_EatCrepeShop = 16005,	// クレープ用のお席ありお客
	/// <summary>
	/// These two bench waits are customer poses, separate from the Bench 40000 and WhiteBench 40003
	/// decoration states.
	/// </summary>
	Decoparts_Customer_WaitBench = 16006,		// 長椅子座り待ち
	Decoparts_Customer_WaitWhiteBench = 16007,	// 白い長椅子座り待ち

	// シェフ動作
	CareAnimal = 20000,		// 動物の世話
	/// <summary>
	/// Worker jobs start at 20000. The highest is 20016, so the next job takes 20017.
	/// </summary>
	Farming = 20001,		// 畑
	RockDestroy = 20002,	// 岩破壊
	TreeDestroy = 20003,	// 木破壊
	TreeGrow = 20004,		// 木育成
	Build = 20005,			// 建築
	Facility = 20006,		// 施設
	/// <summary>
	/// There is no plain Fishing member. Fishing work, watching and the rod box are 20007, 20008
	/// and 20009.
	/// </summary>
	Fishing2 = 20007,		// 釣り
	WatchFishing = 20008,	// 釣り観察
	RodBox = 20009,			// 釣り竿箱
	FlowerBedGrow = 20010,	// 花壇の育成
	Explorer = 20011,		// 新事発掘
	Fishery = 20012,		// 漁業施設
	BoatRepair = 20013,		// ボート修理
	WatchFishery = 20014,	// 漁業観客席
	RockBigDestroy = 20015,	// 大岩破壊
	TreeBigDestroy = 20016,	// 大木破壊

	// UI動作
	Purchase = 30000,              // 開発ボタン
	ShopCat = 30001,               // 開店ボタン
	ExtendCat = 30002,             // 拡張ボタン
	IslandIcon = 30003,            // 島ボタン
	GateNyan = 30004,              // ネコゲートカットイン
	TutorialFishing = 30005,	   // チュートリアル釣り
	/// <summary>
	/// Despite its prefix this is a UI-block value, 30006, not a decoration state.
	/// </summary>
	Decoparts_Slope = 30006,	   // 斜面待機
	WaitShop = 30007,			   // 出店用待機モーション
	QuestIcon = 30008,			   // クエスト用待機モーション
	Funassyi = 30009,			   // 船所簿用待機モーション
	UIShopWait = 30010,				// ショップ待機
	AccessoryShop = 30011,			// 服装チェンジショップ
	UIShopCharacter = 30012,		// ショップ待機（キャラ用）
	UIShopStop = 30013,				// ショップ待機（キャラ、正面固定用）
	Focus = 30014,					// 見つめ
	UIShopRecommend = 30015,		// おすすめ紹介
	/// <summary>
	/// ExtendCat 30002 and ExtendCat2 30016 share a comment but are separate values; a check for
	/// one never matches the other.
	/// </summary>
	ExtendCat2 = 30016,	            // 拡張ボタン
	WelCome_Wait = 30017,			// ウェルカム待機
	WelCome_GotoBridge = 30018,
	WelCome_GotoPosition = 30019,	// ウェルカム立ち待機
	WelCome_End = 30020,			// ウェルカム終了
	/// <summary>
	/// MoveTram 30021 and Tutorial_MoveTram 60000 are separate values; code testing one does not
	/// see the other.
	/// </summary>
	MoveTram = 30021,			// 市場の路面電車移動用
	Balloon = 30022,			// 風船にのる

	// デコパーツ
	Decoparts_Bench = 40000,	// 長椅子
	/// <summary>
	/// Decorations run from 40000 to 40298 with no gaps. The next takes 40299, and the block may
	/// grow up to 49999 before the debug block.
	/// </summary>
	Decoparts_BeachChair = 40001,	// ビーチチェア
	Decoparts_Picnicseat = 40002,	// 敷物付きの長椅子
	Decoparts_WhiteBench = 40003,	// 白い長椅子
	Decoparts_Trampoline = 40004,	// トランポリン
	Decoparts_Flower = 40005,	// 花
	Decoparts_Rafflesia = 40006,	// ラプレシア
	Decoparts_DecoHouse = 40007,	// デコレーションのお家
	Decoparts_GoldFishBowl = 40008,	// 金魚鉢
	Decoparts_GoalPost = 40009,
	Decoparts_PlasticPool = 40010,	// プラスティックプール
	/// <summary>
	/// A decoration with a second role has its own state, for example Turret 40011 with
	/// TurretVisitor 40012, and Stage 40036 with StagePerfomer 40037. Pairs need not be adjacent:
	/// Turret2 is 40086 and TurretVisitor2 is 40089.
	/// </summary>
	Decoparts_Turret = 40011,	// ミニマム５
	Decoparts_TurretVisitor = 40012,	// ミニマム５（見学者用）
	Decoparts_Tent = 40013,	// 無人島のテント
	Decoparts_BigPond = 40014,	// あーすの池
	Decoparts_JungleGym = 40015,	// ジャングルジム
	Decoparts_Balanco = 40016,	// ブランコ
	Decoparts_Slide = 40017,	// 滑り台
	Decoparts_CampFireDance = 40018,	// キャンプファイヤーのダンス
	Decoparts_Shower = 40019,
	Decoparts_Seesaw = 40020,	// シーソー
	Decoparts_Hammock = 40021,	// ハンモック
	Decoparts_Seesaw2 = 40022,	// シーソー２
	Decoparts_WhiteGhost = 40023,	// 白い幽霊
	Decoparts_SandBox = 40024,	// 砂場
	Decoparts_Spring = 40025,	// バネ遊具
	Decoparts_Tire = 40026,	// タイヤ
	/// <summary>
	/// ExtendedQueueSystem at 40288 is a separate value from this one at 40027.
	/// </summary>
	Decoparts_QueueSystem = 40027,	// queしすてむ
	Decoparts_Ferris = 40028,	// ふぇりす観覧車
	Decoparts_GramoPhone = 40029,	// 音楽プレイヤー
	Decoparts_MacaronCushion = 40030,	//　まかろん
	Decoparts_MortarAndMallet = 40031,	//　もちつき台
	Decoparts_HalloweenCastle = 40032,	//　ハロウィン城
	Decoparts_HalloweenPumpkinBox = 40033,	//　カボチャボックス
	Decoparts_HalloweenDeadTree = 40034,/*　枯れ木
*/
	Decoparts_Fountain2 = 40035,
	Decoparts_Stage = 40036,
	Decoparts_StagePerfomer = 40037,
	Decoparts_Drum = 40038,
	Decoparts_Piano = 40039,
	Decoparts_Sing = 40040,
	Decoparts_Balloon = 40041,
	Decoparts_Table = 40042,
	Decoparts_MerryGoround = 40043,
	Decoparts_CoffeeCup = 40044,
	Decoparts_HalloweenPan = 40045,
	Decoparts_HalloweenCoffin = 40046,
	Decoparts_BallPool = 40047,
	Decoparts_HalloweenHouse2 = 40048,
	Decoparts_VictoryStand = 40049,
	Decoparts_BallTossGame = 40050,
	Decoparts_Castle = 40051,
	Decoparts_AppleHouse = 40052,
	Decoparts_TreeHouse = 40053,
	Decoparts_TeaPartyTableForThree = 40054,

	// サイン用待機モーション
	Decoparts_SigPose = 40055,

	// サイン用待機モーション
	Decoparts_SigPose_Reserve = 40056,

	// キャンバス前待機
	Decoparts_Canvas = 40057,

	// 椅子に座って食事＋立って食事
	Decoparts_EatOnBench = 40058,

	// お絵描きパレット椅子
	Decoparts_PaletteSeat = 40059,

	// お絵描きパレットソファ
	Decoparts_PaintsSofa = 40060,

	// パンプキンワゴン
	Decoparts_PumpkinWagon = 40061,

	// 脚立
	Decoparts_StepLadder = 40062,

	// ふんすい
	Decoparts_Fountain3 = 40063,

	// いっぱい座れる敷物付きの長椅子
	Decoparts_ExtendedPicnicseat = 40064,

	// 立って食事ができる机椅子一体型
	Decoparts_EatBesideTable = 40065,

	// スノードーム
	Decoparts_SnowDome = 40066,

	// そり椅子
	Decoparts_SleighChair = 40067,

	// クリスマスプレゼントBOX
	Decoparts_ChristmasPresentBox = 40068,

	// スノー小屋
	Decoparts_SnowBrickHouse = 40069,

	// アイスポンド
	Decoparts_IcePond = 40070,

	// トナカイハウス
	Decoparts_ChurchHouse = 40071,

	// 木馬（トナカイ）
	Decoparts_RockingReindeer = 40072,

	// [ハリネズミハウス]
	Decoparts_HouseWithChimney = 40073,

	// [雪だるま城]
	Decoparts_IceCastle = 40074,

	// unused_teacup
	Decoparts_TeaCup = 40075,

	// [キノコプール]
	Decoparts_BigMushroom = 40076,

	// [まったりから暖炉]
	Decoparts_FirePlace = 40077,
	Decoparts_Joyanokane = 40078,

	// [鳥居家]
	Decoparts_Shrine = 40079,

	// [龍神池]
	Decoparts_PondAndBridge = 40080,

	// [ぬる湯スパ]
	Decoparts_Spa = 40081,

	// [夢でしゅん富士]
	Decoparts_Fujisan = 40082,

	Decoparts_Kotatsu = 40083,

	// [首里家]
	Decoparts_HouseWithRide = 40084,

	// [人力車]
	Decoparts_Rickhaw = 40085,

	// 侍キノコ
	Decoparts_Turret2 = 40086,

	// [マドリエ山]
	Decoparts_ClimbMt = 40087,

	// [ごえもん風呂]
	Decoparts_GoemonBath = 40088,

	// 侍キノコ
	Decoparts_TurretVisitor2 = 40089,

	// 神社キノコ
	Decoparts_Shrine2 = 40090,

	// [檜の桶風呂]
	Decoparts_WoodBath = 40091,

	Decoparts_SnowCastle2 = 40092,

	// [雪上キャンプファイヤー]
	Decoparts_SnoopyCampfire = 40093,

	// 雪上滑り台キノコ
	Decoparts_SnowSlide2 = 40094,

	// 窓付きしいたけ家
	Decoparts_HouseWithWindow = 40095,

	// おもちゃピアノ
	Decoparts_ToyPiano = 40096,

	// スヌーピー犬小屋
	Decoparts_SnoopyDogHouse = 40097,

	// 帽子キノコ
	Decoparts_DecoHouseRunning = 40098,

	// 檜風呂
	Decoparts_HinokiBath = 40099,

	// ぷにプロジェクトコラボ雪だるま
	Decoparts_SnowMan2 = 40100,

	//おでんスタンド
	Decoparts_OdenStand = 40101,

	Decoparts_SnoopyCushion = 40102,

	//北欧風ログハウス
	Decoparts_NorthEuroHouse = 40103,

	// アイスステージ
	Decoparts_IceStage = 40104,

	// アイスステージ（演者）
	Decoparts_IceStagePerfomer = 40105,

	// アイスリンク
	Decoparts_IceRink = 40106,

	//にゃんこバス
	Decoparts_NyankoBus = 40107,

	// スキー
	Decoparts_Ski = 40108,

	// 雪をかぶった木
	Decoparts_SnowCoveredTree = 40109,

	// ラブ置物
	Decoparts_LoveObjet = 40110,

	// プリンベッド
	Decoparts_PuddingTrampoline = 40111,

	// パンケーキクッション
	Decoparts_PancakeCushion = 40112,

	// チョコレートファウンテン
	Decoparts_ChocolateFountain = 40113,

	// にゃんこキューピーの石像
	Decoparts_NyankoCupidStatue = 40114,

	// 飛び石
	Decoparts_SteppingStone = 40115,

	// 石釜
	Decoparts_Hearth = 40116,

	// にゃんこかまくら
	Decoparts_NyankoIgloo = 40117,

	// 雪ねこ城 
	Decoparts_SnowCatsle = 40118,

	// 大正ロマンお屋敷 
	Decoparts_JapaneseCastle = 40119,

	// クロール（客用の動き）
	Decoparts_Crawl = 40120,

	// 2人用ブランコ(客のみ)
	Decoparts_BalancoDouble = 40121,

	// タイル門
	Decoparts_TileGate = 40122,

	// 茶室
	Decoparts_TeaRoom = 40123,

	// 背高のっぽ家
	Decoparts_TallHouse = 40124,

	// 塔と池
	Decoparts_TangledPond = 40125,

	// シンデレラ時計
	Decoparts_CinderellaClockTower = 40126,

	// 塔のお家
	Decoparts_TangledHouse = 40127,

	// シンデレラベット
	Decoparts_CinderellaBed = 40128,

	//　小池と桜
	Decoparts_SakuraAndPond = 40129,

	//　大樹の桜
	Decoparts_SakuraBig = 40130,

	//　巾着いっぱいのお家
	Decoparts_EasterEggInTheBag = 40131,

	//　甲板付きのお家
	Decoparts_DeckHouse = 40132,

	//　学校の門
	Decoparts_SchoolGate = 40133,

	//　学校の入口
	Decoparts_School = 40134,

	//　学校の椅子背もたれパーツ
	Decoparts_SchoolChairBack = 40135,

	//　ワレたまごのお家
	Decoparts_EasterEggHouse = 40136,

	//　お城
	Decoparts_JapaneseCastle2 = 40137,

	//　桜の木
	Decoparts_HanasakaCherryTree = 40138,

	//　机
	Decoparts_TableFourNonAction = 40139,

	// にゃんこウユニ塩原
	Decoparts_SalarDeUyuni = 40140,

	// 大きな木
	Decoparts_HugeTree = 40141,

	// 窓付きログハウス
	Decoparts_HouseWithWindow2 = 40142,

	// かしわもちベッド
	Decoparts_KashiwaMochiBed = 40143,

	// フレンチ同　
	Decoparts_FrenchShop = 40144,

	// フェネックシートクッション
	Decoparts_FunassyiCushion = 40145,

	// フェネックSはステージ
	Decoparts_FunassyiStage = 40146,

	// フェネックSドーム
	Decoparts_FunassyiDome = 40147,

	// フェネック家
	Decoparts_FunassyiHouse = 40148,

	// フェネックチェア
	Decoparts_FunassyiChair = 40149,

	// 風船バルーン
	Decoparts_FunassyiBalloon = 40150,

	// フェネックトランポリン
	Decoparts_FunassyiTrampoline = 40151,

	// フェネック噴水
	Decoparts_FunassyiFountain = 40152,

	// フェネック洋ナシ
	Decoparts_FunassyiPear = 40153,

	// フェネックSはステージ（演者）
	Decoparts_FunassyiStagePerfomer = 40154,

	// デパートのバネ
	Decoparts_DeptSpring = 40155,

	// 巻貝
	Decoparts_SpiralSlide = 40156,

	// ミニ汽車
	Decoparts_TrainMini = 40157,

	// ベビックレイドル
	Decoparts_BabyCradle = 40158,

	// ベビーカー
	Decoparts_BabyCarriage = 40159,

	// 観覧車
	Decoparts_DeptFerris = 40160,

	// 廻る玉ネコ
	Decoparts_Merry = 40161,

	// ミニネコ
	Decoparts_BabyMerry = 40162,

	//　芝の家
	Decoparts_PlayHouseSheet = 40163,

	//　ウェディングアーチ
	Decoparts_WeddingArch = 40164,

	//　テーブル
	Decoparts_FunassyiPartyTable = 40165,

	//　ウェディングプレイス
	Decoparts_WeddingPlace = 40166,

	//　ウェディングケーキ
	Decoparts_WeddingCake2 = 40167,

	//　ピアノ
	Decoparts_WeddingPiano = 40168,

	//　ウェディングあずまや
	Decoparts_WeddingGazebo = 40169,

	//　つゆらいのかさの家
	Decoparts_RainShelterHouse = 40170,

	//　あじさい寺
	Decoparts_HydrangeaTemple = 40171,

	//　つゆらいの乗っている車
	Decoparts_RainShelterBus = 40172,

	//　大きな池（かたつむり用）
	Decoparts_BigPuddle = 40173,

	//　大きな蓮
	Decoparts_BigLotus = 40174,

	//　大きな傘
	Decoparts_BigUmbrella = 40175,

	//　かたつむりのお家
	Decoparts_SnailHouse = 40176,

	//　フェネックのきのーりシートのひざかけ
	Decoparts_FunassyiSheet = 40177,

	Decoparts_FunassyiUmbrella = 40178,

	//　カエル池
	Decoparts_FrogPond = 40179,

	//　雨雲の家　入って雨雲
	Decoparts_EnterCloudHouse = 40180,

	//　雨雲の家　のって雨雲
	Decoparts_RideCloudHouse = 40181,

	//　雨雲が乗っている車
	Decoparts_CloudRide = 40182,

	//　雨雲に乗って雨っぽいパーティクル
	Decoparts_CloudRain = 40183,

	//　カエルの滑り台
	Decoparts_FrogSlide = 40184,

	//　カエルの噴水
	Decoparts_FrogFountain = 40185,

	//　天体望遠鏡
	Decoparts_StarFesTelescope = 40186,

	//　プラネタリウム
	Decoparts_StarFesDome = 40187,

	//　七夕の池
	Decoparts_StarFesPond = 40188,

	//　星の城
	Decoparts_StarFesCastle = 40189,

	//　大きな笹
	Decoparts_StarFesBigBamboo = 40190,

	//　料亭
	Decoparts_Ryotei = 40191,

	//　ソファ
	Decoparts_Sofa = 40192,

	//　ガチャムク系風船
	Decoparts_GachaMukBalloon = 40193,

	//　ピカピカキッズのステージ
	Decoparts_PKidsStage = 40194,

	//　ピカピカキッズのステージ（演者）
	Decoparts_PKidsStagePerfomer = 40195,

	//　のぼり縄
	Decoparts_RopeClimbing = 40196,

	//　ガチャムク系噴水
	Decoparts_GachaMukFountain = 40197,

	//　スター入りベンチ
	Decoparts_BenchAddEvent = 40198,

	//　ライフガードチェア
	Decoparts_LifeGuardChair = 40199,

	//　ウッドビーチチェア
	Decoparts_WoodBeachChair = 40200,

	//　ビーチハウス
	Decoparts_BeachHouse = 40201,

	//　イベントパーツ：すいかメロン
	Decoparts_EndaiSummer2 = 40202,

	//　南国琉球風のお家
	Decoparts_OkinawaHouse = 40203,

	//　南国椰子風のお家
	Decoparts_TropicalHouse = 40204,

	//　ウォーターコースター
	Decoparts_WaterCoaster = 40205,

	//　ウォータースライダー
	Decoparts_WaterSlideStraight = 40206,

	//　プール
	Decoparts_HugePool = 40207,

	//　南国スパ
	Decoparts_TropicalSpa = 40208,

	//　ウォーターパーク（パーティクル付き）
	Decoparts_WaterPark = 40209,

	//　リゾート和食
	Decoparts_JapaneseCafe = 40210,

	Decoparts_WaterSlideSpiral = 40211,

	//　小麦屋さん
	Decoparts_FlourShop = 40212,

	//　ミカドキノコ
	Decoparts_Turret3 = 40213,

	//　スイカメロンのお家
	Decoparts_WaterMelonBust = 40214,

	//　みこし
	Decoparts_Mikoshi = 40215,

	//　みこし熱狂的ファン
	Decoparts_MikoshiVisitor = 40216,

	//　おみくじ型交換台
	Decoparts_PrizeExchangePlace = 40217,

	//　駄菓子屋台
	Decoparts_StreetStall = 40218,

	//　盆踊り用花火
	Decoparts_EndaiSparkler = 40219,

	//　盆踊り用金魚すくい
	Decoparts_GoldFishScooping = 40220,

	//　（お客電光版用デコ）ミカドキノコ
	Decoparts_TurretVisitor3 = 40221,

	//　盆踊り用山車
	Decoparts_DecoFloat = 40222,

	//　かき氷機
	Decoparts_ShavedIceMachine = 40223,

	//　ミニステージ
	Decoparts_MiniStage = 40224,

	//　（お客電光版用デコ）駄菓子屋台
	Decoparts_StreetStallVisitor = 40225,

	//　お墓
	Decoparts_Grave = 40226,

	//　首無し井戸
	Decoparts_GhostWell = 40227,

	//　劇団コックローチハウス
	Decoparts_HouseWithPhenom = 40228,

	//　誰も居なくなった学校
	Decoparts_AbolishedSchool = 40229,

	//　ハレルーヤ池
	Decoparts_GhostPond = 40230,

	//　ハロウィンの波止場に浮いている家
	Decoparts_Halloween15House2 = 40231,

	//　導かれしジャンプ台
	Decoparts_JumpToBench = 40232,

	//　克のハロウィンの家
	Decoparts_Halloween15House3 = 40233,

	//　ハロウィンいす三種
	Decoparts_HalloweenChairs = 40234,

	//　ボロボロの城
	Decoparts_Halloween15Castle1 = 40235,

	//　ジャック・オー・ランタンの馬車
	Decoparts_Halloween15Carriage = 40236,

	//　フルーツデコパーツ
	Decoparts_FruitsDecoHouse15 = 40237,

	//　フルーツツリーハウス
	Decoparts_FruitsTreeHouse = 40238,

	//　うずまき滑り台
	Decoparts_MultipleSlide = 40239,

	//　寝袋
	Decoparts_FesSleepingBag = 40240,

	//　テント
	Decoparts_FesTent = 40241,

	//　体育館
	Decoparts_SportsAuditorium = 40242,

	//　陸上競技　置きデコパーツ
	Decoparts_SportsSmallDeco1 = 40243,

	//　陸上競技　椅子パーツ
	Decoparts_FesTable = 40244,

	//　陸上競技　トラック
	Decoparts_SportsTrack = 40245,

	//　陸上競技　トラック（観客席付き）
	Decoparts_SportsTrackVisitor = 40246,

	//　きのこ滑り台広場
	Decoparts_AutamnMushroomPlayground = 40247,

	//　落葉幅の寝床
	Decoparts_AutamnLeavesBed = 40248,

	//　ハロウィンステージ
	Decoparts_Halloween15Stage = 40249,

	//　ハロウィンステージ（演者付き）
	Decoparts_Halloween15StagePerformer = 40250,

	//　おにげアスレチック（大）
	Decoparts_AutamnAthleticBig = 40251,

	//　どんぐりの回し車
	Decoparts_RunningWheel = 40252,

	Decoparts_SwingTire = 40253,

	//　おにげアスレチック（小）
	Decoparts_AutamnAthletic = 40254,

	//　キャンプファイヤー
	Decoparts_AutamnBonFire = 40255,

	//　積み木の家
	Decoparts_ToyBlockHouse = 40256,

	//　大きいトランポリン
	Decoparts_ToyTrampolinBig = 40257,

	//　おもちゃの家（エントリー用）
	Decoparts_ToyAirTunnel = 40258,

	//　おもちゃの家（デコパーツ）
	Decoparts_ToyBalloonHouse = 40259,

	//　マルチトランポリン
	Decoparts_TrampolineMulti = 40260,

	//　にゃんのーアーカス
	Decoparts_CircusBalanceBall = 40261,

	//　にゃんのーアーカス2
	Decoparts_CircusTightRope = 40262,

	//　にゃんのーアーカス3
	Decoparts_CircusHouseLoud = 40263,

	//　にゃんのーアーカス4
	Decoparts_CircusHouseWindow = 40264,

	//　にゃんのーアーカス5
	Decoparts_CircusTrapeze = 40265,

	//　にゃん塁アーカス6
	Decoparts_CircusFireRing = 40266,

	//　にゃんのーアーカス7
	Decoparts_CircusStage = 40267,

	//　にゃんのーアーカス8
	Decoparts_CircusStageAudience = 40268,

	//　シャンシャンリング
	Decoparts_HandBells = 40269,

	//　大きいクリスマスツリー
	Decoparts_Xmas15HugeTree = 40270,

	//　アリスオブジェ15
	Decoparts_AliceBottle = 40271,

	//　雪山絵画背景15
	Decoparts_SnowyMountain = 40272,

	//　ドアひとりばんこ
	Decoparts_ManyDoorHouse = 40273,

	//　融けないようにね釣り
	Decoparts_MeltFishing = 40274,

	//　おもちゃ工房
	Decoparts_ToyWorkShop = 40275,

	//　おもちゃ工場
	Decoparts_ToyFactory = 40276,

	//　あたたかいまち
	Decoparts_Xmas2015BigChurch = 40277,

	//　あたたかいまち（観客）2体
	Decoparts_Xmas2015BigChurchSinger = 40278,

	//　あたたかいまち（観客）1体
	Decoparts_Xmas2015BigChurchAudience = 40279,
	// マッチ売りハウス
	Decoparts_Xmas2015DollHouse  = 40280,
	// ドーナツ屋さん
	Decoparts_DonutShop  = 40281,
	// スープ屋さん
	Decoparts_SoupShop  = 40282,
	// クレープ屋さん
	Decoparts_CrepeShop  = 40283,
	// ラーメン屋さん
	Decoparts_RamenShop  = 40284,
	// 神社(高台ver)
	Decoparts_ShrineUpland = 40285,
	// スノーボールファイトステージ
	Decoparts_SnowBallFight = 40286,
	// ローラースケートステージ
	Decoparts_Xmas2015SkatingRink = 40287,
	// 待ち時間が発生しそうなショップ(お客用)
	Decoparts_ExtendedQueueSystem = 40288,
	// お正月羽根つき
	Decoparts_Battledore = 40289,
	// たこあげ
	Decoparts_Kite = 40290,
	// でっかい迷路
	Decoparts_HugeMaze = 40291,
	// へんくつだるまさん
	Decoparts_DroppedDharma = 40292,
	// 四阿
	Decoparts_Pavilion = 40293,
	// 温水青天候風呂
	Decoparts_HotSpringsOpenAirBath = 40294,
	// 砂蒸し風呂
	Decoparts_SandBath = 40295,
	// 滝行場
	Decoparts_WaterFallBath = 40296,
	// 屋形船
	Decoparts_WaterSideViking = 40297,
	// ネコライド
	Decoparts_NyankoRide = 40298,



	// デバッグ用
	DebugJump = 50000,      // デバッグ用ジャンプ
	/// <summary>
	/// Debug states use the 50000 block, apart from AccessoryPose 10004 and AccessoryShop 30011.
	/// </summary>
	AccessoryTool = 50001,  // クラスの所属エディターからテスト用AccessoryToolを呼ぶためのもの

	// チュートリアル
	Tutorial_MoveTram = 60000,	// 市場の路面電車移動

}
