using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Missions;

/// <summary>
/// Builds the spawn points for one bomb face from its anchors and backings.
/// </summary>
public class BombFace : MonoBehaviour
{
    //What locations are components allowed to anchor on?
    public List<Transform> Anchors;
    //What are the possible timer locations ? Some anchors should not be used for timer locations
    public List<Transform> TimerAnchors;
    //What locations are components allowed to use?
    public List<ComponentSpawnPoint> ComponentSpawnPoints;
    //What locations are available for the timer?
    public List<ComponentSpawnPoint> TimerSpawnPoints;

    //Associate the specific component backings to anchors
    public List<BombComponentBacking> Backings;

    private void Awake()
    {
        //fill the spawn points from the existing data
        this.CreateComponentSpawnPoints();
    }

    public void CreateComponentSpawnPoints()
    {
        // If either list is missing, the existing spawn point lists are left untouched.
        if (this.Anchors == null || this.Backings == null)
        {
            return;
        }
        this.ComponentSpawnPoints = new List<ComponentSpawnPoint>();
        this.TimerSpawnPoints = new List<ComponentSpawnPoint>();
        for (int i = 0; i < this.Anchors.Count; i++)
        {
            ComponentSpawnPoint point = new ComponentSpawnPoint()
            {
                Transform = this.Anchors[i],
                SelectableIndex = i,
                IsUsed = false,
                Backing = this.Backings.Count > i ? this.Backings[i] : null
            };

            // An empty TimerAnchors list makes every anchor a possible timer spot. This assumes
            // the list is non-null.
            if (this.TimerAnchors.Count == 0 || this.TimerAnchors.Contains(this.Anchors[i]))
            {
                // ComponentSpawnPoint is a struct, so the timer list and the component list hold
                // separate copies. Setting IsUsed in one list does not change the other.
                this.TimerSpawnPoints.Add(point);
            }

            this.ComponentSpawnPoints.Add(point);
        }
    }

    public struct ComponentSpawnPoint
    {
        public Transform Transform;
        public int SelectableIndex;
        public bool IsUsed;
        public BombComponentBacking Backing;
    }
}
