/*
 * Instantiates one gameplay room from its prefab when this object awakens.
 */
using UnityEngine;

public class LightmapTestManager : MonoBehaviour {

    public LightmapRoom GameplayRoomPrefab;

    protected LightmapRoom gameplayRoom;

    private void Awake()
    {
        gameplayRoom = Instantiate(GameplayRoomPrefab);
    }
}
