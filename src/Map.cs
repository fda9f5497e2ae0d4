/*
 * Controls one map chunk by distance. When the player comes within 1000 units, the chunk shows
 * itself and builds its contents; beyond that, it hides. With no player, the camera's position is
 * used instead. CheckDistance reschedules itself through Invoke at a random delay that grows with
 * distance, so chunks do not all check on the same frame and far chunks check less often. Contents
 * come from prefabInstantiaInfos and are built once by a coroutine. Most built objects get a
 * GameObjectCheck kept in gocList, so ResetGOCList can show them again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Map : MonoBehaviour
{
    public GameCamera gameCamera;
    private Transform player;
    /// <summary>
    /// Starts true to match the object being active when the scene loads; Show and Hide act only
    /// when this flag differs from the requested state.
    /// </summary>
    private bool isShow = true;

    public PrefabInstantiaInfo[] prefabInstantiaInfos;  //if tells to instantiate, instantiate these prefabs,if not,wait.
    /// <summary>
    /// Set when the build coroutine starts rather than when it ends, so a second call during
    /// building does not start another coroutine.
    /// </summary>
    public bool wasInstantiated;    //完成initiate！
    private bool isInstantiating;   //正在initiateing。

    private List<GameObjectCheck> gocList = new List<GameObjectCheck>();

    public void Show()
    {
        if (!isShow)
        {
            isShow = true;
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Refused while building, because deactivating the GameObject would stop the build coroutine
    /// midway and leave isInstantiating set to true.
    /// </summary>
    public void Hide()
    {
        if (!isInstantiating)
        {
            if (isShow)
            {
                isShow = false;
                gameObject.SetActive(false);
            }
        }
    }

    void Start()
    {
        if (gameCamera == null)
        {
            gameCamera = GameObject.FindWithTag("GameCamera").GetComponent<GameCamera>();

        }
        // The first check is delayed by a random 0.01 to 6.01 s, so chunks loaded together spread
        // out their first checks.
        Invoke("CheckDistance", Random.Range(0.01f, 6.01f));
    }

    /// <summary>
    /// Cancels any pending CheckDistance before scheduling a new one, so only one self-rescheduling
    /// chain runs per map however often this is called.
    /// </summary>
    public void ResetCheckDistanceTime(bool instantiateOneByOne, bool resetGOCList, bool showNow)
    {
        InstantiateObjs(instantiateOneByOne, showNow);
        if (resetGOCList)
        {
            ResetGOCList();
        }
        CancelInvoke("CheckDistance");
        Invoke("CheckDistance", Random.Range(0.01f, 6.01f));
    }

    /// <summary>
    /// Unlike the other overload, this one always resets gocList and always passes the delegate to
    /// InstantiateObjs, which makes sure it is called.
    /// </summary>
    public void ResetCheckDistanceTime(GameResetSystem.DelegatePresetPlant delegatePresetPlant, bool instantiateOneByOne, bool showNow)
    {
        InstantiateObjs(delegatePresetPlant, instantiateOneByOne, showNow);
        ResetGOCList();
        CancelInvoke("CheckDistance");
        Invoke("CheckDistance", Random.Range(0.01f, 6.01f));
    }

    /// <summary>
    /// 1000 units is the show-and-build threshold. The next check comes at a random time in [1,
    /// hideTime], where hideTime = (ceil(distance / 1000) - 1) * 2 + 1.01. Example: at 2500 units
    /// teamNumber is 3 and hideTime is 5.01, so the next check comes 1 to 5.01 s later; at 400
    /// units it comes 1 to 1.01 s later.
    /// </summary>
    private void CheckDistance()
    {
        float showTime = 1f;
        float hideTime = 2.1f;
        int teamNumber = 1;
        float distance=0f;

        if (gameCamera.player != null)
        {
            distance = (gameCamera.player.position - transform.position).magnitude;
        }else
        {
            distance = (gameCamera.transform.position - transform.position).magnitude;
        }

        if (distance < 1000)
        {
            if (!isShow)
            {
                Show();
            }
            // A build is attempted on every near check, but InstantiateObjs starts it only once,
            // guarded by wasInstantiated.
            InstantiateObjs(false, true);
        }
        else
        {
            if (isShow)
            {
                Hide();
            }
        }

        teamNumber = Mathf.CeilToInt(distance / 1000);

        hideTime = (teamNumber - 1) * showTime * 2 + 1.01f;
        Invoke("CheckDistance", Random.Range(showTime, hideTime));
        
    }

    /// <summary>
    /// Building needs the object to be active in the hierarchy, because a coroutine cannot be
    /// started on an inactive object. If the map is inactive and not yet built, nothing happens and
    /// a later call tries again.
    /// </summary>
    private void InstantiateObjs(bool instantiateOneByOne, bool showNow)
    {
        if (showNow)
        {
            Show();
        }
        if (!wasInstantiated && gameObject.activeInHierarchy)
        {
            wasInstantiated = true;
            StartCoroutine(InstantiateObjs2(instantiateOneByOne));
        }
    }

    /// <summary>
    /// The delegate runs once either way. It is called immediately when the map is already built or
    /// is inactive, and otherwise at the end of the build coroutine, after all objects exist.
    /// </summary>
    private void InstantiateObjs(GameResetSystem.DelegatePresetPlant delegatePresetPlant, bool instantiateOneByOne, bool showNow)
    {
        if (showNow)
        {
            Show();
        }
        if (!wasInstantiated && gameObject.activeInHierarchy)
        {
            wasInstantiated = true;
            StartCoroutine(InstantiateObjs2(delegatePresetPlant, instantiateOneByOne));
        }else
        {
            delegatePresetPlant();
        }
    }

    /// <summary>
    /// Each entry is instantiated, parented under its parent object and given its local position,
    /// rotation and scale. The switch matches ground, water and road pieces by clone name, since
    /// Unity appends "(Clone)" to instantiated objects. Those pieces get no GameObjectCheck; every
    /// other object gets one added and stored in gocList. With instantiateOneByOne set, the loop
    /// waits one frame per object to spread the cost.
    /// </summary>
    IEnumerator InstantiateObjs2(bool instantiateOneByOne)
    {
        isInstantiating = true;
        for (int i = 0; i < prefabInstantiaInfos.Length; i++)
        {
            GameObject go = Instantiate(prefabInstantiaInfos[i].prefab) as GameObject;

            go.transform.parent = prefabInstantiaInfos[i].parent.transform;

            go.transform.localPosition = prefabInstantiaInfos[i].localPosition;
            go.transform.localEulerAngles = prefabInstantiaInfos[i].localEulerAngle;
            go.transform.localScale = prefabInstantiaInfos[i].localSize;

            switch (go.name)
            {
                case "Env_Seawall_Straight(Clone)":
                    break;
                case "Env_Beach_Straight_Long(Clone)":
                    break;
                case "Env_Beach_Straight(Clone)":
                    break;
                case "Env_Beach_Straight1(Clone)":
                    break;
                case "Env_Beach_StraightShape2(Clone)":
                    break;
                case "Desert(Clone)":
                    break;
                case "Lawn(Clone)":
                    break;
                case "Lawn(40X80)(Clone)":
                    break;
                case "Lawn(40X320)(Clone)":
                    break;
                case "Lawn(80X480)(Clone)":
                    break;
                case "Lawn(80X800)(Clone)":
                    break;
                case "Lawn(80X1000)(Clone)":
                    break;
                case "Lawn(120X120)(Clone)":
                    break;
                case "Lawn(120x160)(Clone)":
                    break;
                case "LawN(120X440)(Clone)":
                    break;
                case "Lawn(120x480)(Clone)":
                    break;
                case "Lawn(160X120)(Clone)":
                    break;
                case "Lawn(160X280)(Clone)":
                    break;
                case "Lawn(160x1000)(Clone)":
                    break;
                case "Lawn(200X280)(Clone)":
                    break;
                case "Lawn(200X320)(Clone)":
                    break;
                case "Lawn(200X360)(Clone)":
                    break;
                case "Lawn(200X400)(Clone)":
                    break;
                case "Lawn(240x200)(Clone)":
                    break;
                case "Lawn(320X40)(Clone)":
                    break;
                case "Lawn(360X120)(Clone)":
                    break;
                case "Lawn(400X400)(Clone)":
                    break;
                case "Lawn(560X320)(Clone)":
                    break;
                case "Lawn(680x160)(Clone)":
                    break;
                case "Lawn(760X200)(Clone)":
                    break;
                case "Lawn(920X40)(Clone)":
                    break;
                case "Lawn(920X120)(Clone)":
                    break;
                case "Lawn(920X200)(Clone)":
                    break;
                case "hu(Clone)":
                    break;
                case "Env_Water_Tile_02(Clone)":
                    break;
                case "Env_Water_Tile_01(Clone)":
                    break;
                case "QiPao(Clone)":
                    break;
                case "road_square_mesh(Clone)":
                    break;
                default:
                    gocList.Add(go.AddComponent<GameObjectCheck>());
                    break;
            }
            // 一盏茶的时间出现一个！
            if (instantiateOneByOne)
                yield return null;
            
        }
        isInstantiating = false;
    }

    /// <summary>
    /// Builds the same way as the other overload, then calls the delegate after isInstantiating is
    /// cleared, so the callback sees a fully built map that Hide will accept again.
    /// </summary>
    IEnumerator InstantiateObjs2(GameResetSystem.DelegatePresetPlant delegatePresetPlant, bool instantiateOneByOne)
    {
        isInstantiating = true;
        for (int i = 0; i < prefabInstantiaInfos.Length; i++)
        {
            GameObject go = Instantiate(prefabInstantiaInfos[i].prefab) as GameObject;

            go.transform.parent = prefabInstantiaInfos[i].parent.transform;

            go.transform.localPosition = prefabInstantiaInfos[i].localPosition;
            go.transform.localEulerAngles = prefabInstantiaInfos[i].localEulerAngle;
            go.transform.localScale = prefabInstantiaInfos[i].localSize;

            switch (go.name)
            {
                case "Env_Seawall_Straight(Clone)":
                    break;
                case "Env_Beach_Straight_Long(Clone)":
                    break;
                case "Env_Beach_Straight(Clone)":
                    break;
                case "Env_Beach_Straight1(Clone)":
                    break;
                case "Env_Beach_StraightShape2(Clone)":
                    break;
                case "Desert(Clone)":
                    break;
                case "Lawn(Clone)":
                    break;
                case "Lawn(40X80)(Clone)":
                    break;
                case "Lawn(40X320)(Clone)":
                    break;
                case "Lawn(80X480)(Clone)":
                    break;
                case "Lawn(80X800)(Clone)":
                    break;
                case "Lawn(80X1000)(Clone)":
                    break;
                case "Lawn(120X120)(Clone)":
                    break;
                case "Lawn(120x160)(Clone)":
                    break;
                case "LawN(120X440)(Clone)":
                    break;
                case "Lawn(120x480)(Clone)":
                    break;
                case "Lawn(160X120)(Clone)":
                    break;
                case "Lawn(160X280)(Clone)":
                    break;
                case "Lawn(160x1000)(Clone)":
                    break;
                case "Lawn(200X280)(Clone)":
                    break;
                case "Lawn(200X320)(Clone)":
                    break;
                case "Lawn(200X360)(Clone)":
                    break;
                case "Lawn(200X400)(Clone)":
                    break;
                case "Lawn(240x200)(Clone)":
                    break;
                case "Lawn(320X40)(Clone)":
                    break;
                case "Lawn(360X120)(Clone)":
                    break;
                case "Lawn(400X400)(Clone)":
                    break;
                case "Lawn(560X320)(Clone)":
                    break;
                case "Lawn(680x160)(Clone)":
                    break;
                case "Lawn(760X200)(Clone)":
                    break;
                case "Lawn(920X40)(Clone)":
                    break;
                case "Lawn(920X120)(Clone)":
                    break;
                case "Lawn(920X200)(Clone)":
                    break;
                case "hu(Clone)":
                    break;
                case "Env_Water_Tile_02(Clone)":
                    break;
                case "Env_Water_Tile_01(Clone)":
                    break;
                case "QiPao(Clone)":
                    break;
                case "road_square_mesh(Clone)":
                    break;
                default:
                    gocList.Add(go.AddComponent<GameObjectCheck>());
                    break;
            }
            // 一盏茶的时间出现一个！
            if (instantiateOneByOne)
                yield return null;

        }
        isInstantiating = false;
        delegatePresetPlant();
        yield return null;
    }

    /// <summary>
    /// Calls Show on every GameObjectCheck gathered during building; before the first build the
    /// list is empty and this does nothing.
    /// </summary>
    private void ResetGOCList()
    {
        for (int i = 0; i < gocList.Count; i++)
        {
            gocList[i].Show();
        }
    }
}
