using UnityEngine;

/// <summary>
/// A runner. It runs forward along its lane at GameManager.GetPlayerSpeed() while the game runs,
/// collects coins and power-ups, rolls, and loses lives to obstacles; the last life lost ends the
/// game. Score (a point a metre) and coins are kept encrypted.
/// </summary>
public class PlayerController : MonoBehaviour
{
	public enum Position
	{
		Left,
		Middle,
		Right
	}

	const float LaneWidth = 1.6f;
	const float RollTime = 1f;
	const float HurtAgelessTime = 2f;

	public int life = 3;
	public int respawnTimes;
	public int skinId;
	public int HetiPriority;
	public Position positionStand = Position.Middle;
	public bool ageless;
	public string scoreStr;
	public string coinStr;

	/// <summary>
	/// Seconds each timed power-up lasts; Fangdumianju lasts until it takes a hit.
	/// </summary>
	public float powerUpTime = 10;
	public float adiwangTime = 5;
	public float tiekuchaTime = 5;

	public bool IsHost { get; set; }

	PowerUpType curPowerUp = PowerUpType.None;
	float powerUpEnd;
	OpeningPowerUpType curOpening = OpeningPowerUpType.Null;
	float agelessEnd;
	float rollEnd;
	bool rolling;
	bool paused;
	float runStartZ;

	public int Score
	{
		get { return string.IsNullOrEmpty(scoreStr) ? 0 : EncryptUtil.DecryptDES2Int(scoreStr); }
	}

	public int Coin
	{
		get { return string.IsNullOrEmpty(coinStr) ? 0 : EncryptUtil.DecryptDES2Int(coinStr); }
	}

	void Start()
	{
		runStartZ = transform.position.z;
	}

	void Update()
	{
		Vector3 pos = transform.position;
		pos.x = ((int)positionStand - 1) * LaneWidth;
		pos.y = curOpening == OpeningPowerUpType.Opening_Sprint ? 2 : 0;
		if (GameConfig.isRunning && !paused && GameManager.instance != null && !GameManager.instance.isPause && !GameManager.instance.isGameOver && life > 0)
		{
			pos.z += GameManager.instance.GetPlayerSpeed() * Time.deltaTime;
			int metres = (int)(pos.z - runStartZ);
			if (metres > 0)
			{
				runStartZ += metres;
				scoreStr = EncryptUtil.EncryptDES(Score + metres);
			}
			if (curPowerUp != PowerUpType.None && curPowerUp != PowerUpType.Fangdumianju && Time.time >= powerUpEnd)
			{
				EndPowerUp();
			}
			if (ageless && Time.time >= agelessEnd && curOpening != OpeningPowerUpType.Opening_Sprint)
			{
				ageless = false;
			}
			if (rolling && Time.time >= rollEnd)
			{
				rolling = false;
			}
		}
		transform.position = pos;
	}

	/// <summary>
	/// A coin adds the game's coin multiple; a power-up replaces the one running. The pick-up goes
	/// back to its pool.
	/// </summary>
	public void CollectPowerUp(PowerUpType type, Transform item)
	{
		if (item != null)
		{
			foreach (string pool in new[] { StringConstUtil.CoinPoolName, StringConstUtil.PowerupPoolName })
			{
				if (PathologicalGames.PoolManager.Pools[pool].IsSpawned(item))
				{
					PathologicalGames.PoolManager.Pools[pool].Despawn(item);
				}
			}
		}
		if (type == PowerUpType.Coin)
		{
			coinStr = EncryptUtil.EncryptDES(Coin + GameManager.instance.coinMultiply);
			return;
		}
		EndPowerUp();
		curPowerUp = type;
		powerUpEnd = Time.time + (type == PowerUpType.Adiwang ? adiwangTime : type == PowerUpType.Tiekucha ? tiekuchaTime : powerUpTime);
		if (type == PowerUpType.Chouma)
		{
			GameManager.instance.coinMultiply = 2;
		}
		else if (type == PowerUpType.Tiekucha)
		{
			rolling = false;
		}
		Debug.Log(name + " power-up " + type);
	}

	void EndPowerUp()
	{
		if (curPowerUp == PowerUpType.Chouma)
		{
			GameManager.instance.coinMultiply = 1;
		}
		curPowerUp = PowerUpType.None;
	}

	public PowerUpType GetCurPowerUpType()
	{
		return curPowerUp;
	}

	public OpeningPowerUpType GetCurOpeningPowerUpType()
	{
		return curOpening;
	}

	/// <summary>
	/// The sprint flies the runner, untouchable, until the game ends it; the shield waits for a hit.
	/// </summary>
	public void UseOpeningPowerup(OpeningPowerUpType type)
	{
		curOpening = type;
		if (type == OpeningPowerUpType.Opening_Sprint)
		{
			ageless = true;
		}
		Debug.Log(name + " opening " + type);
	}

	public void EndOpeningPowerup(OpeningPowerUpType type)
	{
		if (curOpening == type)
		{
			curOpening = OpeningPowerUpType.Null;
			SetAgeless(1);
		}
	}

	/// <summary>
	/// A shield (Fangdumianju or the opening shield) takes the hit; otherwise a life is lost, and
	/// the last one ends the game.
	/// </summary>
	public void GetHurt(int hurt)
	{
		if (life <= 0)
		{
			return;
		}
		if (curPowerUp == PowerUpType.Fangdumianju || curOpening == OpeningPowerUpType.Opening_Shield)
		{
			if (curPowerUp == PowerUpType.Fangdumianju)
			{
				curPowerUp = PowerUpType.None;
			}
			else
			{
				curOpening = OpeningPowerUpType.Null;
			}
			Debug.Log(name + " shield took the hit");
			SetAgeless(1);
			return;
		}
		life -= hurt;
		Debug.Log(name + " hurt, lives " + life);
		if (life <= 0)
		{
			life = 0;
			GameManager.instance.GameOver();
		}
		else
		{
			SetAgeless(HurtAgelessTime);
			GameManager.instance.ShakeCamera();
		}
	}

	public void SetAgeless(float seconds)
	{
		ageless = true;
		agelessEnd = Mathf.Max(agelessEnd, Time.time + seconds);
	}

	/// <summary>
	/// Rolls under high obstacles for a second; Tiekucha forbids it.
	/// </summary>
	public void Roll()
	{
		if (curPowerUp == PowerUpType.Tiekucha || life <= 0)
		{
			return;
		}
		rolling = true;
		rollEnd = Time.time + RollTime;
	}

	public bool IsRolling()
	{
		return rolling;
	}

	public Vector3 GetCollectorPos()
	{
		return transform.position + new Vector3(0, 0.5f, 0);
	}

	public PlayerController GetOtherController()
	{
		return GameManager.instance.GetParterner(this);
	}

	public void Hide()
	{
		SetModel(false);
	}

	public void Show()
	{
		SetModel(true);
	}

	void SetModel(bool visible)
	{
		Transform model = transform.Find("Model");
		if (model != null)
		{
			model.gameObject.SetActive(visible);
		}
	}

	public void Pause()
	{
		paused = true;
		Animate(0);
	}

	public void Resume()
	{
		paused = false;
		Animate(1);
	}

	void Animate(float speed)
	{
		Animator animator = GetComponentInChildren<Animator>();
		if (animator != null)
		{
			animator.speed = speed;
		}
	}

	public void Respawn()
	{
		respawnTimes++;
		if (life <= 0)
		{
			life = 1;
		}
		rolling = false;
		SetAgeless(3);
	}
}
