/*
 * Starts every child coin's animation at a different point so they spin out of step.
 */
using System.Collections.Generic;
using UnityEngine;

public class Coins : MonoBehaviour {
    public List<Animator> coins = new List<Animator>();
    bool isStarting = true;

    // Start is called before the first frame update
    void Start() {
        foreach (Transform coin in transform) {
            coins.Add(coin.GetComponent<Animator>());
        }
        for (int i = 0; i < coins.Count; i++) {
            // Each coin starts i/18 of the way through the state, e.g. the tenth coin (i = 9)
            // starts halfway.
            coins[i].Play("Ratate", 0, (float)i / 18);
        }
    }
}
