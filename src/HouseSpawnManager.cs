/*
 * Spawns a random house prefab at a random spot at height 1 every 5 seconds, starting 5 seconds
 * in, for 21 houses in all.
 */
using UnityEngine;

public class HouseSpawnManager : MonoBehaviour
{
    [SerializeField]
    GameObject[] Houses;
    public float xSize, ySize;
    int arrayIndex;
    Vector3 spawnPos;
    int totalProps;
    float next_spawn_time;
    void Start()
    {
        next_spawn_time = Time.time + 5;
    }

    void Update()
    {
        // The check runs before the increment, so totalProps values 0 through 20 each allow one
        // spawn.
        if (Time.time > next_spawn_time && totalProps <= 20)
        {
            totalProps++;
            // Picks indices 7 to 10 only, so Houses needs at least 11 entries.
            arrayIndex = Random.Range(7, 11);
            spawnPos = new Vector3(Random.Range(-xSize, xSize), 1f, Random.Range(-ySize,ySize));
            Instantiate(Houses[arrayIndex], spawnPos, Quaternion.identity);
            // Adding to the schedule rather than to Time.time keeps a steady 5-second cadence when
            // a frame runs late.
            next_spawn_time += 5;
        }        
    }
}
