/*
 * While the player stays in this trigger, regenSpeed is added per second, and each time the total
 * reaches one the player gains a stamina point.
 */
using UnityEngine;

public class StaminaRegain : MonoBehaviour
{

    public float regenSpeed;

    float add;

    PlayerScript player;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            add += Time.deltaTime * regenSpeed;
            if (add >= 1)
            {
                player.AdjustStamina(1);
                // Resetting to zero drops any amount above one.
                add = 0;
            }
        }
    }
}
