/*
 * Controls how the map bunny looks and what happens when it arrives at a level; its position along
 * the path is set from outside by Menu_LvlSelection. Each frame the change in x decides which way
 * it faces, whether the run animation plays and whether dust is emitted. On start it may raise the
 * saved target level by one, if the next level and its world are unlocked. Trigger contacts with
 * waypoints write the reached level into the save data. Reaching the target stops the bunny and
 * its sound and shows the play button.
 */
using UnityEngine;

public class Menu_BunnyController : MonoBehaviour
{
    /// <summary>
    /// Vertical offsets subtracted from the waypoint or curve point so the bunny sits below it.
    /// Menu_LvlSelection reads bunnyYPosOnCurve when it places the bunny on the curve.
    /// </summary>
    public float bunnyYPosOnWaypoint;
    public float bunnyYPosOnCurve;
    SavingScript savingScript;
    Menu_LvlSelection menu_LvlSelection;
    ParticleSystem part_system;
    [SerializeField] GameObject particle_object;
    /// <summary>
    /// Cleared on reaching the target level. While it is false, OnTriggerStay2D pins the bunny onto
    /// the waypoint it is touching.
    /// </summary>
    public bool moving = true;
    float currentX;
    float lastX;

    [HideInInspector] Animator anim_sprite;
    PlayerSpriteAnimationHelper playerSpriteAnimationHelper;

    private void Awake()
    {
        part_system = particle_object.GetComponent<ParticleSystem>();
        // Child index 1 carries both the Animator and the sprite-sheet helper, so the child order
        // under this object matters.
        anim_sprite = transform.GetChild(1).GetComponent<Animator>();
        playerSpriteAnimationHelper = transform.GetChild(1).GetComponent<PlayerSpriteAnimationHelper>();
    }

    private void Start()
    {
        savingScript = SavingScript.instance;
        menu_LvlSelection = Menu_LvlSelection.Instance;
        MoveBunnyToNextLevel();
        CheckActiveSkin();
    }

    private void Update()
    {
        currentX = transform.position.x;

        ParticleSystem.EmissionModule em = part_system.emission;

        // lastX still holds last frame's x here because it is overwritten only at the end of
        // Update. Exact equality means no motion, so the run animation and the dust emission stop.
        if (currentX < lastX)
        {
            // A falling x means moving left, which mirrors the sprite through a negative x scale.
            BunnyRotation(false);
            em.enabled = true;
            anim_sprite.SetBool("Run", true);
        }
        else if (currentX > lastX)
        {
            BunnyRotation(true);
            em.enabled = true;
            anim_sprite.SetBool("Run", true);
        }
        else if (currentX == lastX)
        {
            em.enabled = false;
            anim_sprite.SetBool("Run", false);
        }

        lastX = transform.position.x;
    }

    public void CheckActiveSkin()
    {
        // Applies the saved skin index as the sprite sheet. Menu_Skin_Selection also calls this
        // when its panel closes.
        playerSpriteAnimationHelper.CurrentSheetIndex = savingScript.currentPlayerSkin;
    }

    void BunnyRotation(bool faceRight)
    {
        if (faceRight)
        {
            transform.localScale = new Vector2(1, 1);
        }
        else
        {
            transform.localScale = new Vector2(-1, 1);
        }
    }

    void MoveBunnyToNextLevel()
    {
        // The flag is consumed here, so only the first map load after a win can advance the
        // target, and by one level at most.
        if (savingScript.openMapAfterVictory == true)
        {
            savingScript.openMapAfterVictory = false;
            if (CheckIfCanGoToNextLevel() == true)
            {
                savingScript.targetLvl++;
            }
        }
    }

    bool CheckIfCanGoToNextLevel()
    {
        if (savingScript.completedLvls >= savingScript.targetLvl)
        {
            Debug.Log("CAN MOVE BUNNY: level unlocked");

            // Example: with 10 waypoints and targetLvl 8, 9 >= 10 is false and checking continues.
            // With targetLvl 9 the next index would be 10, past the end, so the move is refused.
            if (savingScript.targetLvl + 1 >= Menu_WaypointStorage.Instance.waypoints.Length)
            {
                Debug.Log("CAN'T MOVE BUNNY: last level");
                return false;
            }

            // The next waypoint's worldNumber indexes unlockedLocks. A 0 there means that world is
            // still locked, so the target is not advanced.
            if (savingScript.unlockedLocks[Menu_WaypointStorage.Instance.waypoints[savingScript.targetLvl + 1].GetComponent<Menu_WaypointController>().worldNumber] == 0)
            {
                Debug.Log("CAN'T MOVE BUNNY: world locked");
                return false;
            }
            else
            {
                Debug.Log("CAN MOVE BUNNY: world unlocked");
                return true;
            }
        }
        else
        {
            Debug.Log("CAN'T MOVE BUNNY: level locked");
            return false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("menu_waypoint"))
        {
            savingScript.activeLvl = collision.GetComponentInParent<Menu_WaypointController>().lvlNumber;
        }
        // This check runs after any trigger, not just waypoints, and compares the last recorded
        // level with the target.
        if (savingScript.activeLvl == savingScript.targetLvl)
        {
            moving = false;
            SoundManager.Instance.StopBunnyMovementSound_Map();
            menu_LvlSelection.button_play.SetActive(true);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Leaving any trigger restarts the walking sound, pairing with the stop call on arrival.
        SoundManager.Instance.StartBunnyMovementSound_Map();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (moving == false && collision.CompareTag("menu_waypoint"))
        {
            // While stopped, each physics step snaps the bunny to the waypoint's x and to its y
            // minus bunnyYPosOnWaypoint, overriding the curve placement.
            transform.position = new Vector2(collision.transform.position.x, collision.transform.position.y - bunnyYPosOnWaypoint);

        }
    }
}
