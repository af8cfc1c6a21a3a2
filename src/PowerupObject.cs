/*
 * A pickup that starts spinning once within fRotateTriggerDistance ahead of the run distance, then
 * goes to the nearer of up to two players. All distances are compared squared: Start squares both
 * collect radii once, and every comparison uses sqrMagnitude. A coin near a player holding Zhangyu
 * is first marked collected and pulled toward that player's collector each frame until within the
 * normal radius; other pickups are collected where they are. In the reward scene a coin also
 * credits the collector's other controller. OnSpawned attaches a pooled effect for some types, and
 * OnDespawned returns it.
 */
using UnityEngine;

public class PowerupObject : MonoBehaviour 
{
	public float fRotateSpeed = 5.0f;
	public float fRotateTriggerDistance = 25.0f;
	public PowerUpType powerupType;
	[HideInInspector]
	public Transform tPowerupEffect;

	//Private members
	private float fNormalCollectDistance = 1f;
	private float fMagnetCollectDistance = 8.0f;
	
	private ParticleEmitter tEmitter;
	private Transform tSelfTransform;
	/// <summary>
	/// Starts at 0 and eases toward fRotateSpeed once triggered, in degrees per physics step.
	/// </summary>
	private float fFixedRotSpeed = 0.0f;
	private bool bRotateTriggered = false;
	private float fStartTime = 0.0f;
	
	private GameManager hGameManager;
	private PlayerController hLeftPlayerController;
	private PlayerController hRightPlayerController;
	/// <summary>
	/// The player who will receive this pickup. It is re-chosen every frame until bCollected is
	/// set, then fixed.
	/// </summary>
	private PlayerController hCollector;
	/// <summary>
	/// Squared distance to hCollector.
	/// </summary>
	private float fMinDistanceFromPlayer = 0.0f;
	
	/// <summary>
	/// Once set, the coin only moves toward hCollector and is no longer reassigned.
	/// </summary>
	private bool bCollected = false;
	
	private Renderer multiplyFxRenderer;
	
	void Start() 
	{	
		tSelfTransform = transform;
		bRotateTriggered = false;
		bCollected = false;
		fFixedRotSpeed = 0.0f;
		
		fNormalCollectDistance = fNormalCollectDistance * fNormalCollectDistance;
		fMagnetCollectDistance = fMagnetCollectDistance * fMagnetCollectDistance;

		if(powerupType == PowerUpType.Coin)
		{
			Transform tFx = tSelfTransform.Find("MultiFx/Fx");
			if(tFx != null)
			{
				multiplyFxRenderer = tFx.renderer;
			}
		}

		hGameManager = ComponentUtil.GetGameManager();
	}
		
	/// <summary>
	/// Waits until a left player exists, and does nothing until FixedUpdate sets bRotateTriggered.
	/// </summary>
	void Update()
	{
		if (GameManager.instance.isPause || GameManager.instance.isGameOver)
			return;				
		if(this.hLeftPlayerController == null) 
		{
			this.hLeftPlayerController = this.hGameManager.GetLeftPlayer();
			if(this.hLeftPlayerController == null) 
			{
				return;
			}
		}

		if(this.bRotateTriggered) 
		{
			if(!bCollected)
			{
				ComputeDistanceFromPlayer();

				// hCollector was just chosen by ComputeDistanceFromPlayer. Inside the magnet
				// radius this branch only marks the coin collected; the actual collection happens
				// in later frames in the else branch.
				if (powerupType == PowerUpType.Coin && hCollector.GetCurPowerUpType() == PowerUpType.Zhangyu)
				{	
					if(this.fMinDistanceFromPlayer < this.fMagnetCollectDistance)
					{
						bCollected = true;
					}
				}
				else
				{
					if(this.fMinDistanceFromPlayer < this.fNormalCollectDistance)
					{
						this.hCollector.CollectPowerUp(this.powerupType, this.tSelfTransform);
						if (GameAttribute.instance.isRewardScene && powerupType == PowerUpType.Coin && hCollector.GetOtherController() != null)
						{
							this.hCollector.GetOtherController().CollectPowerUp(this.powerupType, this.tSelfTransform);
						}
					}
				}
			}
			else
			{
				ComputeDistanceFromCollector();
				// A factor of deltaTime * 15 closes that fraction of the remaining gap each frame,
				// so the coin eases in; at 60 fps that is 15 / 60 = 0.25 of the gap per frame.
				tSelfTransform.position = Vector3.Lerp(tSelfTransform.position, hCollector.GetCollectorPos(), Time.deltaTime * 15);
				if(this.fMinDistanceFromPlayer < this.fNormalCollectDistance)
				{
					this.hCollector.CollectPowerUp(this.powerupType, this.tSelfTransform);
					if (GameAttribute.instance.isRewardScene && powerupType == PowerUpType.Coin && hCollector.GetOtherController() != null)
					{
						this.hCollector.GetOtherController().CollectPowerUp(this.powerupType, this.tSelfTransform);
					}
				}
			}
		}
	}

