/*
 * Supplies gimmicks to the roads and chooses which type comes next. Start prewarms a pool of two
 * inactive instances per type, keyed by the prefab's instance ID. GetGimmick pops from that pool
 * or instantiates more, and ReturnGimmick puts an instance back. The attach, detach and
 * player-enter events of every instance keep InGameGimmicks current. Reset loads per-level type
 * lists from the mode data for the draws to use, and types pushed with Enqueue are served before
 * any random game draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class GimmickManager : Singleton<GimmickManager>
{
    const int MAX_DRAW_GIMMICK_TYPE_COUNT = 3;  // 何回ドローでギミック種類の重複を許すか 0:重複許さず 3:理論上は必ず違うギミック

    GameObject m_GimmickPoolParent;

    /// <summary>
    /// Type of the previous game draw, null after Start or Reset; the game draw retries to avoid
    /// repeating it.
    /// </summary>
    GimmickType? m_LastGimmickType;

    [SerializeField]
    List<Gimmick> m_GimmickList;

    Dictionary<GimmickType, Gimmick> m_GimmickMap = new Dictionary<GimmickType, Gimmick>();

    Dictionary<int, Stack<Gimmick>> m_GimmickPool = new Dictionary<int, Stack<Gimmick>>();

    Dictionary<int, List<GimmickType>> m_LevelGimmickTypeMap = new Dictionary<int, List<GimmickType>>();

    Queue<GimmickType> m_GimmickQueue = new Queue<GimmickType>();

    /// <summary>
    /// Gimmicks attached to a road and not yet detached or entered by the player, in attach order.
    /// </summary>
    List<Gimmick> m_InGameGimmicks = new List<Gimmick>();
    public List<Gimmick> InGameGimmicks
    {
        get { return m_InGameGimmicks; }
    }

    /// <summary>
    /// The earliest-attached gimmick still listed, or null when the list is empty.
    /// </summary>
    public Gimmick FirstInGameGimmick
    {
        get { return InGameGimmicks.FirstOrDefault(); }
    }

    void Start()
    {
        m_GimmickPoolParent = new GameObject("GimmickPool");

        m_LastGimmickType = null;

        // Each prefab's GimmickType must be unique, as ToDictionary throws on a duplicate key.
        m_GimmickMap = m_GimmickList.ToDictionary(p => p.GimmickType, p => p);

        // Every enum value needs a prefab in the list, or the map lookup below throws.
        foreach (var gimmickType in Enum.GetValues(typeof(GimmickType)) as GimmickType[])
        {

            var id = m_GimmickMap[gimmickType].GetInstanceID();

            if (!m_GimmickPool.ContainsKey(id))
            {
                m_GimmickPool.Add(id, new Stack<Gimmick>());
            }

            for (var i = 0; i < 2; i++)
            {
                var gimmick = InstantiateGimmick(m_GimmickMap[gimmickType]);
                gimmick.transform.parent = m_GimmickPoolParent.transform;
                gimmick.Deactivate();
                m_GimmickPool[id].Push(gimmick);
            }
        }
    }

    public void Reset()
    {
        // Rebuilt on every reset; a duplicate Level in the mode data makes ToDictionary throw.
        m_LevelGimmickTypeMap = GameController.I.ModeData.LevelGimmickTypeList.Param.ToDictionary(p => p.Level, p => p.GimmickTypeList);

        m_LastGimmickType = null;
    }

    /// <summary>
    /// Every instance, pooled or made later, is wired to the three handlers here, so its events
    /// update InGameGimmicks for its whole life.
    /// </summary>
    Gimmick InstantiateGimmick(Gimmick gimmickPrefab)
    {
        // NOTE: 初期座標はなぜか1フレームだけ動作が残っている
        var gimmick = Instantiate(gimmickPrefab, Vector3.down * 10, Quaternion.identity) as Gimmick;
        gimmick.name = "Gimmick";
        gimmick.OnAttached += OnGimmickAttached;
        gimmick.OnDetached += OnGimmickDetached;
        gimmick.OnPlayerEnter += OnGimmickPlayerEnter;

        return gimmick;
    }

    void OnGimmickAttached(Gimmick gimmick, Road road)
    {
        m_InGameGimmicks.Add(gimmick);
    }

    void OnGimmickDetached(Gimmick gimmick)
    {
        m_InGameGimmicks.Remove(gimmick);
    }

    void OnGimmickPlayerEnter(Gimmick gimmick, PlayerShape playerShape)
    {
        m_InGameGimmicks.Remove(gimmick);
    }

    /// <summary>
    /// An empty stack does not fail: a new instance is made, and it joins the pool once it is
    /// returned.
    /// </summary>
    public Gimmick GetGimmick(GimmickType gimmickType)
    {
        Gimmick gimmick;
        var id = m_GimmickMap[gimmickType].GetInstanceID();

        if (m_GimmickPool[id].Count >= 1)
        {
            gimmick = m_GimmickPool[id].Pop();
            gimmick.Activate();
        }
        else
        {
            gimmick = InstantiateGimmick(m_GimmickMap[gimmickType]);
        }

        return gimmick;
    }

    /// <summary>
    /// The stack is chosen by the gimmick's own type, so the object must carry a Gimmick component
    /// whose type is in the map.
    /// </summary>
    public void ReturnGimmick(GameObject gameObject)
    {
        var gimmick = gameObject.GetComponent<Gimmick>();
        gimmick.Deactivate();
        gimmick.transform.parent = m_GimmickPoolParent.transform;
        var id = m_GimmickMap[gimmick.GimmickType].GetInstanceID();
        m_GimmickPool[id].Push(gimmick);
    }

    /// <summary>
    /// Example: with list [A, B] and last type A, each draw yields A with chance 1/2, so A comes
    /// back only if the first draw and all three retries hit it, 1 in 16. A one-type list always
    /// returns that type, and an empty list makes the index out of range.
    /// </summary>
    public GimmickType DrawGameGimmickType()
    {
        GimmickType gimmickType;

        // Queued types skip the repeat check but are still recorded as the last type.
        if (m_GimmickQueue.Count > 0)
        {
            gimmickType = Dequeue();
        }
        else
        {
            var gimmickTypeList = GetGimmickTypeList(GameController.I.Level);

            // 1回目の抽選
            gimmickType = gimmickTypeList[Random.Range(0, gimmickTypeList.Count)];

            if (gimmickType == m_LastGimmickType)
            {
                // 2回目以降の抽選
                for (var i = 0; i < MAX_DRAW_GIMMICK_TYPE_COUNT; i++)
                {
                    gimmickType = gimmickTypeList[Random.Range(0, gimmickTypeList.Count)];

                    if (gimmickType != m_LastGimmickType)
                    {
                        break;
                    }
                }
            }
        }

        m_LastGimmickType = gimmickType;

        return gimmickType;
    }

    /// <summary>
    /// Neither reads the queue nor writes m_LastGimmickType, so its repeat check compares against
    /// the value left by Reset or the last game draw.
    /// </summary>
    public GimmickType DrawDemoGimmickType()
    {
        GimmickType gimmickType;

        if (m_LevelGimmickTypeMap.ContainsKey(GameController.I.Level))
        {
            var gimmickTypeList = m_LevelGimmickTypeMap[GameController.I.Level];

            // 1回目の抽選
            gimmickType = gimmickTypeList[Random.Range(0, gimmickTypeList.Count)];

            if (gimmickType == m_LastGimmickType)
            {
                // 2回目以降の抽選
                for (var i = 0; i < MAX_DRAW_GIMMICK_TYPE_COUNT; i++)
                {
                    gimmickType = gimmickTypeList[Random.Range(0, gimmickTypeList.Count)];

                    if (gimmickType != m_LastGimmickType)
                    {
                        break;
                    }
                }
            }
        }
        else
        {
            // With no entry for the level, any enum value is picked by shuffling with one
            // System.Random, which the redraws below go on using.
            var rnd = new System.Random();
            // Ordering by a fresh random key per value gives each value about the same chance of
            // coming first.
            gimmickType =
                (from GimmickType c in Enum.GetValues(typeof (GimmickType))
                 orderby rnd.Next()
                 select c).FirstOrDefault();

            if (gimmickType == m_LastGimmickType)
            {
                // 2回目以降の抽選
                for (var i = 0; i < MAX_DRAW_GIMMICK_TYPE_COUNT; i++)
                {
                    gimmickType =
                       (from GimmickType c in Enum.GetValues(typeof(GimmickType))
                        orderby rnd.Next()
                        select c).FirstOrDefault();

                    if (gimmickType != m_LastGimmickType)
                    {
                        break;
                    }
                }
            }
        }

        return gimmickType;
    }

    GimmickType Dequeue()
    {
        return m_GimmickQueue.Dequeue();
    }

    public void Enqueue(GimmickType gimmickType)
    {
        m_GimmickQueue.Enqueue(gimmickType);
    }

    /// <summary>
    /// Reads GameController's current level. With ClearPoint 0, the level-1 list is used at every
    /// level, so the mode data must have a level-1 entry. Otherwise a level missing from the map
    /// falls back to all enum values.
    /// </summary>
    List<GimmickType> GetGimmickTypeList(int level)
    {
        if (GameController.I.ModeData.ClearPoint == 0)
        {
            return m_LevelGimmickTypeMap[1];
        }
        else
        {
            if (m_LevelGimmickTypeMap.ContainsKey(GameController.I.Level))
            {
                return m_LevelGimmickTypeMap[GameController.I.Level];
            }

            return Enum.GetValues(typeof (GimmickType)).Cast<GimmickType>().ToList();
        }
    }
}
