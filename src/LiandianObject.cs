/*
 * An obstacle that drops a model into place and then runs a timed tapping sequence.
 * PerformAnimation enables the colliders and tweens the model down, and iTween's oncomplete calls
 * StartLiandian. StartLiandian subscribes ProcessLiandian to EasyTouch touch-ups, slows the game
 * to 0.2 and disables input. Each tap on the model raises curTap through three phases whose
 * thresholds OnSpawned loads from GameConfig; reaching Phase3 unsubscribes, restores speed and
 * input and fades the model. StopLiandian ends a sequence early, for example on player contact,
 * and OnDespawned resets everything for reuse, with inLiandian guarding against double
 * subscription and double teardown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LiandianObject : ObstacleObject
{
	/// <summary>
	/// Phases only move forward, at most one per tap, and StopLiandian compares them with &lt;, so
	/// the declaration order matters.
	/// </summary>
	private enum LiandianPhase
	{
		PhaseNone = 0,
		Phase1,
		Phase2,
		Phase3,
	}

	public List<Material> liandianMaterialList = new List<Material>();

	public GameObject shangyanObj;
	public GameObject xiayanObj;
	public Transform xiayanPos;
	public Transform shangyanPos1;
	public Transform shangyanPos2;
	public Transform shangyanPos3;
	
	/// <summary>
	/// Defaults that OnSpawned overwrites. curTap is never reset during a sequence, so these are
	/// cumulative tap counts, not per-phase counts.
	/// </summary>
	private int tapPhase1 = 3;
	private int tapPhase2 = 10;
	private int tapPhase3 = 20;
	
	private Transform liandianModel;
	private Collider selfCollider;
	private Collider liandianCollider;
	private int curTap = 0;
	/// <summary>
	/// True from StartLiandian until Phase3 or StopLiandian. It decides whether ProcessLiandian
	/// acts on taps and whether contact hurts the player.
	/// </summary>
	private bool inLiandian = false;
	private LiandianPhase phase = LiandianPhase.PhaseNone;
	
	private Renderer[] _renderers;
	private Material modelMat;
		
	private void Start()
	{
		_animator = GetComponent<Animator>();
		if (_animator == null)
			Debug.LogError("There must be an Animator on Liandian model!");
		liandianModel = transform.Find("Model");
		if (liandianModel == null)
			Debug.LogError("There must be a liandian model!");
		_renderers = GetComponentsInChildren<Renderer>();
		selfCollider = collider;
		liandianCollider = liandianModel.collider;
		// Both colliders start off and the model hidden, so nothing collides or shows until
		// PerformAnimation.
		selfCollider.enabled = false;
		liandianCollider.enabled = false;
		liandianModel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// This runs every physics step while hasAnimation is set, so any other animator speed written
	/// elsewhere lasts only until the next step.
	/// </summary>
	void FixedUpdate()
	{
		if(GameManager.instance.isPause || GameManager.instance.isGameOver)
		{
			if(_animator != null && hasAnimation)
			{
				_animator.speed = 0;
			}
		}
		else
		{
			if(_animator != null && hasAnimation)
			{
				_animator.speed = 1;
			}
		}
	}
	
	/// <summary>
	/// On_TouchUp is a static event, so the handler must be removed or it keeps a reference to this
	/// object. StopLiandian removes it itself when a sequence is running, and it also restores
	/// speed and input.
	/// </summary>
	void OnDisable()
	{
		if(inLiandian)
		{
			StopLiandian();
		}
		else
		{
			EasyTouch.On_TouchUp -= ProcessLiandian;
		}
	}	
	
	void OnDestroy()
	{
		if(inLiandian)
		{
			StopLiandian();
		}
		else
		{
			EasyTouch.On_TouchUp -= ProcessLiandian;
		}
	}

	/// <summary>
	/// Picks one entry uniformly. With an empty list, Next(0, 0) returns 0 and the indexer throws.
	/// </summary>
	private Material RandomMaterial()
	{
		System.Random rand = new System.Random();
		int index = rand.Next(0, liandianMaterialList.Count);
		return liandianMaterialList[index];
	}
	
	/// <summary>
	/// Loads the three thresholds for the current level, or for Easy when there is no GameManager,
	/// as a Vector3 with x, y and z in phase order. The int cast truncates, so 2.9 becomes 2.
	/// </summary>
	public override void OnSpawned() 
	{
		base.OnSpawned();
		
		Vector3 liandianCount = Vector3.zero;
		if (GameManager.instance != null)
		{
			liandianCount = GameConfig.GetLiandianCount(GameManager.instance.GetCurGameLevel());
		}
		else
		{
			liandianCount = GameConfig.GetLiandianCount(GameLevel.Easy);
		}
		tapPhase1 = (int)liandianCount.x;
		tapPhase2 = (int)liandianCount.y;
		tapPhase3 = (int)liandianCount.z;
	}
	
	public override void OnDespawned()
	{
		base.OnDespawned();
		
		curTap = 0;
		inLiandian = false;
		phase = LiandianPhase.PhaseNone;
		
		// Lifts the model back to local y 10, so the next drop in PerformAnimation starts from
		// above.
		liandianModel.localPosition = new Vector3(0,10,0);
		liandianModel.gameObject.SetActive(false);
		for(int i = 0; i < _renderers.Length; i++)
		{
			// FadeTo leaves alpha at 0, so each material's alpha is set back to 1 while its RGB is
			// kept.
			Material mat = _renderers[i].material;
			Color color = mat.color;
			mat.color = new Color(color.r, color.g, color.b, 1);
		}
		selfCollider.enabled = false;
		liandianCollider.enabled = false;
		_animator.Play("Base Layer.Empty");
	}
	
	/// <summary>
	/// Does nothing while sprinting or in Adiwang. The object registers as curLiandianObj before
	/// the inLiandian check, so a repeat call during a sequence only re-enables the colliders.
	/// </summary>
	public override void PerformAnimation()
	{
		if(GameManager.instance != null)
		{
			if(GameManager.instance.IsSprinting() || GameManager.instance.IsInAdiwang())
			{
				return;
			}
		}
		selfCollider.enabled = true;
		liandianCollider.enabled = true;
		
		GameManager.instance.curLiandianObj = this;
		
		if(inLiandian)
		{
			return;
		}
		// Drops the model to world y 0 over 0.5 s. iTween calls StartLiandian by name on this
		// gameObject, so renaming that method breaks the chain without an error.
		liandianModel.gameObject.SetActive(true);
		// All child renderers share one randomly chosen material.
		Material mat = RandomMaterial();
		for(int i = 0; i < _renderers.Length; i++)
		{
			_renderers[i].material = mat;
		}
		Vector3 targetPos = liandianModel.position;
		Vector3 newPos = new Vector3(targetPos.x, 0, targetPos.z);
		Hashtable args = new Hashtable();
		args.Add("position", newPos);
		args.Add("time", 0.5f);
		args.Add("easetype", iTween.EaseType.easeInExpo);
		args.Add("oncomplete", "StartLiandian");
		args.Add("oncompletetarget", gameObject);
		iTween.MoveTo(liandianModel.gameObject, args);
	}
	
	/// <summary>
	/// Reached only through the iTween callback. It spawns the xiayan effect and starts taking
	/// taps, slows the game, locks input, shakes the camera and runs the animator at 5; Phase3 or
	/// StopLiandian undoes the speed and input changes.
	/// </summary>
	private void StartLiandian()
	{
		GameObject xiayanGo = Instantiate(xiayanObj, xiayanPos.position, Quaternion.identity) as GameObject;
		EasyTouch.On_TouchUp += ProcessLiandian;
		inLiandian = true;
		if(GameManager.instance != null)
		{
			GameManager.instance.SetInputEnable(false);
			GameManager.instance.SetGameSpeed(0.2f);
			GameManager.instance.ShakeCamera();
			_animator.speed = 5;
		}
	}

	/// <summary>
	/// Ignores pauses and touches whose picked object is not exactly liandianModel. With thresholds
	/// 3, 10 and 20, the 3rd tap enters Phase1, the 10th Phase2 and the 20th Phase3.
	/// </summary>
	private void ProcessLiandian(Gesture gesture)
	{
		if(GameManager.instance.isPause)
		{
			return;
		}
		if(!inLiandian)
		{
			return;
		}
		GameObject pickedObj = gesture.pickObject;
		if(pickedObj != null && (pickedObj.transform == liandianModel))
		{
			curTap ++;
			// In the tutorial the thresholds are fixed at 1, 2 and 3, so every tap advances a
			// phase, and the return skips the normal thresholds. This branch leaves
			// liandianCollider on and does not count numOfLiandian.
			if(TutorialController.Current != null)
			{
				if (phase == LiandianPhase.PhaseNone && curTap >= 1)
				{
					phase = LiandianPhase.Phase1;
					_animator.SetTrigger("Phase1");
					GameObject shangyanGo = Instantiate(shangyanObj, shangyanPos1.position, Quaternion.identity) as GameObject;
				}
				else if (phase == LiandianPhase.Phase1 && curTap >= 2)
				{
					phase = LiandianPhase.Phase2;
					_animator.SetTrigger("Phase2");
					GameObject shangyanGo = Instantiate(shangyanObj, shangyanPos2.position, Quaternion.identity) as GameObject;
				}
				else if (phase == LiandianPhase.Phase2 && curTap >= 3)
				{
					phase = LiandianPhase.Phase3;
					_animator.SetTrigger("Phase3");
					TutorialController.Current.StopShowGesture();
					GameObject shangyanGo = Instantiate(shangyanObj, shangyanPos3.position, Quaternion.identity) as GameObject;
					EasyTouch.On_TouchUp -= ProcessLiandian;
					inLiandian = false;
					selfCollider.enabled = false;
					if(GameManager.instance != null)
					{
						GameManager.instance.SetGameSpeed(1f);
						_animator.speed = 1;
						GameManager.instance.SetInputEnable(true);
					}
					iTween.FadeTo(liandianModel.gameObject, iTween.Hash("alpha", 0f, "time", 1f, "easetype", iTween.EaseType.easeInExpo));
				}
				return;
			}
			
			// Normal play uses the GameConfig thresholds. Phase3 here is the only branch that
			// turns off both colliders and increments numOfLiandian.
			if (phase == LiandianPhase.PhaseNone && curTap >= tapPhase1)
			{
				phase = LiandianPhase.Phase1;
				_animator.SetTrigger("Phase1");
				GameObject shangyanGo = Instantiate(shangyanObj, shangyanPos1.position, Quaternion.identity) as GameObject;
			}
			else if (phase == LiandianPhase.Phase1 && curTap >= tapPhase2)
			{
				phase = LiandianPhase.Phase2;
				_animator.SetTrigger("Phase2");
				GameObject shangyanGo = Instantiate(shangyanObj, shangyanPos2.position, Quaternion.identity) as GameObject;
			}
			else if (phase == LiandianPhase.Phase2 && curTap >= tapPhase3)
			{
				phase = LiandianPhase.Phase3;
				_animator.SetTrigger("Phase3");
				// Clearing inLiandian makes later StopLiandian calls return at once and ends
				// contact damage.
				inLiandian = false;
				EasyTouch.On_TouchUp -= ProcessLiandian;
				selfCollider.enabled = false;
				liandianCollider.enabled = false;
				if(GameManager.instance != null)
				{
					GameManager.instance.SetGameSpeed(1f);
					_animator.speed = 1;
					GameManager.instance.SetInputEnable(true);
				}
				GameObject shangyanGo = Instantiate(shangyanObj, shangyanPos3.position, Quaternion.identity) as GameObject;
				iTween.FadeTo(liandianModel.gameObject, iTween.Hash("alpha", 0f, "time", 1f, "easetype", iTween.EaseType.easeInExpo));
				GameManager.instance.numOfLiandian++;
			}
		}
	}
	
	/// <summary>
	/// Returns at once when no sequence runs. Otherwise it restores input and speed, removes the
	/// tap handler, fades the model and clears curLiandianObj. A sequence stopped before Phase3
	/// jumps the animator directly to the Phase3 state.
	/// </summary>
	public void StopLiandian()
	{
		if(!inLiandian)
		{
			return;
		}
		
		if(GameManager.instance != null)
		{
			GameManager.instance.SetInputEnable(true);
			GameManager.instance.SetGameSpeed(1);
		}
		EasyTouch.On_TouchUp -= ProcessLiandian;
		iTween.FadeTo(liandianModel.gameObject, iTween.Hash("alpha", 0f, "time", 1f, "easetype", iTween.EaseType.easeInExpo));
		inLiandian = false;
		if (GameManager.instance != null)
		{
			GameManager.instance.curLiandianObj = null;
		}
		if (phase < LiandianPhase.Phase3)
		{
			_animator.Play("Base Layer.Phase3");
		}
	}

	/// <summary>
	/// Contact matters only during a sequence. The player takes 1 damage unless ageless, and the
	/// sequence is aborted either way.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if (inLiandian)
		{		
			if(other.CompareTag("Player")) 
			{
				PlayerController player = other.GetComponent<PlayerController>();
				if(player != null)
				{
					if(!player.ageless)
					{
						player.GetHurt(1);	
					}
					StopLiandian();
				}
			}
		}	
	}
}
