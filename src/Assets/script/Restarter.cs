/*
 * Fills the scene once at start with a random number of items, each a random prefab at a random
 * point in [0, xSpawnMax] × [0, ySpawnMax]; both learners reuse these limits.
 */
using UnityEngine;

public class Restarter : MonoBehaviour
{
    public GameObject[] itemsToSpawn;
    public int minItems; // Minimum number of items to spawn
    public int maxItems = 100;
    public float xSpawnMax = 5;
    public float ySpawnMax = 5;

    void Start()
    {
        RestartState();
    }

    public void RestartState()
    {
        // The integer Random.Range excludes maxItems, so at most maxItems − 1 items spawn.
        int itemCount = Random.Range(minItems, maxItems);
        for (int i = 0; i < itemCount; i++)
        {
            GameObject itemToSpawn = itemsToSpawn[Random.Range(0, itemsToSpawn.Length)];
            Vector3 spawnPosition = new Vector3(Random.Range(0, xSpawnMax), Random.Range(0, ySpawnMax));
            Instantiate(itemToSpawn, spawnPosition, Quaternion.identity);
        }
    }

}
