/*
 * Moves a layer by parallaxEffect times the camera's x, and shifts its start by two widths
 * whenever the camera passes more than one width beyond it, so the layer repeats.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
	public GameObject camera;
	public float parallaxEffect;
	public bool tilemap;

	float length;
	float startpos;

	void Start()
	{
		startpos = transform.position.x;

		if (tilemap == true)
		{
			length = GetComponent<UnityEngine.Tilemaps.TilemapRenderer>().bounds.size.x;
		}
		else
		{
			length = GetComponent<SpriteRenderer>().bounds.size.x;
		}
	}

	void Update()
	{
		// With effect 0.5 and the camera at x 10, the layer moves 5 and temp, the part of the
		// camera motion the layer does not follow, is 5.
		float temp = camera.transform.position.x * (1 - parallaxEffect);
		float dist = camera.transform.position.x * parallaxEffect;

		transform.position = new Vector3(startpos + dist, transform.position.y, transform.position.z);

		if (tilemap == true)
		{
			if (temp > startpos + length) startpos += length * 2;
			else if (temp < startpos - length) startpos -= length * 2;
		}
		else
		{
			// Sprite layers shift 3 units less than two widths.
			if (temp > startpos + length) startpos += (length * 2) - 3;
			else if (temp < startpos - length) startpos -= (length * 2) - 3;
		}
	}
}
