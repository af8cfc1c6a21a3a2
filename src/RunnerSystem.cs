/*
 * Keeps level content streaming ahead of the player's z position and recycles what falls behind.
 * Init resets state and starts two coroutines: one places lane objects from PatternManager pattern
 * sources, the other lays end-to-end backdrop pieces for the current scene type, each stopping
 * once it is minAhead past _curPosZ. Both add every spawned transform to _onlineObjects, which
 * Despawn (repeated every 2 s) and the scene-change replacement prune, returning pieces to their
 * PoolManager pools. _curPosZ moves only through Init and UpdateCurPos, and SetSceneType only
 * raises a flag that the backdrop coroutine acts on in its next pass.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// This system is the meat of the level. It spawns lane objects (obstacles, coins, powerups) from the
/// pattern sources of the PatternManager, spawns backdrop pieces for the current scene type,
/// and cleans stuff up that's no longer relevant.
/// </summary>

public class RunnerSystem : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it stays null for any caller that runs before this component's Start.
    /// </summary>
    public static RunnerSystem instance;
    
    /// <summary>
    /// Only z is read: it seeds _curPosZ and the first backdrop piece's position in Init.
    /// </summary>
    public Vector3 floorStartPos = new Vector3(0.0f,0.0f,-4.0f);

    //Values for controling when/where terrain and objects are spawned/removed

    public float minAhead = 64.0f;
    public float despawnTime = 2.0f;
    /// <summary>
    /// Distance behind _curPosZ past which obstacle- and powerup-named objects are returned to
    /// their pools in Despawn.
    /// </summary>
    public float despawnDistance = 30.0f;
    public float despawnCionDistance = 30.0f;
    public float dispawnOtherDistance = 30.0f;
    /// <summary>
    /// Distance behind _curPosZ past which any online object whose name matches neither the
    /// obstacle nor the powerup prefix is despawned as backdrop.
    /// </summary>
    public float backdropDespawnDistance = 47.0f;
    /// <summary>
    /// The first lane pattern starts at this z, and GetCurLaneName returns null while _curPosZ is
    /// not beyond it.
    /// </summary>
    public float bufferDistance = 30.0f;
    
    public SceneType curSceneType;
    /// <summary>
    /// Scene type before the last SetSceneType call; the replacement step despawns old backdrop
    /// pieces through this type's pool.
    /// </summary>
    private SceneType preSceneType;
    
    /// <summary>
    /// True while the lane coroutine is still short of minAhead, false once it has caught up.
    /// </summary>
    public bool isSpawning;
    private PatternManager patternManager;

    //Properties concerning the terrain/obstacles already generated
    private float _curPosZ = 0.0f;
    
    /// <summary>
    /// z origin of the pattern being placed; object positions are offsets from it, and it advances
    /// by the pattern's size only after all of that pattern's objects are handled.
    /// </summary>
    private float _lastLanePatternPosZ;
    /// <summary>
    /// z of the last lane object actually placed; a null spawn leaves it unchanged, so the
    /// ahead-check uses the last real object.
    /// </summary>
    private float _lastLaneObjectPosZ;
    /// <summary>
    /// Null means the next pass must fetch a new pattern source; non-null means a pattern is partly
    /// placed and must be resumed.
    /// </summary>
    private List<PatternSource.ObjectInfo> _curLaneObjectInfoList;
    
    /// <summary>
    /// _curLaneObjIdx, _curLaneCount and _curLanePsrcSize are a resume cursor that lets one pattern
    /// be spread over many frames and outer passes.
    /// </summary>
    private int _curLaneObjIdx;
    private int _curLaneCount;
    private float _curLanePsrcSize;

    /// <summary>
    /// End z of the last backdrop piece placed; the next piece starts here.
    /// </summary>
    private float _lastBackdropPatternPosZ;
    /// <summary>
    /// Set by SetSceneType and cleared by the backdrop coroutine after it swaps the online pieces.
    /// </summary>
    private bool replaceSceneTrigger;
    
    // One generator for every draw: a new time-seeded one per piece repeats the piece within a frame.
    private static System.Random backdropRandom = new System.Random();

    /// <summary>
    /// Each backdrop list pair is built from the same pool, so name i and prefab pool i match; only
    /// the name list's Count is used when drawing an index.
    /// </summary>
    private List<PathologicalGames.PrefabPool> backdropPrefabPools_;
    private List<string> backdropSetA_;
    
    private List<PathologicalGames.PrefabPool> ht_backdropPools_;
    private List<string> ht_backdropSetA_;
    
    private List<PathologicalGames.PrefabPool> caihong_backdropPools_;
    private List<string> caihong_backdropSetA_;
    
    /// <summary>
    /// Spans of placed patterns in placement order, consumed by GetCurLaneName.
    /// </summary>
    private Queue<DebugPatternInfo> _debugInfoQueue = new Queue<DebugPatternInfo>();
    
    private class DebugPatternInfo
    {
        public string name;
        public float startPosZ;
        public float endPosZ;
        
        public DebugPatternInfo(string _name, float _start, float _end)
        {
            name = _name;
            startPosZ = _start;
            endPosZ = _end;
        }
    }
    
    void Start()
    {
        instance = this;
    }

    //Initialize system.
    public void Init()
    {
        // Stops the coroutines and the repeating Despawn from an earlier Init, so that a second
        // Init does not run two spawners over the same state.
        CancelInvoke();
        StopAllCoroutines();
        
        patternManager = PatternManager.instance;

        // The lane coroutine needs PatternManager, so Init gives up before starting anything if it
        // is absent.
        if (patternManager == null)
        {
            Debug.LogError ("ObstaclePool and PatterManager must init before RunnerSystem init!");
            return;
        }

        // Clearing the cursor and list makes the first lane pass fetch a fresh pattern source.
        _curLaneObjIdx = 0;
        _curLaneCount = 0;
        _curLanePsrcSize = 0;
        _curLaneObjectInfoList = null;
        
        // 道具列表清空
        if (_onlineObjects != null)
        {
            _onlineObjects.Clear();
        }
        else
        {
            _onlineObjects = new List<Transform>();
        }
        
        // Example: with bufferDistance 30 and start z -4, the gap 30 - (-4) = 34 is below minAhead
        // 64, so lane spawning starts at once with the first pattern at z 30.
        _curPosZ = floorStartPos.z;
        _lastLanePatternPosZ = bufferDistance + 0;
        _lastLaneObjectPosZ = bufferDistance + 0; //Set the SpawnPos so terrain patterns are generated.

        StartCoroutine(SpawnLaneObjects()); //Start the lane object spawning function

        // The three backdrop name lists must be built before the backdrop coroutine draws its
        // first piece.
        InitBackdropSet();
        InitHutongBackdropSet();
        InitCaihongBackdropSet();
        _lastBackdropPatternPosZ = floorStartPos.z;
        StartCoroutine(SpawnBackdropObjects());
        
        // Despawn runs every 2 s after a 2 s delay.
        InvokeRepeating("Despawn", 2.0f, 2.0f);
        
        // A reward run switches to the reward scene type right away, which also marks the freshly
        // spawned backdrop for replacement.
        if (GameAttribute.instance.isRewardScene)
        {
            SetSceneType(SceneType.tReward);
        }
    }
    
    public void SetSceneType(SceneType type)
    {
        // The old type is kept so the replacement step can return old pieces to the pool they came
        // from.
        preSceneType = curSceneType;
        curSceneType = type;
        replaceSceneTrigger = true;//可以交给协程做替换场景建筑的操作
    }

    public void UpdateCurPos(float posZ)
    {
        _curPosZ = posZ;
    }

    /// <summary>
    /// Places lane objects one per frame until the last one is minAhead past _curPosZ, then idles a
    /// frame at a time; a pattern interrupted by that limit resumes on a later pass from
    /// _curLaneObjIdx.
    /// </summary>
    private IEnumerator SpawnLaneObjects()
    {
        while (true)
        {
            if ( _lastLaneObjectPosZ - _curPosZ < minAhead )
            {
                // 开始进行生成
                isSpawning = true;
            
                // 开始一段新的砖块排列
                if (_curLaneObjectInfoList == null)
                {
                    PatternSource curPsrc = patternManager.GetNextLanePatterSource();
                    // A null source leaves the endless loop and ends this coroutine, so lane
                    // spawning stops until the next Init.
                    if (curPsrc == null)
                        break;
                    _curLaneObjectInfoList = curPsrc.objectInfoList;
                    // 统一对象列表的生成、改写
                    _curLaneObjIdx = 0;
                    // Snapshot of the pattern's object count and length, used to resume it and to
                    // advance _lastLanePatternPosZ once it is finished.
                    _curLaneCount = _curLaneObjectInfoList.Count;
                    _curLanePsrcSize = curPsrc.size;
                    
                    // Records the pattern's z span; for example, a size-20 pattern starting at 30
                    // is logged as 30 to 50.
                    _debugInfoQueue.Enqueue(new DebugPatternInfo(curPsrc.name, _lastLanePatternPosZ, 
                                                                 _lastLanePatternPosZ + _curLanePsrcSize));
                
                    // Arms the scene-swap object once, while TotalDistance is in [1000, 2000) and
                    // no swap is pending, done or in a reward scene; setting shouldSwipScene stops
                    // it from being armed again.
                    if (!GameAttribute.instance.shouldSwipScene && 
                        !GameAttribute.instance.bSwipedScene && 
                        !GameAttribute.instance.isRewardScene &&
                        GameStateManager.TotalDistance >= 1000 && 
                        GameStateManager.TotalDistance < 2000)
                    {
                        Debug.LogError("add sip trigger");
                        swipScene = true;
                        GameAttribute.instance.shouldSwipScene = true;
                    }
                }
            
                Vector3 startPos = new Vector3(0, 0, _lastLanePatternPosZ);
                while (_curLaneObjIdx < _curLaneCount)
                {
                    PatternSource.ObjectInfo objInfo;
                    // The swap object is placed at the pattern origin ahead of entry 0; the index
                    // is not advanced for it, so entry 0 is still placed on the next iteration.
                    if (swipScene && _curLaneObjIdx == 0)
                    {
                        objInfo = new PatternSource.ObjectInfo();
                        objInfo.type = "O_Caihongqiao_SwipScene";
                        objInfo.localScale = Vector3.one*2;
                        objInfo.rotation = Quaternion.identity;
                        objInfo.position = Vector3.zero;
                    }
                    else
                    {
                        objInfo = _curLaneObjectInfoList[_curLaneObjIdx];
                    }
                    

                    // Floor entries spawn nothing, but each still takes one frame.
                    if (objInfo.type.Equals(StringConstUtil.FloorName))
                    {
                        //Is floor.
                        _curLaneObjIdx++;
                        yield return 0;
                    }
                    else
                    {
                        //Is Obstacle or Coin.
                        Transform trans = GetLaneObjectFromPool(objInfo.type);
                        
                        // A null transform (an unknown type or an excluded powerup) is skipped;
                        // the index still advances.
                        if (trans != null)
                        {
                            // 修正太高的dagu
                            if (trans.name.Contains("O_Dagu")
                                && !trans.name.Contains("jiazi"))
                            {
                                // Pins the y of O_Dagu objects (other than jiazi variants) to 0.8
                                // before positioning.
                                objInfo.position.y = 0.8f;
                            }
                            
                            // Pattern-local position plus pattern origin; an entry at local z 5 in
                            // a pattern starting at 30 lands at z 35.
                            trans.position = objInfo.position + startPos;
                            trans.rotation = objInfo.rotation;
                            trans.localScale = objInfo.localScale;
                            // Powerups get their effect placed after their final transform is set.
                            if (objInfo.type.IndexOf(StringConstUtil.PowerupPrefix) >= 0)
                            {
                                // 吸引力设置大小
                                PowerupObject po = trans.GetComponent<PowerupObject>();
                                if (po != null)
                                {
                                    po.SetEffectPosition();
                                }
                            }
                        
                            // 记录当前砖块位置
                            _lastLaneObjectPosZ = trans.position.z;
                            // Every placed object is tracked so Despawn, the scene replacement and
                            // Clear can find it later.
                            _onlineObjects.Add(trans);
                        }

                        // Clears the swap flag after its object instead of advancing, so the
                        // pattern's own entry 0 is not lost.
                        if (swipScene && _curLaneObjIdx == 0)
                        {
                            swipScene = false;
                        }
                        else
                        {
                            _curLaneObjIdx++;
                        }
                    
                        // Stops mid-pattern once far enough ahead; the list stays non-null, so the
                        // next outer pass resumes from the current index.
                        if (_lastLaneObjectPosZ - _curPosZ >= minAhead)
                        {
                            // 当前砖块结束位置大于额定超前显示距离，退出循环，否则继续生成砖块等物
                            break;
                        }
                        yield return 0;
                    }
                }
            
                // Only a fully placed pattern moves the origin on and frees the list for the next
                // source.
                if (_curLaneObjIdx >= _curLaneCount)
                {
                    // 砖块生成完成
                    _lastLanePatternPosZ += _curLanePsrcSize;
                    _curLaneObjectInfoList = null;
                }
            }
            else 
            {
                // 生成结束
                isSpawning = false;
                yield return 0;
            }
        }
    }
    
    
    /// <summary>
    /// Lays backdrop pieces end to end without yielding while behind, so the gap is filled in one
    /// frame; with start -4, minAhead 64 and size-20 pieces, it places pieces at -4, 16, 36 and 56,
    /// then stops at 76.
    /// </summary>
    IEnumerator SpawnBackdropObjects()
    {
        while (true)
        {
            if (replaceSceneTrigger)
            {
                // The replacement runs before new pieces are added, so pieces from the new draw
                // are not swapped again.
                ReplaceOnlineBackdropWhenSceneChanged();
                replaceSceneTrigger = false;
            }
            
            if (_lastBackdropPatternPosZ - _curPosZ < minAhead)
            {
                Transform backdrop = GetRandomBackdropFromPool();
                backdrop.position = new Vector3(0, -0.08f, _lastBackdropPatternPosZ);
                BackdropInfo bdInfo = backdrop.GetComponent<BackdropInfo>();
                // Each piece's BackdropInfo.size sets where the next piece starts.
                _lastBackdropPatternPosZ += bdInfo.size;
                _onlineObjects.Add(backdrop);
            }
            else
            {
                // 生成结束
                yield return 0;
            }
        }
    }
    
    /// <summary>
    /// Every spawned lane and backdrop transform that is still live, in spawn order.
    /// </summary>
    List<Transform> _onlineObjects;
    
    /// <summary>
    /// Does nothing while paused or after game over; removals are collected first and applied
    /// afterwards, so the index loop over _onlineObjects is not disturbed.
    /// </summary>
    void Despawn()
    {
        if (!GameManager.instance.isPause && !GameManager.instance.isGameOver)
        {
            List<Transform> _itemList = new List<Transform>();
            List<Transform> _bdList = new List<Transform>();
            
            for (int i = 0, il = _onlineObjects.Count; i < il; ++i)
            {
                Transform trans = _onlineObjects[i];
                
                float transPosZ = trans.position.z;
                // Names with the obstacle or powerup prefix use despawnDistance; all other names
                // fall through to the backdrop distance.
                if (trans.name.IndexOf(StringConstUtil.ObstaclePrefix) >= 0 ||
                    trans.name.IndexOf(StringConstUtil.PowerupPrefix) >= 0)
                {
                    // Example: at _curPosZ 100, an obstacle at z 65 is 35 behind, which is over
                    // 30, so it is collected.
                    if (_curPosZ - transPosZ > despawnDistance)
                    {
                        _itemList.Add(trans);
                    }
                }
                else if (_curPosZ - transPosZ > backdropDespawnDistance)
                {
                    _bdList.Add(trans);
                }
            }
            
            for (int j = 0, jl = _itemList.Count; j < jl; ++j)
            {
                Transform trans = _itemList[j];
                // Each pool is asked in turn, and the IsSpawned checks ensure that only the pool
                // holding the transform despawns it.
                if (PoolManager.Pools[StringConstUtil.ObstaclePoolName].IsSpawned(trans))
                {
                    // 可回收砖块等物的检测与回收
                    PoolManager.Pools[StringConstUtil.ObstaclePoolName].Despawn(trans);
                }
                if (PoolManager.Pools[StringConstUtil.CoinPoolName].IsSpawned(trans))
                {
                    // 可回收砖块等物的检测与回收
                    PoolManager.Pools[StringConstUtil.CoinPoolName].Despawn(trans);
                }
                
                if (PoolManager.Pools[StringConstUtil.PowerupPoolName].IsSpawned(trans))
                {
                    // 可回收砖块等物的检测与回收
                    PoolManager.Pools[StringConstUtil.PowerupPoolName].Despawn(trans);
                }
                
                // 从 超视野范围内移除，避免重复回收
                _onlineObjects.Remove(trans);
            }
            for (int j = 0, jl = _bdList.Count; j < jl; ++j)
            {
                Transform trans = _bdList[j];
                // Backdrop pieces are returned through the pool of the current scene type.
                string n = GetPoolNameWithSceneType(curSceneType);
                if (PoolManager.Pools[n].IsSpawned(trans))
                {
                    // 可回收背景的检测与回收
                    PoolManager.Pools[n].Despawn(trans);
                }
                
                // 从 超视野范围内移除，避免重复回收
                _onlineObjects.Remove(trans);
            }
        }
    }
    
    /// <summary>
    /// Swaps every online backdrop piece for a random piece of the new scene type, keeping the row
    /// contiguous. Piece 0 keeps its z and each later piece moves back by the summed size
    /// differences before it. Example: old sizes 20 and 20 at z 0 and 20, new sizes 15 and 25: the
    /// second new piece goes to 15, and _lastBackdropPatternPosZ changes by -5 then +5 and stays
    /// where it was.
    /// </summary>
    void ReplaceOnlineBackdropWhenSceneChanged()
    {
        //场景改变时，移除已经生成的背景，并生成替换背景
        List<Transform> _bdList = new List<Transform>();
        for (int i = 0, il = _onlineObjects.Count; i < il; ++i) 
        {
            Transform trans = _onlineObjects[i];
            
            // Lane objects are left alone; only backdrop pieces are swapped.
            if (trans.name.IndexOf(StringConstUtil.ObstaclePrefix) >= 0 ||
                trans.name.IndexOf(StringConstUtil.PowerupPrefix) >= 0)
            continue;
            _bdList.Add(trans);
        }
        float shift = 0;
        for (int j = 0, jl = _bdList.Count; j < jl; ++j)
        {
            Transform trans = _bdList[j];
            BackdropInfo bminfo = trans.GetComponent<BackdropInfo>();
            Transform newBGB = GetRandomBackdropFromPool();
            BackdropInfo newBGBInfo = newBGB.GetComponent<BackdropInfo>();
            newBGB.position = trans.position;
            // 修正背景大小的不同
            _lastBackdropPatternPosZ -= (bminfo.size - newBGBInfo.size );
            if (j > 0)
            {
                // Piece j moves back by the size differences of the pieces before it, so the new
                // pieces lie end to end. Piece 0 keeps its place.
                newBGB.position = new Vector3(0,-.08f, trans.position.z - shift);
            }
            shift += bminfo.size - newBGBInfo.size;
            // The new name carries neither prefix, so Despawn still treats the piece as backdrop.
            newBGB.name = "replaced" + j;
            _onlineObjects.Add(newBGB);
            string n = GetPoolNameWithSceneType(preSceneType);
            if (PoolManager.Pools[n].IsSpawned(trans))
            {
                // 可回收背景的检测与回收
                PoolManager.Pools[n].Despawn(trans);
            }
            
            // 从 超视野范围内移除，避免重复回收
            _onlineObjects.Remove(trans);
        }
    }
    
    /// <summary>
    /// Chooses the pool by name. The spawner name is checked before the powerup prefix and becomes
    /// a random powerup. The two named powerups return null and are never placed. A name matching
    /// no case also gives null.
    /// </summary>
    Transform GetLaneObjectFromPool(string name)
    {
        if (name.Equals(StringConstUtil.CoinName))
        {
            // 从金币池中拿出一个金币
            return PoolManager.Pools[StringConstUtil.CoinPoolName].Spawn(name);
        }
        else if (name.Equals(StringConstUtil.SpawnerName))
        {
            return GetRandomPowerup();
        }
        else if (name.IndexOf(StringConstUtil.PowerupPrefix) >= 0)
        {
            if (name.Equals(StringConstUtil.LvmaoziName)
                || name.Equals(StringConstUtil.DaliwanName))
            {
                return null;
            }
            return PoolManager.Pools[StringConstUtil.PowerupPoolName].Spawn(name);
        }
        else if (name.IndexOf(StringConstUtil.ObstaclePrefix) >= 0)
        {
            // 从障碍物池中拿出一个障碍物
            return PoolManager.Pools[StringConstUtil.ObstaclePoolName].Spawn(name);
        }
        
        return null;
    }
    
    /// <summary>
    /// Draws a uniform index over the powerup pool's prefab options and spawns that prefab.
    /// </summary>
    Transform GetRandomPowerup()
    {
        if (PoolManager.Pools[StringConstUtil.PowerupPoolName] == null)
        {
            return null;
        }
        
        List<PathologicalGames.PrefabPool> prefabs = PoolManager.Pools[StringConstUtil.PowerupPoolName]._perPrefabPoolOptions;
        if (prefabs.Count <= 0)
        {
            return null;
        }
            
        System.Random r = new System.Random();
        int nRand = r.Next(0, prefabs.Count);
            
        Transform prefab = prefabs[nRand].prefab;

        return PoolManager.Pools[StringConstUtil.PowerupPoolName].Spawn(prefab);
    }
    
    /// <summary>
    /// The three Init*Set methods copy prefab names from their pool's per-prefab options in order,
    /// so list index and pool index refer to the same prefab.
    /// </summary>
    void InitBackdropSet()
    {
        backdropPrefabPools_ = PoolManager.Pools[StringConstUtil.BackdropPoolName]._perPrefabPoolOptions;
        backdropSetA_ = new List<string>();

        for (int i=0; i<backdropPrefabPools_.Count; i++)
        {
            backdropSetA_.Add(backdropPrefabPools_[i].prefab.name);
        }
    }
    
    void InitHutongBackdropSet()
    {
        ht_backdropPools_ = PoolManager.Pools[StringConstUtil.ht_BackdropPoolName]._perPrefabPoolOptions;
        ht_backdropSetA_ = new List<string>();

        for (int i=0; i<ht_backdropPools_.Count; i++)
        {
            ht_backdropSetA_.Add(ht_backdropPools_[i].prefab.name);
        }
    }

    void InitCaihongBackdropSet()
    {
        caihong_backdropPools_ = PoolManager.Pools[StringConstUtil.caihong_BackdropPoolName]._perPrefabPoolOptions;
        caihong_backdropSetA_ = new List<string>();

        for (int i=0; i<caihong_backdropPools_.Count; i++)
        {
            caihong_backdropSetA_.Add(caihong_backdropPools_[i].prefab.name);
        }
    }

    /// <summary>
    /// Both switches map the same scene type to the same set, so an index drawn from a name list is
    /// valid for its matching pool list; unknown types fall back to the city set.
    /// </summary>
    Transform GetRandomBackdropFromPool()
    {
        List<String> list;
        switch (curSceneType)
        {
        case SceneType.tCity:
            list = backdropSetA_;
            break;
        case SceneType.tHutong:
            list = ht_backdropSetA_;
            break;
        case SceneType.tReward:
            list = caihong_backdropSetA_;
            break;
        default:
            list = backdropSetA_;
            break;
        }
        // Next returns a value from 0 to Count - 1.
        int nRand = backdropRandom.Next(0, list.Count);
        Transform prefab;
        switch (curSceneType)
        {
        case SceneType.tCity:
            prefab = backdropPrefabPools_[nRand].prefab;
            break;
        case SceneType.tHutong:
            prefab = ht_backdropPools_[nRand].prefab;
            break;
        case SceneType.tReward:
            prefab = caihong_backdropPools_[nRand].prefab;
            break;
        default:
            prefab = backdropPrefabPools_[nRand].prefab;
            break;
        }
        return PoolManager.Pools[GetPoolNameWithSceneType(curSceneType)].Spawn(prefab);
    }

    
    /// <summary>
    /// Maps a scene type to its backdrop pool name; any type not listed uses the city pool.
    /// </summary>
    string GetPoolNameWithSceneType(SceneType type)
    {
        string name;
        switch (type)
        {
        case SceneType.tCity:
             name = StringConstUtil.BackdropPoolName;
            break;
        case SceneType.tHutong:
            name = StringConstUtil.ht_BackdropPoolName;
            break;
        case SceneType.tReward:
            name = StringConstUtil.caihong_BackdropPoolName;
            break;
        default:
            name = StringConstUtil.BackdropPoolName;
            break;
        }
        return name;
    }

    /// <summary>
    /// Drops spans from the head of the queue until one contains _curPosZ. With spans 30 to 50 and
    /// 50 to 80 and _curPosZ 55, the first span is dequeued and the second name is returned. Null
    /// is returned if _curPosZ is not beyond bufferDistance or no span contains it.
    /// </summary>
    public string GetCurLaneName()
    {
        if (_curPosZ > bufferDistance)
        {
            while (_debugInfoQueue.Count > 0)
            {
                DebugPatternInfo info = _debugInfoQueue.Peek();
                if (_curPosZ >= info.startPosZ && _curPosZ < info.endPosZ)
                {
                    return info.name;
                }
                
                _debugInfoQueue.Dequeue();
            }
        }
        
        return null;
    }

    //Clear things out when changing levels, removing all spawned objects, as well as stopping the generation coroutines.
    public void Clear()
    {
        // Spawning stops first so nothing is added to _onlineObjects while it is being emptied.
        StopAllCoroutines();
        StartCoroutine(ClearOnlineObjs());
    }

    /// <summary>
    /// Takes the head of the list Count times, despawning it from whichever pool reports holding
    /// it, then waits 0.01 s; all removals happen in the first frame.
    /// </summary>
    IEnumerator ClearOnlineObjs()
    {
        int n = 0;
        int count = _onlineObjects.Count;
        while (n < count)
        {
            // Index 0 each time, because every pass removes the current head.
            Transform trans = _onlineObjects[0];
            if (PoolManager.Pools[StringConstUtil.ObstaclePoolName].IsSpawned(trans))
            {
                // 可回收砖块等物的检测与回收
                PoolManager.Pools[StringConstUtil.ObstaclePoolName].Despawn(trans);
            }
            if (PoolManager.Pools[StringConstUtil.CoinPoolName].IsSpawned(trans))
            {
                // 可回收砖块等物的检测与回收
                PoolManager.Pools[StringConstUtil.CoinPoolName].Despawn(trans);
            }
            if (PoolManager.Pools[StringConstUtil.PowerupPoolName].IsSpawned(trans))
            {
                // 可回收砖块等物的检测与回收
                PoolManager.Pools[StringConstUtil.PowerupPoolName].Despawn(trans);
            }
            // Backdrop pieces are checked against the current scene type's pool.
            string poolName = GetPoolNameWithSceneType(curSceneType);
            if (PoolManager.Pools[poolName].IsSpawned(trans))
            {
                // 可回收背景的检测与回收
                PoolManager.Pools[poolName].Despawn(trans);
            }
            
            // 从 超视野范围内移除，避免重复回收
            _onlineObjects.Remove(trans);
            n++;
        }
        yield return new WaitForSeconds(0.01f);
    }
    
    private bool swipScene;
}
