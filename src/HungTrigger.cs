/*
 * Counts coins the object touches and shows the total in two text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class HungTrigger : MonoBehaviour
{
    public int coinsNum;

    public bool isPassed = true;

    public Text coinText1;
    public Text coinText2;

    void Start()
    {
    }

    private void OnTriggerStay(Collider other)
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Coin")
        {
            // Only the renderer is removed, so the coin disappears while its AudioSource stays to
            // play the pickup sound.
            Destroy(other.GetComponent<Renderer>());
            other.GetComponent<AudioSource>().Play();
            coinsNum++;

            coinText1.text = coinsNum.ToString();
            coinText2.text = coinsNum.ToString();
        }
    }
}
