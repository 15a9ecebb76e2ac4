/*
 * Lets an axe break this object: each hit shows the next dent sprite, and after the fourth hit the
 * rigidbody constraints are cleared and the object is destroyed 4 s later. Setting MainMenu turns
 * all of this off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Objects : MonoBehaviour
{
	public PlayerAnims pa;
	public HoldingItem hi;
	public bool MainMenu;
	public List<Sprite> Dents = new List<Sprite>();
	int hit;

	private void Start()
    {
		if (MainMenu == false)
			GetComponent<SpriteRenderer>().sprite = Dents[0];
    }

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (MainMenu == false)
		{
			if (collision.gameObject.tag == "Axe")
			{
				hit++;
				// Every axe hit hides the first child of holding item 5.
				hi.HoldingItems[5].transform.GetChild(0).gameObject.SetActive(false);

				if (hit == 1)
				{
					GetComponent<SpriteRenderer>().sprite = Dents[1];
				}
				else if (hit == 2)
				{
					GetComponent<SpriteRenderer>().sprite = Dents[2];
				}
				else if (hit == 3)
				{
					GetComponent<SpriteRenderer>().sprite = Dents[3];
				}

				if (hit > 3)
				{
					// With no constraints left, physics can move and rotate the object freely.
					gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;

					StartCoroutine(Delete());
				}
			}
		}
    }

	IEnumerator Delete()
	{
		yield return new WaitForSeconds(4f);
		Destroy(this.gameObject);
	}
}
