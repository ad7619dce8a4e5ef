/*
 * Kills the player on contact: when an object tagged "Player" that also carries a Player component
 * enters this 2D trigger, its Die method is called.
 */
using UnityEngine;

public class Level_KillPlayer : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Player player = other.GetComponent<Player>();

            if (player != null)
            {
                OnPlayerTrigger(player);
            }
        }
    }

    void OnPlayerTrigger(Player player)
    {
        player.Die();
    }
}
