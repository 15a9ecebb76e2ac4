/*
 * Scatters star tiles at random across three tilemaps when the scene starts. Each pass walks
 * columns 0 to width and rows 0 to height inclusive and draws one random number per visited cell.
 * Most draws skip ahead a row and a few place that pass's star tile, so the three layers get
 * independent patterns.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class Stars : MonoBehaviour
{
    public Tilemap foreGround1;

    public Tilemap foreGround2;

    public Tilemap foreGround3;

    public Tile star1;

    public Tile star2;

    public Tile star3;

    public float height;

    public float width;

    public bool MainMenu;

    public bool Right;

    public int stars;


    void Start()
    {
        if (MainMenu)
        {
            // The main menu always uses 70 rows, whatever height the inspector sets.
            height = 70;
        }

        Generation();
    }

    void Generation()
    {
        for (int i = 0; i <= width; i++)
        {
            for (int j = 0; j <= height; j++)
            {
                // With two int arguments the result is an int from 0 to 19, held here as a float.
                float randomInt = Random.Range(0, 20);
                if (randomInt > 1)
                {
                    // Together with the loop's own j++ this moves two rows on, so a draw from 2 to
                    // 19 also leaves the next row untested.
                    j = j + 1;
                }
                else if (randomInt == 4)
                {
                    i = i + 1;
                }
                else
                {
                    // Only draws of 0 or 1 reach this branch, 2 in 20 of the tested cells.
                    foreGround1.SetTile(new Vector3Int(i, j, 0), star1);
                }

            }
        }

        for (int i = 0; i <= width; i++)
        {
            for (int j = 0; j <= height; j++)
            {
                float randomInt = Random.Range(0, 20);
                if (randomInt > 1)
                {
                    j = j + 1;
                }
                else if (randomInt == 4)
                {
                    i = i + 1;
                }
                else
                {
                    foreGround2.SetTile(new Vector3Int(i, j, 0), star2);
                }
            }
        }

        for (int i = 0; i <= width; i++)
        {
            for (int j = 0; j <= height; j++)
            {
                float randomInt = Random.Range(0, 20);
                if (randomInt > 1)
                {
                    j = j + 1;
                }
                else if (randomInt == 4)
                {
                    i = i + 1;
                }
                else
                {
                    foreGround3.SetTile(new Vector3Int(i, j, 0), star3);
                }
            }
        }
    }

}
