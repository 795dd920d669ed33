/*
 * Runs a decorated house whose entry points are tracked as bits of used. IsUsable takes the first
 * free entry point near the character, sets its bit, and deep-copies the matching RoutineParam. It
 * rewrites the copy's route points with TransformPoint and hands the copy back, and Finish clears
 * the bit. With simultaneousUse off, one character blocks the whole house; with it on, each entry
 * point is reserved separately. Gimmick calls flicker random lights or open the door for a while,
 * spiders start at staggered times, and a tap toggles the post.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// ハロウィン2015デコパーツ屋敷のハウス2
/// </summary>
public class Halloween15House2 : DecopartsManager 
{
	//##============================================================================================================
	// 型宣言
	
	// ギミック種別をハードコーディング
	[System.SerializableAttribute]
	public enum GimikType
	{
		/// <summary>
		/// NONE falls to the default branch of GimikEventCall and does nothing.
		/// </summary>
		NONE,
		LIGHT,
		DOOR,
	};
	
	// キャラの動作種別をハードコーディング
	[System.SerializableAttribute]
	public enum ActionType
	{
		JUMP,		// ジャンプで移動
		WALK,		// 歩いて移動
		RUN,		// 走って移動
		SLEEP,		// 寝かせる
		ACTION,		// その場でアクションのみ
		WAIT,		// 今を維持
	};

	//シリアライズ化しないとこのインスペクタがいじれない
	[System.SerializableAttribute]
	public class Route : System.ICloneable
	{
		public Vector3	p;				// 移動先（対象物からのオフセット）
		public ActionType		actionType;		// 移動方法
		public GimikType		gimikType;		// ギミック（アニメーションではできない演出）
		
		public float    runningSpeed = 1f;	// 走ったときのスピード
		public float	actionTime = 0.2f;	// その場でアクションするときのアクション時間
		public float	waitTime = 2f;	// 動作後の待ち時間
		public float	charaRotate;		// 上記移動先到着後、指定方向に向く
		public bool		reversePoint;	// 回転先を反転する
		public bool		end;			// 終了ポイント
        
		// コピーを作成
		public object Clone()
		{
			// Every field of Route is a value type, so the memberwise copy shares nothing with the
			// original.
			return (Halloween15House2.Route)this.MemberwiseClone();
		}
	};
	
	// 入室ルーチン
	[System.SerializableAttribute]
	public class RoutineParam : System.ICloneable
	{
		public Route[]	routes;			// 入場経路
		public Route[]	exit;			// 退場経路
		/// <summary>
		/// Holds the single bit 1 &lt;&lt; i of the entry point taken; Finish clears bits with
		/// &amp;= ~, so it needs this mask rather than the index.
		/// </summary>
		public int		useFlag;		// 仕様状態
		public Vector3	entryPoint;		// 計算済みの入り口
		public bool		used;			// 仕様済み
		public int		index;			// 経路計算用インデックス

		// 個別経路用配列のクローン作成用
		 private static Route[] RoutesClone(Route[] routes)
		{
			Route[] clone = new Route[routes.Length];

			for (int i = 0; i < clone.Length; ++i)
			{
				clone[i] = (Halloween15House2.Route)routes[i].Clone();
			}
			
			return clone;
		}
		
		public object Clone()
		{
			// A memberwise copy would share the route arrays with m_param, so both arrays are
			// replaced before _NormalizeRoutes rewrites them.
			RoutineParam clone = (Halloween15House2.RoutineParam)this.MemberwiseClone();

			clone.routes = RoutesClone(routes);
			clone.exit = RoutesClone(exit);

			return clone;
		}
	};


	//##============================================================================================================
	// 制御用メンバ変数
	
	// 入室経路
	[SerializeField] bool			simultaneousUse = false;// 同時に使われることがあるオブジェクトか
	/// <summary>
	/// m_param[i] pairs with entryPoints[i]; IsUsable indexes both with the same i, so entryPoints
	/// must be at least as long.
	/// </summary>
	public RoutineParam[]			m_param;				// 行動パラメーター
	public Vector3[]				entryPoints;			// 入口一覧
	public Vector3 					baseOffset = new Vector3(0, 0, 0.012f);	// 基本オフセット
	public float 					jumpSpeed = 7.2f;		// ジャンプ速度
	public float 					endParsent = 30.0f;		// 入場終了時の画面内の大きさ
	public float 					waitTimeOnTop = 0.5f;	// 木登りの最上部で指定位置を向いて静止する時間
	public Vector3 					reverseBaseOffset;		// 反転時のオフセット
	public float 					reverseParsent = 100f;	// 反転時の大きさ
	public Vector3 					sitdownOffset;			// 座るときのオフセット
	public Vector3 					jumpOffset;				// 飛び降りるときのオフセット
	public float				 	sitdownTime;			// 座るまでの時間
	public float 					roomPersent = 50f;		// 部屋の中に入った際に色味を変える要の調整
	public float 					minPlayTime = 10f;		// リソース消費防止用の最小再生時間
	public float 					maxPlayTime = 20f;		// リソース消費防止用の最大再生時間

	// サウンド
	[SerializeField] TapSound m_soundAction;

	// クモのオブジェクト
	[SerializeField] Animation[] m_SpiderAnim;
	
	// 点灯用スプライト
	[SerializeField] exSprite[] m_LightList;
	
	// ドア
	[SerializeField] GameObject openDoor;
	[SerializeField] GameObject closeDoor;
	[SerializeField] GameObject openPost;
	[SerializeField] GameObject closePost;
	[SerializeField] Stack<int> m_playIndex = new Stack<int>();

	//##============================================================================================================
	// 動作用メンバ変数
	int		used;

	// ステート変更用
	[SerializeField] CharacterState m_CurrentState = CharacterState.Decoparts_Halloween15House2;

	// ライト点滅フラグ
	public bool Lighting
	{
		set { lighting = value; }
	}
	/// <summary>
	/// Checked on each pass of _LightRandCounter; clearing it ends running flicker loops after
	/// their current wait.
	/// </summary>
	private bool lighting = true;

	//##============================================================================================================
	// 管理用のメンバ変数
	
	// ポストの開閉状態
	bool tapped = false;

	//##============================================================================================================
	// 取得用メソッド
	
	// 返還済みのポイントを返す
	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn (this.entryPoints);
	}
	
	// このハウスは使われているか
	public override bool IsBusy() { return this.used != 0; }
	
	// このハウスは入り口全てが使われているか
	public override bool IsAllBusy()
	{
		// With simultaneous use, every entry bit must be set: three entry points give a full mask
		// of (1 << 3) - 1 = 7, binary 111.
		return (!simultaneousUse && used != 0) || (simultaneousUse && used == (1 << this.entryPoints.Length) - 1);
	}
	
	// アニメーション中か 多数利用している場合は IsAllBusy　と同じ処理
	public override bool IsPlayingAnimation() { return !simultaneousUse? IsBusy() : IsAllBusy(); }
	
	// 指定の入り口が使われているか
	public override bool IsBusyByEntryPoint( int entryPointIndex )
	{
		if(simultaneousUse)
		{
			// Shift binds tighter than &, so this tests bit entryPointIndex: index 1 with used set
			// to 0b010 is busy.
			return ((1 << entryPointIndex & used) != 0);
		}
		return this.used != 0;
	}
	
	//##============================================================================================================
	// 管理用メソッド
	
	void Awake()
	{
		base.Awake();
		this.used = 0;
		StartCoroutine (this._RandomSpider ());
		this.LightFadeOut ();
	}
	
	IEnumerator _RandomSpider()
	{
		for(int i = 0; i < m_SpiderAnim.Length; i++)
		{
			// Each spider waits a random 1 second to clip length after the previous one starts, so
			// the delays add up.
			yield return new WaitForSeconds(Random.Range(1.0f,m_SpiderAnim[i].clip.length));
			m_SpiderAnim[i].Play ();
			m_SpiderAnim[i].playAutomatically = true;
		}
		yield return null;
	}
	
	public void LightFadeOut()
	{
		for(int i = 0; i < m_LightList.Length; i++)
		{			
			m_LightList[i].color = new Color(1.0f,1.0f,1.0f,0f);
			if(m_LightList[i].enabled)
			{
				m_LightList[i].enabled = false;
			}
		}
	}
	
	public IEnumerator LightFadeIn()
	{
		for(int i = 0; i < m_LightList.Length; i++)
		{			
			// Each light rolls its own number, so light i comes on with chance 1/N: with four
			// lights each has 25%, and zero, one or several may end up lit.
			int _rand = Random.Range(0,m_LightList.Length);
			if (_rand == i) {
				m_LightList[i].enabled = true;
				m_LightList[i].color = new Color(1.0f,1.0f,1.0f,1.0f);
			} else {
				m_LightList[i].enabled = false;
				m_LightList[i].color = new Color(1.0f,1.0f,1.0f,0f);
			}
			yield return new WaitForSeconds(0.01f);
		}
		yield return null;
	}
	
	// ギミックイベントを実行
	public void GimikEventCall(GimikType type,float startTimer,bool reverse)
	{
		switch (type) {
		case GimikType.LIGHT:
			if (!reverse) 
			{
				// Setting the flag first lets the new loop run even after an earlier StopAllGimik.
				lighting = true;
				StartCoroutine (this._LightRandCounter ());
			}
			else 
			{
				this.LightFadeOut();
			}
			break;
		case GimikType.DOOR:
			// The door stays open for twice startTimer.
			StartCoroutine (this._DoorEvent (startTimer));
			break;
		default:
			break;
		}
	}
	
	// ランダムでライトを光らせる処理
	IEnumerator _LightRandCounter()
	{
		var time = 20.0f;
		var waitTime = 0.5f;
		var t = 0.0f;
		
		// The loop stops when StopAllGimik clears lighting, or when the summed per-iteration
		// wait time reaches 20.
		while (t < time && lighting) {
			// Each cycle is on for 0.1 to 1.0 seconds and off for 0.1 to 0.5 seconds, so the
			// 20-second budget gives about 14 to 100 flashes.
			float onWait = Random.Range(waitTime/5f,waitTime*2);
			float offWait = Random.Range(waitTime/5f,waitTime);
			t += onWait + offWait;
			// Started without waiting for it; its 0.01-second steps can still be running when
			// LightFadeOut fires.
			StartCoroutine (this.LightFadeIn());
			yield return new WaitForSeconds(onWait);
			LightFadeOut();
			yield return new WaitForSeconds(offWait);
		}
		LightFadeOut();
		yield return null;
	}
	
	// ドアをたまに開く処理
	IEnumerator _DoorEvent(float dt)
	{
		closeDoor.SetActive(false);
		openDoor.SetActive (true);
		yield return new WaitForSeconds(dt * 2);
		openDoor.SetActive (false);
		closeDoor.SetActive(true);
		yield return null;
	}
	
	public void StopAllGimik()
	{
		// used = 0 frees every entrance without Finish calls.
		lighting = false;
		used = 0;
		
		// 続行中のコルーチンがあれば止める
		Coroutine coroutine = StartCoroutine(_LightRandCounter());
		// With lighting already false, the new coroutine skips its loop, turns the lights off and
		// is stopped at its first yield; only this new coroutine is stopped.
		StopCoroutine(coroutine);
		
		LightFadeOut();
		
		// 利用フラグをリセットしておく
		for(int i = 0; i < m_param.Length; i++)
		{
			m_param[i].used = false;
		}
	}

	// タップ後の処理
	public override void TapAction()
	{
		this.tapped = !this.tapped;
		_PostEvent (this.tapped);
	}
	
	// ポストのオープンクローズ処理
	void _PostEvent(bool visible)
	{
		this.openPost.SetActive (visible);
		this.closePost.SetActive (!visible);
	}

	// 入場が完了した処理
	public void Finish(int pIndex)
	{
		// Passing the routine's useFlag frees exactly the entry point it took.
		this.used &= ~pIndex;
	}
	// 入場が完了した処理に再生されるサウンド
	public void PlayRandomSE()
	{
		if(m_soundAction != null)
		{
			m_soundAction.PlayForceRandomSE ();
		}
	}

	/// <summary>
	/// 入場経路の共通計算（入り口検出時に入場関連オブジェクトの方向を考慮した数値に書き換える処理）
	/// </summary>
	void _NormalizeRoutes(Route[] routes)
	{
		for(int i = 0; i < routes.Length; i++)
		{
			// Rewrites in place, so it must only be given cloned arrays, as IsUsable does.
			routes[i].p = TransformPoint(routes[i].p);
		}
	}
	
	// 空いている大手入り口を探して返す
	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		// 一カ所にしか入れない例
		if( !simultaneousUse && used != 0 )
		{
			return null;
		}

		// 通路の中から探す
		var pos = chara.transform.localPosition - this.transform.localPosition;
		
		for(int i=0; i<m_param.Length; ++i)
		{
			// 入り口の候補を返還
			var entryPoint = RevisionTurn (this.entryPoints [i]);
			
			// 使用中の入り口か
			var flag = 1 << i;
			if ((flag & used) != 0)
			{
				continue;
			}
			
			// 大手入り口から近くなくはじく
			if((entryPoint - pos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				// The first free entry point within range wins.
				continue;
			}
			
			// 使用済みのフラッグ
			used |= flag;

			// 本人の行動用クローンパラメータを作成
			Halloween15House2.RoutineParam parameter = (Halloween15House2.RoutineParam)m_param [i].Clone();
			
			// 経路の共通ポイント計算
			this._NormalizeRoutes( parameter.routes );

			// 退室の共通ポイント計算
			this._NormalizeRoutes( parameter.exit );

			// 現在入場している入り口を書き出し
			parameter.entryPoint = TransformPoint(this.entryPoints [i]);
			
			// 使用中の経路のフラッグを格納する
			parameter.useFlag = flag;
			
			// 使用処理を行ったことを記録しておく
			parameter.used = true;
			
			// The bit stays set until Finish clears useFlag or StopAllGimik zeroes used.
			return CreateParam(this.m_CurrentState, parameter);
		}
		// Null when every entry point is reserved or too far away.
		return null;
	}
}
