/*
 * Base behaviour for spawned obstacles that begin moving, animating and playing sound only once
 * the runner gets close. OnSpawned reads the level's move speed and polls CheckTrigger every 0.2
 * s; when the obstacle comes within triggerDistance ahead of the run distance, PerformAnimation
 * runs once and polling stops. Pause and game-over notifications freeze the animator, iTween and
 * audio, and resume restores the animator and iTween. OnDespawned undoes motion, rotation, sound
 * and effect and cancels every pending invoke, so the next spawn starts clean.
 */
using UnityEngine;
using System.Collections;

public class ObstacleObject : InfiniteObject
{
	public bool moveHorizontal = false;
	public bool loopHorizontal = false;
	public bool moveVertical = false;
	public bool playSound = false;
	public Transform flipPart;
	public Transform obstacleFx;
	
	public bool hasAnimation = true;
	public float triggerDistance = 10;
	public bool needResetAnimation = true;
	protected float moveSpeed = 10;
	/// <summary>
	/// The speed the animator returns to on resume. Start sets it to 1.3 for objects whose name
	/// contains O_Chihan_tabanche and to 1 for all others.
	/// </summary>
	private float origAnimSpeed = 1;
	
	private Vector3 flipPartOriginRotation;
	protected Animator _animator;
	private AudioSource[] audios;

	void Start()
	{
		_animator = GetComponent<Animator>();
		if(flipPart != null)
		{
			flipPartOriginRotation = flipPart.rotation.eulerAngles;
		}
		if(obstacleFx != null)
		{
			obstacleFx.gameObject.SetActive(false);
		}
		// Needs GameManager.instance to exist when Start runs.
		GameManager.instance.OnResumeNotify += new GameManager.ResumeGameNotify(OnGameResume);
		GameManager.instance.OnPauseNotify += new GameManager.PauseGameNotify(OnPauseGame);
		GameManager.instance.OnGameOverNotify += new GameManager.GameOverNotify(OnGameOver);

		if (_animator != null)
		{
			if (gameObject.name.Contains("O_Chihan_tabanche"))
			{
				origAnimSpeed = 1.3f;
			}
			else
			{
				origAnimSpeed = 1.0f;
			}
			_animator.speed = origAnimSpeed;
		}
	}

	public void OnGameResume()
	{
		if(_animator != null && hasAnimation)
		{
			_animator.speed = origAnimSpeed;
		}
		iTween.Resume(gameObject);
	}
	
	public void OnPauseGame()
	{
		setPauseState();
	}
	
	public void OnGameOver()
	{
		setPauseState();
	}
	
	/// <summary>
	/// Shared by pause and game over. Audio stops only when playSound is set, and OnGameResume
	/// restarts only the animator and iTween, not the audio.
	/// </summary>
	private void setPauseState()
	{
		if(_animator != null && hasAnimation)
		{
			_animator.speed = 0;
		}
		iTween.Pause(gameObject);
		audios = GetComponentsInChildren<AudioSource>();
		if(playSound && audios != null)
		{
			for(int i = 0; i < audios.Length; i++)
			{
				audios[i].Stop();
			}
		}
	}

	/// <summary>
	/// CheckTrigger calls this once per spawn. It restarts the default state and starts whichever
	/// motion, sound and effect flags are on; sound plays only if the audio manager has it enabled.
	/// </summary>
	public override void PerformAnimation()
	{
		if(_animator != null && hasAnimation)
		{
			_animator.Play("Base Layer.default");
		}
		if(moveHorizontal)
		{
			MoveHorizontal();
		}
		if(moveVertical)
		{
			MoveVertical();
		}
		if(playSound && AudioManager.instance.isSoundEnable)
		{
			AudioSource[] audios = GetComponentsInChildren<AudioSource>();
			if(audios != null)
			{
				for(int i = 0; i < audios.Length; i++)
				{
					audios[i].Play();
				}
			}
		}
		if(obstacleFx != null)
		{
			obstacleFx.gameObject.SetActive(true);
		}
	}

	public override void OnSpawned()
	{
		base.OnSpawned();
		if(GameManager.instance != null)
		{
			moveSpeed = GameConfig.GetObstacleSpeed(GameManager.instance.GetCurGameLevel());
		}
		else
		{
			moveSpeed = GameConfig.GetObstacleSpeed(GameLevel.Easy);
		}
		// Polling starts only when there is something to trigger, so an obstacle with all four
		// flags off never runs PerformAnimation from here.
		if(moveHorizontal || moveVertical || hasAnimation || playSound)
		{
			InvokeRepeating("CheckTrigger", 0.2f, 0.2f);
		}
	}
	
