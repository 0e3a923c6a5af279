/*
 * Moves a fish toward random waypoints inside the xSize/ySize area, slerping its rotation toward
 * each one and stepping at speed. While the player wears no house, a killer fish starts Kill every
 * frame and does not wander. Each Kill waits 30 seconds, then makes one MoveTo call aimed at the
 * player if the fish is still a killer. Touching the object named "Player" costs the player one
 * health and clears killer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FishAI : MonoBehaviour
{
    public float speed, rotationSpeed;
    public int xSize, ySize;
    public int minHeight, maxHeight;
    public Vector3 targetPosition;
    public bool killer;
    /// <summary>
    /// Update starts a new instance each frame the player has no house, so once the first wait ends
    /// these calls land every frame.
    /// </summary>
    IEnumerator Kill() {
        yield return new WaitForSeconds(30);    
        if (killer) {
            MoveTo(true);
        }
    }
    private PlayerController player;
    void Start()
    {
        player = FindObjectOfType<PlayerController>();
        // Integer Random.Range excludes the max, so y falls in [minHeight, maxHeight).
        int x = Random.Range(-xSize, xSize);
        int z = Random.Range(-ySize, ySize);
        int y = Random.Range(minHeight, maxHeight);
        targetPosition = new Vector3(x, y, z);
    }

    void Update()
    {
        if (killer) {
            if (!player.has_house_on_ass) {
                StartCoroutine("Kill");
            } else {
                MoveTo(false);
            }
        } else {
            MoveTo(false);
        }
    }

    void MoveTo(bool playerIsTarget) {
        // Within 1 unit the target is replaced instead of moved toward. A wandering fish keeps its
        // starting y, while a chasing call sets the player's position, so the player becomes the
        // target only once the current point is reached.
        if (Vector3.Distance(transform.position, targetPosition) < 1f) {
            if (!playerIsTarget) {
                targetPosition = new Vector3(Random.Range(-xSize, xSize), targetPosition.y, Random.Range(-ySize, ySize));
            } else {
                targetPosition = player.transform.position;
            }
        } else
        {
            transform.rotation = Quaternion.Slerp(transform.rotation,Quaternion.LookRotation(targetPosition - transform.position),rotationSpeed * Time.deltaTime);
            transform.position = Vector3.MoveTowards(transform.position,targetPosition,speed * Time.deltaTime);
        }
    }

    void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.name == "Player") {
            player.health -= 1;
            killer = false;
        }
    }
}
