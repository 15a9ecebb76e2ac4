/*
 * Every five seconds this spawns one Enemy at a random column near the player, on the lowest empty
 * tile in rows 0 to 99. Each round waits, picks a column, scans upward through the tilemap, and
 * then starts the next round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class EnemySpawning : MonoBehaviour
{
    public ProceduralGeneration pr;
    public GameObject Player;
    public Tilemap Map;
    public GameObject Enemy;
    void Start()
    {
        StartCoroutine(Spawning());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator Spawning()
    {
        yield return new WaitForSeconds(5);
        // Convert.ToInt32 rounds the float position to the nearest whole number, so the column
        // search is centred on the player's rounded x.
        int posX = System.Convert.ToInt32(Player.transform.position.x);
        // The integer form of Random.Range excludes the upper bound, so x falls between posX - 25
        // and posX + 24.
        int x = Random.Range(posX - 25, posX + 25);
        
        for(int y = 0; y < 100; y++)
        {
            int X = System.Convert.ToInt32(pr.MapPosition.x);
            int Y = System.Convert.ToInt32(pr.MapPosition.y);
            // The tilemap cell is the world cell shifted by pr.MapPosition, so the map can sit
            // away from the world origin.
            Vector3Int TilePos = new Vector3Int(x-X, y-Y, 0);
            Vector3Int WorldPos = new Vector3Int(x, y, 0);
            if(Map.GetTile(TilePos) == null)
            {
                Debug.Log(WorldPos);
                Instantiate(Enemy,WorldPos, transform.rotation);
                // Setting y to 100 ends the scan after the first spawn. If no empty tile is found,
                // nothing spawns this round.
                y = 100;
            }

        }
        // Starting a fresh coroutine here repeats the wait-and-spawn cycle for as long as the
        // object lives.
        StartCoroutine(Spawning());
    }
}
