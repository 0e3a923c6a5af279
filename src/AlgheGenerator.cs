/*
 * Each frame, while fewer objects tagged "Alghe" exist than four times maxPiante, spawns one
 * random alghe prefab at height 1.5.
 */
using UnityEngine;

public class AlgheGenerator : MonoBehaviour
{
    public GameObject[] alghe;
    public int xSize, ySize;
    public int maxPiante = 0;
    // Update is called once per frame
    void Update()
    {
        if (GameObject.FindGameObjectsWithTag("Alghe").Length < maxPiante * 4)
        {
            // Integer Random.Range excludes its upper bound, so x lies in [-xSize, xSize).
            Instantiate(alghe[Random.Range(0, alghe.Length)], new Vector3(Random.Range(-xSize, xSize), 1.5f, Random.Range(-ySize, ySize)), Quaternion.identity);
        }
    }
}