	public override void OnDespawned()
	{
		base.OnDespawned();
		if(_animator != null && hasAnimation && needResetAnimation)
		{
			_animator.Play("Base Layer.Empty");
		}
		if(flipPart != null)
		{
			flipPart.rotation = Quaternion.Euler(flipPartOriginRotation);
		}
		if(playSound)
		{
			AudioSource[] audios = GetComponentsInChildren<AudioSource>();
			if(audios != null)
			{
				for(int i = 0; i < audios.Length; i++)
				{
					audios[i].Stop();
				}
			}
		}
		if(obstacleFx != null)
		{
			obstacleFx.gameObject.SetActive(false);
		}
		
		// Stops all tweens and every pending Invoke, including CheckTrigger polling, Flip and
		// MoveHorizontalLoop.
		iTween.Stop(gameObject);
		CancelInvoke();
	}
	
	/// <summary>
	/// Has two modes. With flipPart, the obstacle travels to x 1.6 at 3.2 units/s and then flips
	/// and enters the ping-pong loop. Without it, the obstacle mirrors across x 0 in 1 s, so x 2
	/// moves to -2.
	/// </summary>
	private void MoveHorizontal()
	{
		Vector3 pos = transform.position;
		float originX = pos.x;
		float destX = 0.0f;
		float time = 1.0f;
		Hashtable args = new Hashtable();
		if(flipPart != null)
		{
			destX = 1.6f;
			// Time for the first leg at 3.2 units/s. From x 0 it is (1.6 - 0) / 3.2 = 0.5 s, and
			// from x -1.6 it is 1 s.
			time = (destX - originX) / (3.2f);
			iTween.MoveTo(gameObject, iTween.Hash("x", destX, "time", time, "easetype", iTween.EaseType.linear));
			Invoke("Flip", time);
			Invoke("MoveHorizontalLoop", time);
		}
		else
		{
			destX = -originX;
			args.Add("x", destX);
			args.Add("time", time);
			args.Add("easetype", iTween.EaseType.linear);
			iTween.MoveTo(gameObject, args);
		}
	}

	/// <summary>
	/// Replaces the first leg with an endless ping-pong between x 1.6 and -1.6, 1 s per leg.
	/// Flipping every second keeps flipPart turned the way it moves.
	/// </summary>
	private void MoveHorizontalLoop()
	{
		iTween.Stop(gameObject);
		Hashtable args = new Hashtable();
		args.Add("x", -1.6f);
		args.Add("time", 1.0f);
		args.Add("easetype", iTween.EaseType.linear);
		args.Add("looptype", iTween.LoopType.pingPong);
		iTween.MoveTo(gameObject, args);
		InvokeRepeating("Flip", 1, 1);
	}
	
	private void Flip()
	{
		if(flipPart != null)
		{
			Vector3 rotation = flipPart.rotation.eulerAngles;
			rotation.y += 180;
			flipPart.rotation = Quaternion.Euler(rotation);
		}
	}
	
	private void MoveVertical()
	{
		float origZ = transform.position.z;
		float destZ = origZ - 50;
		// Covers 50 units scaled by animator speed (1 without an Animator). At moveSpeed 10 and
		// speed 1 that takes 5 s. A speed of 0 divides by zero.
		float time = 50 / (moveSpeed * (_animator != null ? _animator.speed : 1));
		
		iTween.MoveTo( gameObject, iTween.Hash("z", destZ, "time", time, "easetype", iTween.EaseType.linear));
	}
	
	/// <summary>
	/// Distance is measured only along z. At z 110, with run distance 100 and triggerDistance 10,
	/// 10 &lt;= 10 triggers; an obstacle already behind the runner also triggers.
	/// </summary>
	private void CheckTrigger()
	{
		if(moveHorizontal || moveVertical || hasAnimation || playSound)
		{
			if(GameManager.instance != null)
			{
				float curRunDist = GameManager.instance.GetCurDistance();
				Vector3 pos = transform.position;
				if(pos.z - curRunDist <= triggerDistance)
				{
					PerformAnimation();
					CancelInvoke("CheckTrigger");
				}
			}
		}
	}
}