	/// <summary>
	/// Before triggering, it waits until z minus the run distance is at most
	/// fRotateTriggerDistance. After that, spin speed eases toward fRotateSpeed with factor
	/// deltaTime * 4.
	/// </summary>
	void FixedUpdate() 
	{
		if(this.bRotateTriggered) 
		{
			this.fFixedRotSpeed = Mathf.Lerp(this.fFixedRotSpeed, this.fRotateSpeed, Time.deltaTime * 4);
			this.tSelfTransform.Rotate(0, fFixedRotSpeed, 0);
		}
		else
		{
			if (hGameManager != null)
			{
				float curRunDist = hGameManager.GetCurDistance();
				if(this.tSelfTransform.position.z - curRunDist <= this.fRotateTriggerDistance) 
				{
					this.bRotateTriggered = true;	
				}
			}
		}
		
		// The coin multiply effect shows only while coinMultiply is above 1.
		if(powerupType == PowerUpType.Coin && hGameManager != null && multiplyFxRenderer != null)
		{
			if(hGameManager.coinMultiply > 1)
			{
				multiplyFxRenderer.enabled = true;
			}
			else
			{
				multiplyFxRenderer.enabled = false;
			}
		}
	
	}

	/// <summary>
	/// A missing player gets float.MaxValue, so the other player always wins. A coin goes to the
	/// only Zhangyu holder if that player is within the magnet radius; otherwise the nearer player
	/// wins, and ties go right. For example, left with Zhangyu at 50 and right without at 4: 50
	/// &lt; 64, so left claims it although farther.
	/// </summary>
	private void ComputeDistanceFromPlayer() 
	{
		this.hLeftPlayerController = this.hGameManager.GetLeftPlayer();
		this.hRightPlayerController = this.hGameManager.GetRightPlayer();
		float leftDist = float.MaxValue;
		float rightDist = float.MaxValue;
		bool leftHasZhangyu = false;
		bool rightHasZhangyu = false;
		
		if (this.hLeftPlayerController != null) 
		{
			leftHasZhangyu = hLeftPlayerController.GetCurPowerUpType() == PowerUpType.Zhangyu;
			leftDist = (this.tSelfTransform.position - this.hLeftPlayerController.GetCollectorPos()).sqrMagnitude;
		}
		if (this.hRightPlayerController != null) 
		{
			rightHasZhangyu = hRightPlayerController.GetCurPowerUpType() == PowerUpType.Zhangyu;
			rightDist = (this.tSelfTransform.position - this.hRightPlayerController.GetCollectorPos()).sqrMagnitude;
		}
		
		if (powerupType == PowerUpType.Coin)
		{
			if (leftHasZhangyu && !rightHasZhangyu && leftDist < fMagnetCollectDistance)
			{
				this.hCollector = this.hLeftPlayerController;
				this.fMinDistanceFromPlayer = leftDist;
			}
			else if (!leftHasZhangyu && rightHasZhangyu && rightDist < fMagnetCollectDistance)
			{
				this.hCollector = this.hRightPlayerController;
				this.fMinDistanceFromPlayer = rightDist;
			}
			else
			{
				hCollector = (leftDist < rightDist) ? hLeftPlayerController : hRightPlayerController;
				fMinDistanceFromPlayer = (leftDist < rightDist) ? leftDist : rightDist;
			}
		}
		else
		{
			hCollector = (leftDist < rightDist) ? hLeftPlayerController : hRightPlayerController;
			fMinDistanceFromPlayer = (leftDist < rightDist) ? leftDist : rightDist;
		}
	}
	
	/// <summary>
	/// Keeps the same collector. If it is null, the previous distance stays.
	/// </summary>
	private void ComputeDistanceFromCollector()
	{
		if(hCollector != null)
		{
			fMinDistanceFromPlayer = (this.tSelfTransform.position - this.hCollector.GetCollectorPos()).sqrMagnitude;
		}
	}
	
	/// <summary>
	/// Only the listed types get an effect; any other type leaves tPowerupEffect unchanged.
	/// SetEffectPosition places the effect separately.
	/// </summary>
	void OnSpawned() 
	{
		if (powerupType == PowerUpType.Adiwang || powerupType == PowerUpType.Lvmaozi || powerupType == PowerUpType.Tiekucha)
		{
			tPowerupEffect = PathologicalGames.PoolManager.Pools["FxPool"].Spawn("P_NegativeEffect");
		}
		else if (powerupType == PowerUpType.Chouma || powerupType == PowerUpType.Daliwan || powerupType == PowerUpType.Fangdumianju || powerupType == PowerUpType.Zhangyu)
		{
			tPowerupEffect = PathologicalGames.PoolManager.Pools["FxPool"].Spawn("P_PositiveEffect");
		}
	}

	/// <summary>
	/// Resets spin and collection so the pickup can be reused. The effect is despawned only while
	/// the pool still reports it as spawned, which avoids a double despawn.
	/// </summary>
	void OnDespawned() 
	{
		this.bRotateTriggered = false;
		bCollected = false;
		this.tSelfTransform.rotation = Quaternion.identity;
		this.tSelfTransform.localScale = Vector3.one;
		PathologicalGames.SpawnPool pool = PathologicalGames.PoolManager.Pools["FxPool"];
		if (this.tPowerupEffect != null && pool.IsSpawned(this.tPowerupEffect))
		{
			PathologicalGames.PoolManager.Pools["FxPool"].Despawn(this.tPowerupEffect);
		}
	}
	
	/// <summary>
	/// Does nothing for types without an effect.
	/// </summary>
	public void SetEffectPosition()
	{
		if(this.tPowerupEffect != null)
		{
			this.tPowerupEffect.position = transform.position;
		}
	}
}
