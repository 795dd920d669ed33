/*
 * Has a cat stand under a rain cloud decoration and react while it rains. DecopartsRoutine offsets
 * entryPoint and pourPoint from the decoration's local position and runs the cat to the pour
 * point. It then starts the particles, plays a surprise or a glad reaction, loops random reactions
 * until a random action time is used up, slows the particles and walks back to the entry point.
 * OnDecopartsMoving stops the particles and puts the cat at the moved decoration's entry point.
 * OnFinished calls Finish with useMask once the routine has started.
 */
using UnityEngine;
using System.Collections;

public class CharacterState_Decoparts_CloudRain : CharacterState_DecopartsBase
{
	private CloudRain.RoutineParam m_Param = null;


	public CharacterState_Decoparts_CloudRain
	( 
		Character chara, 
		CharacterAnimeManager anime,
		object param, 
		bool resume 
	) : base( chara, anime, CharacterState.Decoparts_CloudRain )
	{
		// Do nothing.
	}

	public override void OnFinished()
	{
		base.OnFinished();
		if( this.decoparts != null && this.m_Param != null ) {
			( (CloudRain)this.decoparts ).Finish( this.m_Param.useMask );
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		if( this.m_Param != null && this.decoparts != null ) {
			Vector3 basePosition = this.decoparts.transform.localPosition;
			this.SetPosition( basePosition + this.m_Param.entryPoint );
		}

		if( this.decoparts != null ) {
			((CloudRain)this.decoparts).StopParticle();
		}

		this.RunAsyncAndBlockedResume( base.OnDecopartsMoving(), null );
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine( object _param, bool resumed )
	{
		m_Param = (CloudRain.RoutineParam)_param;
		
		Vector3 decopartsPos = this.decoparts.transform.localPosition;
		Vector3 entryPos = decopartsPos + this.m_Param.entryPoint;
		Vector3 pourPos = decopartsPos + this.m_Param.pourPoint;
		var cloudRain = (CloudRain)this.decoparts;
		
		this.character.SetFront();
		this.SetLookDirectionLR( decopartsPos, false );
		this.GotoRunningLiner( pourPos, false, true );
		yield return null;

		this.character.SetBack();
		this.animeManager.PlayLoop( CharaAnime.Wait, false );
		yield return null;

		this.WaitForSecond( 0.5F );
		yield return null;
		
		cloudRain.StartParticle();
		this.WaitForSecond( 0.5f );
		yield return null;

		// Random.Range(0, 100) yields 0–99, so surprisePercent 30 triggers on 30 of 100 rolls.
		if( Random.Range( 0, 100 ) < this.m_Param.surprisePercent ) {
			// 驚くパターン
			this.character.SetFront();
			// Range(0, 2) returns 0 or 1, an even left/right pick.
			if( Random.Range( 0, 2 ) == 1 ) {
				this.character.SetLeft();
			} else {
				this.character.SetRight();
			}

			this.animeManager.PlayLoop( CharaAnime.Surprise, false );
			yield return null;

			this.animeManager.PlayLoop( CharaAnime.Wait, false );
			yield return null;

			this.character.SetFront();
			this.WaitForSecond( 1.0f );
			yield return null;
		} else {
			// その他の反応
			this.character.SetFront();
			if( Random.Range( 0, 2 ) == 1 ) {
				this.character.SetLeft();
			} else {
				this.character.SetRight();
			}

			this.WaitForSecond( 1.0f );
			yield return null;

			this.PlayAnimeAsync( CharaAnime.Glad, 2 );
			yield return null;
		}

		this.animeManager.PlayLoop( CharaAnime.Wait, false );

		float diffTime = 0.0f;
		float actionTime = Random.Range( this.m_Param.minActionTime, this.m_Param.maxActionTime );

		this.character.SetFront();
		if( Random.Range( 0, 2 ) == 1 ) {
			this.character.SetLeft();
		} else {
			this.character.SetRight();
		}
		// The loop runs at least once because diffTime starts at 0. Each pass adds one frame plus
		// a 2.5–6.5 s wait; for example, with actionTime 8, waits of 3 and 4 leave diffTime just
		// over 7, so a third pass runs.
		while( diffTime <= actionTime ) {
			float startTime = UnityEngine.Time.time;
			// 「驚く」「フリフリ」「楽しい」アニメをランダムで栽培中に流し続ける
			int rand = Random.Range( 0, 100 );
			// The bands 0–32, 33–65 and 66–99 give 33, 33 and 34 percent.
			if( rand < 33 ) {
				this.animeManager.PlayLoop( CharaAnime.Surprise, false );
			} else if( rand < 66 ) {
				this.animeManager.PlayLoop( CharaAnime.FarmCare, false );
			} else {
				this.animeManager.PlayLoop( CharaAnime.Glad, false );
			}

			diffTime += Time.deltaTime;
			yield return null;

			float waitTime = Random.Range( 2.5f, 6.5f );
			this.WaitForSecond( waitTime );
			diffTime += waitTime;

			yield return null;
		}

		this.PlayAnimeAsync( CharaAnime.FarmCare );
		yield return null;

		// The particles wind down during the last wait; StopParticle after the walk back ends
		// whatever remains.
		cloudRain.SlowlyStopParticle();

		this.animeManager.PlayLoop( CharaAnime.Wait, false );
		this.WaitForSecond( 1.0f );
		yield return null;

		base.GotoWalkLiner( entryPos, null );
		yield return null;

		cloudRain.StopParticle();
	}
}
