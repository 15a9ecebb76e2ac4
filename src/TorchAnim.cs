/*
 * Flickers torches every 0.2 seconds. It shows one GameObject of Anims at a time, picked at random
 * among those not yet shown since the last refill. It also alternately widens and narrows every
 * TorchLight radius by a factor of 1.1.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Experimental.Rendering.Universal;

public class TorchAnim : MonoBehaviour
{
    public List<GameObject> Anims = new List<GameObject>();

    List<int> Nums = new List<int>();

    public SunLight sl;

    float time;

    bool low;

    void Update()
    {
        time += Time.deltaTime;
        if (time > 0.2f)
        {
            time = 0;
            clearAll();
            
            // Nums is not empty here, because clearAll refills it when empty, as long as Anims
            // holds at least one object.
            int c = UnityEngine.Random.Range(0, Nums.Count);
            Anims[Nums[c]].SetActive(true);
            // Removing the shown index means each object appears once before clearAll starts a new
            // round.
            Nums.Remove(Nums[c]);
            
            if (low)
            {
                low = false;
                foreach (GameObject light in GameObject.FindGameObjectsWithTag("TorchLight"))
                {
                    // Multiplying and then dividing by 1.1 returns the radius to its earlier
                    // value, so the flicker alone causes no drift.
                    light.GetComponent<Light2D>().pointLightOuterRadius *= 1.1f;
                }
                return;
            }
            else if (!low)
            {
                low = true;
                foreach (GameObject light in GameObject.FindGameObjectsWithTag("TorchLight"))
                {
                    light.GetComponent<Light2D>().pointLightOuterRadius /= 1.1f;
                }
                return;
            }
        }
    }

    public void clearAll()
    {
        for (int i = 0; i < Anims.Count; i ++)
        {
            Anims[i].SetActive(false);
        }

        if (Nums.Count < 1)
        {
            Nums = new List<int>();

            for (int i = 0; i < Anims.Count; i ++)
            {
                Nums.Add(i);
            }
            return;
        }

    }
}
