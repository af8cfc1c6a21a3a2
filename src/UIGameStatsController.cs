/*
 * Runs the end-of-game results screen. On Start it works out score and coin bonuses from each
 * player's equipped item, updates the high score, credits coins, sends analytics and spawns the
 * player models. InvokeShow fills the encrypted totals that the getters and Update read.
 * BeginToShow resets the shared timer and the animating flag that Update uses as its clock. Update
 * then counts the labels up over two tween periods, sets animator triggers for win, lose or draw,
 * and stops.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Umeng;

public class UIGameStatsController : MonoBehaviour
{
    public const string UIKey = "Prefabs/UI/StatsUI_";

    /// <summary>
    /// Left player's extra coins from an ADD_ECOIN item, kept as a string from
    /// EncryptUtil.EncryptDES and decoded with DecryptDES2Int on every read. A null or empty string
    /// reads as 0, so an unset bonus counts as none. The next three properties follow the same
    /// pattern.
    /// </summary>
    private int LeftBounsEMoney {
        get {
            if (string.IsNullOrEmpty(leftBounsEMoneyStr))
                return 0;
            return EncryptUtil.DecryptDES2Int(leftBounsEMoneyStr);
        }
    }

    private int RightBonusEMoney {
        get {
            if (string.IsNullOrEmpty(rightBonusEMoneyStr))
                return 0;
            return EncryptUtil.DecryptDES2Int(rightBonusEMoneyStr);
        }
    }

    /// <summary>
    /// Base points for the run; InvokeShow adds each present player's score into this in turn.
    /// </summary>
    private int TotalPoints {
        get {
            if (string.IsNullOrEmpty(totalPointsStr))
                return 0;
            return EncryptUtil.DecryptDES2Int(totalPointsStr);
        }
    }

    /// <summary>
    /// Extra points from ADD_SCORE items; with two players the right player's bonus is added on top
    /// of the left's.
    /// </summary>
    private int BonusPoints {
        get {
            if (string.IsNullOrEmpty(bonusPointsStr))
                return 0;
            return EncryptUtil.DecryptDES2Int(bonusPointsStr);
        }
    }

    public GameObject panelCheer;

    public UILabel highScoreLabel;

    public UIPanel panelShare;

    public UILabel totalPointsLabel;
    public UILabel totalEMoneyLabel;

    public UILabel distanceLabel;

    public UILabel leftEMoneyLabel;
    public UILabel rightEMoneyLabel;
    /// <summary>
    /// Height tweens for the two podiums; while animating, Update moves each player model to follow
    /// its tween's current value.
    /// </summary>
    public TweenHeight leftTween;
    public TweenHeight rightTween;

    /// <summary>
    /// Length in seconds of each count-up phase; the whole animation takes twice this.
    /// </summary>
    public float tweenDuration = 1f;

    /// <summary>
    /// BeginToShow overwrites these with spawned models. In single play only leftPlayer is
    /// replaced, and a null rightPlayer makes Update take the single-player ending.
    /// </summary>
    public GameObject leftPlayer;
    public GameObject rightPlayer;
    public GameObject leftLight;
    public GameObject rightLight;
    public GameObject rightSide;
    public GameObject alpaca;

    public UILabel titleLabel;

    /// <summary>
    /// Encrypted backing strings for the properties above; only InvokeShow writes them, so on a
    /// fresh screen they are empty and read as 0.
    /// </summary>
    private string leftBounsEMoneyStr;
    private string rightBonusEMoneyStr;
    private string totalPointsStr;
    private string bonusPointsStr;

    /// <summary>
    /// Seconds since BeginToShow started the count-up, advanced at the end of each animating frame.
    /// </summary>
    private float time;
    private bool animating = false;

    private static int showTimes;
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it refers only to a screen that still exists.
    /// </summary>
    private static UIGameStatsController instance = null;

    /// <summary>
    /// Sets the title from the game mode and leaves it as authored for any other mode. It then
    /// computes and shows the results once.
    /// </summary>
    private void Start()
    {
        instance = this;
        if (GameAttribute.instance.currentMode == GameAttribute.Mode.Single)
        {
            titleLabel.text = StringManager.Instance.stringMapper.single_mode;
        }
        else if (GameAttribute.instance.currentMode == GameAttribute.Mode.TwoPlayers)
        {
            titleLabel.text = StringManager.Instance.stringMapper.double_mode;
        }

        InvokeShow();
    }

    /// <summary>
    /// Drives the count-up in three phases measured by time. Before tweenDuration the per-player
    /// coin labels rise; up to twice tweenDuration the total points and total coins add their
    /// bonuses; after that the final values are written and the animation ends.
    /// </summary>
    private void Update()
    {
        if (animating)
        {
            // Recomputed every frame from decrypted values and game state; nothing changes them
            // while animating, so each frame works toward the same targets.
            var leftCoin = GameStateManager.LeftTotalCoin;
            var leftBounsCoin = LeftBounsEMoney;
            var rightCoin = GameStateManager.RightTotalCoin;
            var rightBonusCoin = RightBonusEMoney;
            var bonusPoints = BonusPoints;
            var totalPoints = TotalPoints;

            //a little hard code
            if (leftPlayer != null)
            {
                var vector = leftPlayer.transform.localPosition;
                leftPlayer.transform.localPosition = new Vector3(vector.x, leftTween.value - 4, vector.z);
            }
            if (rightPlayer != null && rightTween != null)
            {
                var vector = rightPlayer.transform.localPosition;
                rightPlayer.transform.localPosition = new Vector3(vector.x, rightTween.value - 4, vector.z);
            }

            if (time < tweenDuration)
            {
                var leftEMoney = leftCoin + leftBounsCoin;
                if (leftEMoney > 0)
                {
                    // Counts from 1 up to the total, clamped at the total. For 50 coins,
                    // tweenDuration 1 and time 0.3 it shows min(50, (int)(15 + 1)) = 16. On the
                    // first frame time is 0, so the label starts at 1; a total of 0 leaves the
                    // label unchanged.
                    leftEMoney = Mathf.Min(leftEMoney, (int)(leftEMoney * time / tweenDuration + 1));
                    leftEMoneyLabel.text = leftEMoney.ToString();
                }
                var rightEMoney = rightCoin + rightBonusCoin;
                if (rightEMoney > 0)
                {
                    rightEMoney = Mathf.Min(rightEMoney, (int)(rightEMoney * time / tweenDuration + 1));
                    rightEMoneyLabel.text = rightEMoney.ToString();
                }
            }
            else if (time <= tweenDuration + tweenDuration)
            {
                if (bonusPoints > 0)
                {
                    totalPointsLabel.text = ((int)((time - tweenDuration) * bonusPoints / tweenDuration) + totalPoints).ToString();
                }
                if (leftBounsCoin + rightBonusCoin > 0)
                {
                    totalEMoneyLabel.text = ((int)((time - tweenDuration) * (leftBounsCoin + rightBonusCoin) / tweenDuration) + leftCoin + rightCoin).ToString();
                }
            }
            else
            {
                // Final phase writes the exact totals, because the stepped phases can stop short
                // of them.
                leftEMoneyLabel.text = (leftCoin + leftBounsCoin).ToString();
                rightEMoneyLabel.text = (rightCoin + rightBonusCoin).ToString();
                totalEMoneyLabel.text = (leftCoin + leftBounsCoin + rightCoin + rightBonusCoin).ToString();
                totalPointsLabel.text = (bonusPoints + totalPoints).ToString();

                //player's demeanor
                if (rightPlayer != null)
                {
                    rightEMoneyLabel.text = (rightCoin + rightBonusCoin).ToString();
                    var leftPlayerAnim = leftPlayer.GetComponent<Animator>();
                    var rightPlayerAnim = rightPlayer.GetComponent<Animator>();

                    // Compares each side's coins plus coin bonus. The higher side gets Win and its
                    // light, the lower gets Lose; equal totals give Draw to both and switch both
                    // lights off.
                    if (leftCoin + leftBounsCoin > rightCoin + rightBonusCoin)
                    {
                        leftPlayerAnim.SetTrigger("Win");
                        rightPlayerAnim.SetTrigger("Lose");       
                        NGUITools.SetActive(leftLight, true);
                        NGUITools.SetActive(rightLight, false);
                    }
                    else if (leftCoin + leftBounsCoin < rightCoin + rightBonusCoin)
                    {
                        leftPlayerAnim.SetTrigger("Lose");
                        rightPlayerAnim.SetTrigger("Win");
                        NGUITools.SetActive(leftLight, false);
                        NGUITools.SetActive(rightLight, true);
                    }
                    else
                    {
                        leftPlayerAnim.SetTrigger("Draw");
                        rightPlayerAnim.SetTrigger("Draw");
                        NGUITools.SetActive(leftLight, false);
                        NGUITools.SetActive(rightLight, false);
                    }
                }
                else
                {
                    // Single play: the lone player always gets Win, and only the left light is
                    // shown.
                    var leftPlayerAnim = leftPlayer.GetComponent<Animator>();
                    leftPlayerAnim.SetTrigger("Win");
                    NGUITools.SetActive(leftLight, true);
                    NGUITools.SetActive(rightLight, false);
                }

                // Ends Update's work; only BeginToShow turns it on again.
                animating = false;
            }

            // Advances after the phase checks, so each frame's phase uses the time as it stood at
            // the start of that frame.
            time += Time.deltaTime;
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Does nothing when there is no GameManager. Each present player's score is summed into
    /// totalPointsStr by re-reading TotalPoints, which starts at 0 on a fresh screen.
    /// </summary>
    private void InvokeShow()
    {
        if (GameManager.instance != null)
        {
            var distance = (int)GameStateManager.TotalDistance;

            var leftPlayer = GameManager.instance.GetLeftPlayer();
            if (leftPlayer != null)
            {
                totalPointsStr = EncryptUtil.EncryptDES(TotalPoints + GameStateManager.LeftTotalScore);

                var leftId = GameAttribute.instance.leftId;
                if (ItemManager.Instance.GetItemEffectTypeById(leftId) == ItemEffectType.ADD_SCORE)
                {
                    var effectValue = GameAttribute.instance.GetEffectById(leftId);
                    // An ADD_SCORE item gives a percentage of that player's own score. Score 1000
                    // with effect 20 gives (int)(1000 * 20 / 100.0f) = 200 bonus points.
                    bonusPointsStr = EncryptUtil.EncryptDES((int)(GameStateManager.LeftTotalScore * effectValue / 100.0f));
                }
                if (ItemManager.Instance.GetItemEffectTypeById(leftId) == ItemEffectType.ADD_ECOIN)
                {
                    var effectValue = GameAttribute.instance.GetEffectById(leftId);
                    // ADD_ECOIN works the same way on the player's coins: 35 coins at effect 20
                    // gives (int)7.0 = 7 bonus coins.
                    leftBounsEMoneyStr = EncryptUtil.EncryptDES((int)(GameStateManager.LeftTotalCoin * effectValue / 100.0f));
                }
            }

            var rightPlayer = GameManager.instance.GetRightPlayer();
            if (rightPlayer != null)
            {
                totalPointsStr = EncryptUtil.EncryptDES(TotalPoints + GameStateManager.RightTotalScore);

                var rightId = GameAttribute.instance.rightId;
                if (ItemManager.Instance.GetItemEffectTypeById(rightId) == ItemEffectType.ADD_SCORE)
                {
                    var effectValue = GameAttribute.instance.GetEffectById(rightId);
                    // Adds the right player's percentage to any bonus already stored for the left,
                    // so both items count toward the total.
                    bonusPointsStr = EncryptUtil.EncryptDES((int)(BonusPoints + GameStateManager.RightTotalScore * effectValue / 100.0f));
                }
                if (ItemManager.Instance.GetItemEffectTypeById(rightId) == ItemEffectType.ADD_ECOIN)
                {
                    var effectValue = GameAttribute.instance.GetEffectById(rightId);
                    rightBonusEMoneyStr =  EncryptUtil.EncryptDES((int)(GameStateManager.RightTotalCoin * effectValue / 100.0f));
                }
            }

            // UpdateHighScore receives base plus bonus points. When it returns true, the cheer
            // panel shows, music drops to 0.3 volume with a win sound, and Invoke restores full
            // volume through PlayMusic after 3 seconds.
            if (GameAttribute.instance.UpdateHighScore(TotalPoints + BonusPoints, GameAttribute.instance.currentMode))
            {
                NGUITools.SetActive(panelCheer, true);
                AudioManager.instance.PlayMusic("level", 0.3f);
                Invoke("PlayMusic", 3f);
                AudioManager.instance.PlaySound("win", 0.8f, 128, false);
            } else {
                AudioManager.instance.StopSound();
                AudioManager.instance.PlayMusic("level", 1f);
            }

            highScoreLabel.text = GameAttribute.instance.GetHighScore(GameAttribute.instance.currentMode).ToString();
            totalPointsLabel.text = TotalPoints.ToString();
            // Shows coins without bonuses at first; Update adds the bonuses in its second phase.
            totalEMoneyLabel.text = (GameStateManager.LeftTotalCoin + GameStateManager.RightTotalCoin).ToString();
            distanceLabel.text = distance + "M";
            // Credits the run's coins, including both bonuses, to the E_COIN balance; this runs
            // once per Start.
            GameAttribute.instance.ChangeChargeValue(ItemType.E_COIN, GameStateManager.LeftTotalCoin + GameStateManager.RightTotalCoin + LeftBounsEMoney + RightBonusEMoney);

            // Two-player path: sends analytics events tagged with the mode, sums respawn counts
            // over both players, shows the right side, hides the alpaca and spawns both models.
            if (!GameAttribute.instance.isSinglePlay) {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict["type"] = "双人";
                Analytics.Event("game_distance", dict, distance);

                Dictionary<string, string> dict2 = new Dictionary<string, string>();
                dict2["type"] = "双人";
                // Dereferences both GetLeftPlayer and GetRightPlayer, so this branch expects two
                // live players.
                dict2["respawn_times"] = (GameManager.instance.GetLeftPlayer().respawnTimes + GameManager.instance.GetRightPlayer().respawnTimes).ToString();
                Analytics.Event("respawn_times", dict2);

                Analytics.Event("game_score_multi", null, TotalPoints + BonusPoints);
                Analytics.Event("game_coin_multi", null, GameStateManager.LeftTotalCoin + GameStateManager.RightTotalCoin + LeftBounsEMoney + RightBonusEMoney);

                NGUITools.SetActive(rightSide, true);
                NGUITools.SetActive(alpaca, false);
                this.BeginToShow(Resources.Load(GameAttribute.instance.GetLeftUIPlayerName()) as GameObject, Resources.Load(GameAttribute.instance.GetRightUIPlayerName()) as GameObject);
            }
            else
            {
                // Single path mirrors the one above, but hides the right side, shows the alpaca
                // and spawns only the left model.
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict["type"] = "单人";
                Analytics.Event("game_distance", dict, distance);

                Dictionary<string, string> dict2 = new Dictionary<string, string>();
                dict2["type"] = "单人";
                dict2["respawn_times"] = GameManager.instance.GetLeftPlayer().respawnTimes.ToString();
                Analytics.Event("respawn_times", dict2);

                Analytics.Event("game_score_single", null, TotalPoints + BonusPoints);
                Analytics.Event("game_coin_single", null, GameStateManager.LeftTotalCoin + GameStateManager.RightTotalCoin + LeftBounsEMoney + RightBonusEMoney);

                NGUITools.SetActive(rightSide, false);
                NGUITools.SetActive(alpaca, true);
                this.BeginToShow(Resources.Load(GameAttribute.instance.GetLeftUIPlayerName()) as GameObject);
            }
        }
    }

    /// <summary>
    /// Called by name through Invoke after a new high score, to bring the music back to full
    /// volume.
    /// </summary>
    private void PlayMusic()
    {
        AudioManager.instance.PlayMusic("level", 1f);
    }

    /// <summary>
    /// Single-player start of the animation. It resets the clock and spawns the left model under
    /// the left tween so the model moves with it. It then copies the prefab's rotation and scale,
    /// because setting the parent keeps world values. The left podium always rises to 274.
    /// </summary>
    private void BeginToShow(GameObject leftPlayerPrefab)
    {
        time = 0;
        animating = true;

        var height2 = 116;

        leftPlayer = Instantiate(leftPlayerPrefab) as GameObject;
        leftPlayer.transform.parent = leftTween.gameObject.transform;
        // Starts 10 below the base height of 116; from then on Update places the model at the
        // tween value minus 4 each frame.
        leftPlayer.transform.localPosition = new Vector3(0, height2 - 10, -200);
        leftPlayer.transform.localRotation = leftPlayerPrefab.transform.localRotation;
        leftPlayer.transform.localScale = leftPlayerPrefab.transform.localScale;
        leftPlayer.layer = leftTween.gameObject.layer;

        leftTween.to = 274;
        leftTween.PlayForward();
    }


    /// <summary>
    /// Two-player start: spawns both models in the same way, then sets each podium's target from
    /// the coin totals with bonuses.
    /// </summary>
    private void BeginToShow(GameObject leftPlayerPrefab, GameObject rightPlayerPrefab)
    {
        time = 0;
        animating = true;

        var height1 = 116;
        var height2 = 116;

        leftPlayer = Instantiate(leftPlayerPrefab) as GameObject;
        leftPlayer.transform.parent = leftTween.gameObject.transform;
        leftPlayer.transform.localPosition = new Vector3(0, height1 - 10, -200);
        leftPlayer.transform.localRotation = leftPlayerPrefab.transform.localRotation;
        leftPlayer.transform.localScale = leftPlayerPrefab.transform.localScale;
        leftPlayer.layer = leftTween.gameObject.layer;

        rightPlayer = Instantiate(rightPlayerPrefab) as GameObject;
        rightPlayer.transform.parent = rightTween.gameObject.transform;
        rightPlayer.transform.localPosition = new Vector3(0, height2 - 10, -200);
        rightPlayer.transform.localRotation = rightPlayerPrefab.transform.localRotation;
        rightPlayer.transform.localScale = rightPlayerPrefab.transform.localScale;
        rightPlayer.layer = rightTween.gameObject.layer;

        // The side with more coins rises to 274. The other side rises to 200 only if it has any
        // coins; otherwise its tween keeps its existing target. For left 30 and right 10, left
        // gets 274 and right gets 200. On a tie both get 200, or neither changes if both have 0.
        if (GameStateManager.LeftTotalCoin + LeftBounsEMoney > GameStateManager.RightTotalCoin + RightBonusEMoney)
        {
            leftTween.to = 274;
        }
        else if (GameStateManager.LeftTotalCoin + LeftBounsEMoney > 0)
        {
            leftTween.to = 200;
        }

        if (GameStateManager.LeftTotalCoin + LeftBounsEMoney < GameStateManager.RightTotalCoin + RightBonusEMoney)
        {
            rightTween.to = 274;
        }
        else if (GameStateManager.RightTotalCoin + RightBonusEMoney > 0)
        {
            rightTween.to = 200;
        }

        leftTween.PlayForward();
        rightTween.PlayForward();

    }

    public void Confirm()
    {
        // Leaves through GameManager.Quit, then frees assets that are no longer referenced.
        GameManager.instance.Quit();
        Resources.UnloadUnusedAssets();
    }

    public void Retry()
    {
        GameAttribute.instance.shouldSwipScene = false;
        GameAttribute.instance.bSwipedScene = false;
        Resources.UnloadUnusedAssets();
        Application.LoadLevel("LoadScene");
    }

    public void RemoveCheerUI()
    {
        Destroy(panelCheer);
    }

    /// <summary>
    /// Opens the shop as a sibling of this screen, at z -500 and unit scale, with tab 5
    /// preselected. The local named instance hides the static field, which stays unchanged.
    /// </summary>
    public void ShowShopVigour()
    {
        var asset = Resources.Load("Prefabs/UI/Shop/ShopUI") as GameObject;
        var instance = Instantiate(asset) as GameObject;
        var shop = transform.parent;
        instance.transform.parent = shop;
        instance.transform.localPosition = new Vector3(0, 0, -500);
        instance.transform.localScale = Vector3.one;
        instance.GetComponent<UIShopController>().SetDefaultTab(5);
    }
}
