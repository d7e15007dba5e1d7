/*
 * Runs an endless track from two roads that leapfrog. Reset places them end to end. Each Update
 * call adds the distance travelled and, once it passes the limit, moves the rear road (m_Roads[0])
 * just beyond the front one and rotates the list. The game path sizes the moved road through a
 * small state machine of long, short and ring roads, then fills it with a gimmick and figures; the
 * demo path uses normal-length roads.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageManager : Singleton<StageManager>
{
    const int ROAD_SCALE_X = 1;
    const int ROAD_SCALE_Y = 1;
    const int ROAD_SCALE_Z = 20;

    const int INIT_ROAD_COUNT = 2;

    /// <summary>
    /// Distance travelled since the last recycle, and the distance that triggers the next one.
    /// </summary>
    float m_RoadDistance;
    float m_RoadDistanceLimit;

    /// <summary>
    /// m_LongRoad is set from outside to ask for one long road. m_LongRoadAfter marks that a long
    /// road was just built, so the next recycle sets the long limit.
    /// </summary>
    bool m_LongRoad;
    bool m_LongRoadAfter;

    /// <summary>
    /// Armed one recycle ahead: the next recycle builds the ring road.
    /// </summary>
    bool m_LevelUpRoad;

    [SerializeField]
    Road m_RoadPrefab;

    List<Road> m_Roads = new List<Road>();

    public bool LongRoad
    {
        set { m_LongRoad = value; }
        get { return m_LongRoad; }
    }

    public void Reset()
    {
        m_RoadDistance = m_RoadDistanceLimit = 200;

        m_LongRoadAfter = true;
        m_LongRoad = false;
        m_LevelUpRoad = false;

        // Existing roads are reused; otherwise two are made. Both get long-road scale L, and road
        // i is centred at z = -(L*10/2 + 10) + L*10*i. With L = 24 they span -250 to -10 and -10
        // to 230.
        if (m_Roads.Count > 1)
        {
            for (int i = 0; i < INIT_ROAD_COUNT; i++)
            {
                var roadObject = m_Roads[i];

                roadObject.RemoveGameObject();
                roadObject.transform.localScale = new Vector3(ROAD_SCALE_X, ROAD_SCALE_Y, GetLongRoadScale(GameController.I.Level));
                roadObject.transform.localPosition = -Vector3.up * ROAD_SCALE_Y * 10 / 2 - Vector3.forward * (GetLongRoadScale(GameController.I.Level) * 10 / 2 + 10) + Vector3.forward * GetLongRoadScale(GameController.I.Level) * 10 * i;
            }
        }
        else
        {
            m_Roads = new List<Road>();
            for (var i = 0; i < INIT_ROAD_COUNT; i++)
            {
                var road = Instantiate(m_RoadPrefab, transform.localPosition, Quaternion.identity) as Road;
                road.transform.localScale = new Vector3(ROAD_SCALE_X, ROAD_SCALE_Y, GetLongRoadScale(GameController.I.Level));
                road.transform.localPosition = -Vector3.up * ROAD_SCALE_Y * 10 / 2 - Vector3.forward * (GetLongRoadScale(GameController.I.Level) * 10 / 2 + 10) + Vector3.forward * GetLongRoadScale(GameController.I.Level) * 10 * i;
                road.transform.parent = transform;
                m_Roads.Add(road);
            }
        }
        GimmickManager.I.Reset();
    }

    /// <summary>
    /// The overshoot is carried over: with limit 200, a distance of 195 plus 10 leaves 5. At most
    /// one road is recycled per call.
    /// </summary>
    public void UpdateGameStage(float distance)
    {
        var previousRoad = m_Roads[0];
        var road = m_Roads[1];

        m_RoadDistance += distance;
        if (m_RoadDistance >= m_RoadDistanceLimit)
        {
            m_RoadDistance -= m_RoadDistanceLimit;

            previousRoad.RemoveGameObject();

            // Ring road: long at the next level's scale, with a ring but no gimmick or figures.
            // Its limit of 100 matches the scale-10 road now ahead of it.
            if (m_LevelUpRoad)
            {
                m_LevelUpRoad = false;
                m_LongRoadAfter = true;
                previousRoad.transform.localScale = new Vector3(ROAD_SCALE_X, ROAD_SCALE_Y,
                    GetLongRoadScale(GameController.I.Level + 1));
                // The scale is set before this line because the formula reads it: new centre =
                // road's centre + road's half length + this road's half length, so the two meet
                // end to end. For example, road at z 110 with scale 24 and this road at scale 20
                // gives 110 + 240 - 20 = 330, spanning 230 to 430.
                previousRoad.transform.localPosition = -Vector3.up * ROAD_SCALE_Y*10/2 +
                                               Vector3.forward*
                                               (road.transform.localPosition.z +
                                                road.transform.localScale.z*10 +
                                                (previousRoad.transform.localScale.z - road.transform.localScale.z)*10/2);
                m_RoadDistanceLimit = 100;
                previousRoad.AddRing();
            }
            else
            {
                // LevelUpBefore is consumed here to make a short scale-10 road and arm
                // m_LevelUpRoad, so the ring road follows on the next recycle.
                if (GameController.I.LevelUpBefore)
                {
                    GameController.I.LevelUpBefore = false;
                    m_LevelUpRoad = true;
                    previousRoad.transform.localScale = new Vector3(ROAD_SCALE_X, ROAD_SCALE_Y,
                        10);
                    previousRoad.transform.localPosition = -Vector3.up * ROAD_SCALE_Y * 10 / 2 +
                                                   Vector3.forward *
                                                   (road.transform.localPosition.z +
                                                    road.transform.localScale.z * 10 +
                                                    (previousRoad.transform.localScale.z - road.transform.localScale.z) * 10 / 2);
                    m_RoadDistanceLimit = 200;
                }
                else
                {
                    if (m_LongRoad)
                    {
                        m_LongRoad = false;
                        m_LongRoadAfter = true;
                        previousRoad.transform.localScale = new Vector3(ROAD_SCALE_X, ROAD_SCALE_Y,
                            GetLongRoadScale(GameController.I.Level));
                        m_RoadDistanceLimit = 200;
                    }
                    else
                    {
                        if (m_LongRoadAfter)
                        {
                            m_LongRoadAfter = false;
                            previousRoad.transform.localScale = new Vector3(ROAD_SCALE_X, ROAD_SCALE_Y,
                                ROAD_SCALE_Z);
                            // The limit is the travel before the next recycle, which moves road.
                            // It is the long length here because road was built long, and 200 when
                            // road has scale 20.
                            m_RoadDistanceLimit = GetLongRoadScale(GameController.I.Level)*10;
                        }
                        else
                        {
                            previousRoad.transform.localScale = new Vector3(ROAD_SCALE_X, ROAD_SCALE_Y,
                                ROAD_SCALE_Z);
                            m_RoadDistanceLimit = 200;
                        }
                    }
                }
                // Same end-to-end placement as the ring road, applied after the branch above has
                // set the scale.
                previousRoad.transform.localPosition = -Vector3.up * ROAD_SCALE_Y * 10 / 2 +
                                               Vector3.forward *
                                               (road.transform.localPosition.z +
                                                road.transform.localScale.z * 10 +
                                                (previousRoad.transform.localScale.z - road.transform.localScale.z) * 10 / 2);

                // No gimmick once the game is cleared; figures are still added, spaced over the
                // length of road.
                if (!GameController.I.IsClear())
                {
                    var gimmickType = GimmickManager.I.DrawGameGimmickType();
                    previousRoad.AddGimmick(gimmickType);
                }
                previousRoad.AddFigures(road.transform.localScale.z*10);
            }
            // Rotates the list so the moved road becomes m_Roads[1], the front.
            m_Roads.RemoveAt(0);
            m_Roads.Add(previousRoad);
        }
    }

    /// <summary>
    /// Computes 20 * (1.2 + (speed - 1) / 2): game speed 1 gives 24 (length 240), and speed 2 gives
    /// 34.
    /// </summary>
    float GetLongRoadScale(int level)
    {
        return ROAD_SCALE_Z*(1.2f + (GameController.I.GetGameSpeed(level) - 1)/2);
    }

    public void UpdateDemoStage(float distance)
    {
        var previousRoad = m_Roads[0];
        var road = m_Roads[1];

        m_RoadDistance += distance;
        if (m_RoadDistance >= m_RoadDistanceLimit)
        {
            m_RoadDistance -= m_RoadDistanceLimit;

            previousRoad.RemoveGameObject();

            if (m_LongRoadAfter)
            {
                m_LongRoadAfter = false;
                previousRoad.transform.localScale = new Vector3(ROAD_SCALE_X, ROAD_SCALE_Y,
                    ROAD_SCALE_Z);
                m_RoadDistanceLimit = GetLongRoadScale(GameController.I.Level) * 10;
            }
            else
            {
                previousRoad.transform.localScale = new Vector3(ROAD_SCALE_X, ROAD_SCALE_Y,
                    ROAD_SCALE_Z);
                m_RoadDistanceLimit = 200;
            }
            previousRoad.transform.localPosition = -Vector3.up * ROAD_SCALE_Y * 10 / 2 +
                                           Vector3.forward *
                                           (road.transform.localPosition.z +
                                            road.transform.localScale.z * 10 +
                                            (previousRoad.transform.localScale.z - road.transform.localScale.z) * 10 / 2);

            
            ThemeManager.I.UpdateDemo();
            // Demo roads get a gimmick on every recycle, chosen by DrawDemoGimmickType.
            var gimmickType = GimmickManager.I.DrawDemoGimmickType();
            previousRoad.AddGimmick(gimmickType);
            previousRoad.AddFigures(road.transform.localScale.z * 10);
            m_Roads.RemoveAt(0);
            m_Roads.Add(previousRoad);
        }
    }

    /// <summary>
    /// Each road keeps the theme for the gimmick and figures it adds later.
    /// </summary>
    public void ApplyTheme(Theme theme)
    {
        foreach(var road in m_Roads)
        {
            road.ApplyTheme(theme);
        }
    }
}
