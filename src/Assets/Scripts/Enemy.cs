/*
 * Drives one pooled animal enemy through a state machine. Reset returns it to the free state and
 * deactivates it, Init (from Start and from the spawner) makes it idle and starts a periodic
 * removal check, Provoked sets it running, and distance checks in Update switch it to attacking,
 * where a repeating invoke damages the player. FixedUpdate steers and moves the rigidbody while
 * running and forces it downward after half a second in the air, while Update turns it away from
 * obstacles and tilts it to the ground. ApplyDamage lowers health, Die freezes the body, and
 * Remove hands a dead enemy back to GameController.
 */
using System.Collections;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public int maxHealth = 80;
    public int rewardValue = 60;
    /// <summary>
    /// Scales how far above the collider centre the obstacle linecast starts for small enemies;
    /// Reset and CheckInFront use the same formula.
    /// </summary>
    public int smallColliderMultiplier = 1;
    public float attackAnimSpeed = 1;
    /// <summary>
    /// Radius for starting an attack; an attack is only abandoned beyond twice this distance.
    /// </summary>
    public float distanceCheckValue = 10.0f;
    /// <summary>
    /// End point of the obstacle linecast; Reset moves it to the height of the linecast start.
    /// </summary>
    public Transform lineCastEnd;
    public Constants.EnemyType type;
    public Constants.ExtraType extra;
    public EnergyBar energyBar;
    public GameObject bloodEffect;
    public GameObject dieEffect;
    public LayerMask linecastTargetLayer;
    /// <summary>
    /// Selects chasing over fleeing steering, enables attack checks and shortens the removal
    /// interval and distance.
    /// </summary>
    public bool canAttack;
    public bool isSmall;
    bool shouldStopLooking;
    Constants.EnemyState state;
    int typeNumber;
    public int damageValue;
    int health;
    public int speed;
    /// <summary>
    /// Seconds since the last Terrain contact; above 0.5 DoPhysics overrides vertical velocity.
    /// </summary>
    float inAirTime;
    bool isGrounded;
    bool isSafe;
    public float runAnimSpeed;
    public string[] idleAnimName;
    public string deathAnimName;
    public string runningAnimName;
    public string attackAnimName;
    /// <summary>
    /// myRigidbody, myTransform and playerTransform are cached in Reset, so Reset must run before
    /// Init or Start touches them.
    /// </summary>
    Rigidbody myRigidbody;
    Transform myTransform;
    Transform playerTransform;
    Vector3 targetDir;
    public AudioSource deathSource;
    public AudioSource attackSource;

    /// <summary>
    /// Start runs once per instance; later activations call Init directly from the spawner.
    /// </summary>
    void Start()
    {
        Init();
    }

    void OnDestroy()
    {
        // Stops every string-named invoke (removal, damage and idle timers) so none fires on a
        // destroyed object.
        CancelInvoke();
    }

    void OnCollisionEnter(Collision other)
    {
        // Grounding is tracked only for objects tagged Terrain; contacts with anything else leave
        // inAirTime counting.
        if (other.gameObject.CompareTag("Terrain"))
        {
            isGrounded = true;
            inAirTime = 0;
        }
    }

    void OnCollisionExit(Collision other)
    {
        if (other.gameObject.CompareTag("Terrain"))
        {
            isGrounded = false;
        }
    }

    void Update()
    {
        // Attack checks run only while running or attacking and only for enemies that can attack;
        // obstacle avoidance and slope tilting pause during an attack or when the controller
        // disallows interaction.
        if (state == Constants.EnemyState.kEnemyRunning || state == Constants.EnemyState.kEnemyChangingDirection || state == Constants.EnemyState.kEnemyAttacking)
        {
            if (state == Constants.EnemyState.kEnemyAttacking || state == Constants.EnemyState.kEnemyRunning)
            {
                if (canAttack)
                {
                    CheckForAttack();
                }
            }

            if (state != Constants.EnemyState.kEnemyAttacking && GameController.SharedController().CanInteract)
            {
                CheckInFront();
                RotateOnSlope();
            }
        }

        // Air time accumulates in every state, including idle and dead.
        UpdateAirTime();
    }

    void FixedUpdate()
    {
        DoPhysics();
    }

    /// <summary>
    /// Enters attacking once when within range, starts the attack clip and schedules
    /// DecreasePlayerHealth every half clip length; with a 1.2 s clip the first hit lands at 0.6 s
    /// and repeats every 0.6 s. While in range it keeps turning toward the player. With
    /// distanceCheckValue 10 the attack starts at 10 and only ends beyond 20.
    /// </summary>
    void CheckForAttack()
    {
        float distance = Vector3.Distance(myTransform.position, playerTransform.position);

        if (distance <= distanceCheckValue)
        {
            if (state != Constants.EnemyState.kEnemyAttacking)
            {
                state = Constants.EnemyState.kEnemyAttacking;

                animation[attackAnimName].speed = attackAnimSpeed;

                CancelInvoke("ContinueIdleAnimation");
                animation.CrossFade(attackAnimName);

                // Cancelling before InvokeRepeating keeps at most one damage timer running.
                CancelInvoke("DecreasePlayerHealth");
                CheckForPlayerRotation();

                float playerHealthDecreaseTime = animation.GetClip(attackAnimName).length;
                InvokeRepeating("DecreasePlayerHealth", playerHealthDecreaseTime / 2, playerHealthDecreaseTime / 2);

                if (attackSource)
                {
                    attackSource.Play();
                }
            }

            targetDir = Vector3.Normalize(playerTransform.position - myTransform.position);
            // A Slerp factor of twice deltaTime turns the enemy gradually instead of snapping to
            // face the player.
            myTransform.forward = Vector3.Slerp(myTransform.forward, targetDir, Time.deltaTime * 2);
        }
        else if (state == Constants.EnemyState.kEnemyAttacking && distance >= distanceCheckValue * 2)
        {
            CancelInvoke("DecreasePlayerHealth");
            BecomeSafe();
        }
    }

    void StopLooking()
    {
        playerTransform.GetComponent<KTPlayer>().StopLookAt(gameObject.GetComponent<Enemy>());
    }

    void CheckForPlayerRotation()
    {
        KTPlayer player = playerTransform.GetComponent<KTPlayer>();
        shouldStopLooking = player.MakeLookAt(gameObject.GetComponent<Enemy>());
    }

    /// <summary>
    /// Each tick hurts the player only while attacking, in range and when the player accepts
    /// damage; otherwise it calls BecomeSafe. BecomeSafe does not cancel this repeating invoke, so
    /// later ticks keep arriving here and do nothing unless the enemy is running or attacking.
    /// </summary>
    void DecreasePlayerHealth()
    {
        KTPlayer player = playerTransform.GetComponent<KTPlayer>();
        float distance = Vector3.Distance(myTransform.position, playerTransform.position);

        if (state == Constants.EnemyState.kEnemyAttacking && player.CanTakeDamage() && distance <= distanceCheckValue)
        {
            // Integer division: a damageValue of 25 applies 12 per tick.
            GameController.SharedController().ApplyPlayerDamage(damageValue / 2);
            player.TakeDamage();
            CheckForPlayerRotation();
        }
        else
        {
            BecomeSafe();
        }
    }

    /// <summary>
    /// Casts a line from a point offset vertically from the collider centre to lineCastEnd. With
    /// extents.y of 2, a small enemy with multiplier 1 starts 1 above centre and others 1 below.
    /// Hitting the player, another enemy or terrain sets the changing-direction state and yaws at
    /// 1000 degrees per second until the line is clear, which returns it to running.
    /// </summary>
    void CheckInFront()
    {
        RaycastHit hit;

        float y = 0;
        if (isSmall)
        {
            y = (collider.bounds.extents.y / 2) * smallColliderMultiplier;
        }
        else
        {
            y = -(collider.bounds.extents.y / 2);
        }

        bool isBlocked = Physics.Linecast(new Vector3(collider.bounds.center.x, collider.bounds.center.y + y, collider.bounds.center.z), lineCastEnd.position, out hit);

        if (isBlocked)
        {
            if (hit.transform.CompareTag("Player") || hit.transform.GetComponent<Enemy>() || hit.transform.CompareTag("Terrain"))
            {     
                // The enemy's own collider can be the hit, and turning away from itself is
                // skipped.
                if (hit.transform.gameObject != gameObject)
                {
                    if (state != Constants.EnemyState.kEnemyChangingDirection)
                    {
                        state = Constants.EnemyState.kEnemyChangingDirection;
                    }

                    myTransform.Rotate(Vector3.up * Time.deltaTime * 1000);
                }
            }
        }
        else
        {
            if (state == Constants.EnemyState.kEnemyChangingDirection)
            {
                state = Constants.EnemyState.kEnemyRunning;
            }
        }
    }

    /// <summary>
    /// Runs on the interval set in Init. An unsafe enemy farther than 100 units (30 for attackers)
    /// from the player becomes safe; one past the terrain's maximum x or z dies silently, without
    /// UpdateStats.
    /// </summary>
    void CheckForRemoval()
    {
        if (!isSafe)
        {
            float distance = Vector3.Distance(myTransform.position, playerTransform.position);
            float checkDistance = 100f;
            if (canAttack)
            {
                checkDistance = 30f;
            }
            if (distance > checkDistance)
            {
                BecomeSafe();
            }
        }

        if (myTransform.position.x > GameController.SharedController().maxTerrainXPos || myTransform.position.z > GameController.SharedController().maxTerrainZPos)
        {
            Die(false);
        }
    }

    void UpdateAirTime()
    {
        if (!isGrounded)
        {
            inAirTime += Time.deltaTime;
        }
    }

    bool isPlayerOnLeft()
    {
        // A negative local x means the player lies to the enemy's left.
        if (myTransform.InverseTransformPoint(playerTransform.position).x < 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Attackers keep their current facing; others take the player's forward direction and run the
    /// way the player faces.
    /// </summary>
    void CalculateInitialDirection()
    {
        if (canAttack)
        {
            targetDir = myTransform.forward;
        }
        else
        {
            targetDir = playerTransform.forward;
        }
    }

    /// <summary>
    /// Changes targetDir only when the normalized away-from-player vector has a vertical part
    /// beyond ±0.02. It then adds a local sideways component of 0.4 away from the player's side:
    /// player on the left gives +0.4, steering right. Otherwise the previous targetDir stays.
    /// </summary>
    void CalculateMoveDirection()
    {
        Vector3 currentDir = myTransform.position - playerTransform.position;
        currentDir.Normalize();

        Vector3 localDir = myTransform.InverseTransformDirection(myTransform.forward);

        if (currentDir.y > 0.02f || currentDir.y < -0.02f)
        {
            if (isPlayerOnLeft())
            {
                targetDir = myTransform.TransformDirection(new Vector3(0.4f, localDir.y, localDir.z));
            }
            else
            {
                targetDir = myTransform.TransformDirection(new Vector3(-0.4f, localDir.y, localDir.z));
            }
        }
    }

    /// <summary>
    /// Running sets velocity to forward times speed times the fixed delta, so speed 500 at 0.02 s
    /// gives 10 units per second. Idle enemies are not driven, but both states get the airborne
    /// correction.
    /// </summary>
    void DoPhysics()
    {
        if (state == Constants.EnemyState.kEnemyRunning || state == Constants.EnemyState.kEnemyIdle)
        {
            if (state == Constants.EnemyState.kEnemyRunning)
            {
                if (canAttack)
                {
                    targetDir = Vector3.Normalize(playerTransform.position - myTransform.position);
                    // Zeroing y keeps chasers from pitching toward a player on different ground
                    // height.
                    targetDir.y = 0;
                }
                else
                {
                    CalculateMoveDirection();
                }

                myTransform.forward = Vector3.Slerp(myTransform.forward, targetDir, Time.deltaTime * 2);
                myRigidbody.velocity = myTransform.forward * speed * Time.deltaTime;
            }

            if (inAirTime > 0.5f)
            {
                // The result is minus the magnitude of z velocity: 8 becomes -8 and -3 stays -3,
                // so a running enemy in the air is pulled down.
                float yVelocity = (myRigidbody.velocity.z * 1);
                if (yVelocity > 0)
                {
                    yVelocity *= -1;
                }

                Vector3 verticalVelocity = new Vector3(myRigidbody.velocity.x, yVelocity, myRigidbody.velocity.z);
                // Idle enemies in the air drop straight down at 50 units per second.
                if (state != Constants.EnemyState.kEnemyRunning)
                {
                    verticalVelocity = new Vector3(0, -50, 0);
                }
                myRigidbody.velocity = verticalVelocity;
            }
        }
    }

    /// <summary>
    /// Casts down from the collider centre up to twice its vertical half-size and blends the
    /// rotation at four times deltaTime toward one whose up axis matches the ground normal, keeping
    /// the current z angle.
    /// </summary>
    void RotateOnSlope()
    {
        RaycastHit hit;

        Ray ray = new Ray(collider.bounds.center, Vector3.down);
        if (Physics.Raycast(ray, out hit, collider.bounds.extents.y * 2))
        {
            Quaternion q = Quaternion.FromToRotation(myTransform.up, hit.normal) * myTransform.rotation;
            q.eulerAngles = new Vector3(q.eulerAngles.x, q.eulerAngles.y, myTransform.eulerAngles.z);
            myTransform.rotation = Quaternion.Lerp(myTransform.rotation, q, Time.deltaTime * 4);
        }
    }

    /// <summary>
    /// Hides the health bar, marks the enemy dead and freezes its rigidbody so nothing moves it
    /// further. A death clip is used when present; otherwise the die effect plays, the collider
    /// becomes a trigger and the renderer is hidden after 0.25 s.
    /// </summary>
    void Die(bool shouldPlaySound)
    {
        energyBar.gameObject.SetActive(false);

        state = Constants.EnemyState.kEnemyDead;
        myRigidbody.velocity = Vector3.zero;
        myRigidbody.constraints = RigidbodyConstraints.FreezeAll;

        if (deathSource && shouldPlaySound)
        {
            deathSource.Play();
        }

        if (animation[deathAnimName] != null)
        {
            CancelInvoke("ContinueIdleAnimation");
            animation.CrossFade(deathAnimName);
        }
        else if (dieEffect != null)
        {
            collider.isTrigger = true;

            // Switching the effect off before on restarts it if it was already active.
            if (dieEffect.activeSelf)
            {
                dieEffect.SetActive(false);
            }

            dieEffect.SetActive(true);
            StartCoroutine(TurnOffRenderer());
        }

        // Clearing the tag drops the dead body from tag-based lookups.
        gameObject.tag = "Untagged";
        StopLooking();
    }

    IEnumerator TurnOffRenderer()
    {
        yield return new WaitForSeconds(0.25f);

        if (gameObject.GetComponentInChildren<Renderer>())
        {
            gameObject.GetComponentInChildren<Renderer>().enabled = false;
        }
    }

    void UpdateStats()
    {
        // Records one kill for this type number and adds the reward to currency and to the
        // controller's totals.
        Controller.UpdateKills(typeNumber, 1);
        Controller.UpdateCurrency(rewardValue);

        GameController.SharedController().UpdateData(rewardValue, type, extra);
    }

    /// <summary>
    /// Plays the first idle clip; when a second exists, ContinueIdleAnimation plays it after the
    /// first clip's length and RepeatIdleAnimation starts the cycle again. The chain stops once the
    /// state leaves free or idle.
    /// </summary>
    void PlayIdleAnimation()
    {
        if (state == Constants.EnemyState.kEnemyFree || state == Constants.EnemyState.kEnemyIdle)
        {
            animation.CrossFade(idleAnimName[0]);
            if (idleAnimName.Length > 1)
            {
                CancelInvoke("ContinueIdleAnimation");

                float time = animation[idleAnimName[0]].length;
                Invoke("ContinueIdleAnimation", time);
            }
        }
    }

    void ContinueIdleAnimation()
    {
        if (state == Constants.EnemyState.kEnemyFree || state == Constants.EnemyState.kEnemyIdle)
        {
            animation.CrossFade(idleAnimName[1]);

            float time = animation[idleAnimName[1]].length;
            Invoke("RepeatIdleAnimation", time);
        }
    }
    void RepeatIdleAnimation()
    {
        PlayIdleAnimation();
    }

    IEnumerator StopBlood()
    {
        // Hides the blood effect one second after it starts.
        yield return new WaitForSeconds(1.0f);
        bloodEffect.SetActive(false);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // Draws the linecast path used by non-small enemies.
        Gizmos.DrawLine(new Vector3(collider.bounds.center.x, collider.bounds.center.y - (collider.bounds.extents.y / 2), collider.bounds.center.z), lineCastEnd.position);
    }

    /// <summary>
    /// Only an idle enemy reacts; others ignore the call.
    /// </summary>
    public void Provoked()
    {
        if (state == Constants.EnemyState.kEnemyIdle)
        {
            CalculateInitialDirection();

            state = Constants.EnemyState.kEnemyRunning;

            CancelInvoke("ContinueIdleAnimation");
            animation.CrossFade(runningAnimName);
        }
    }

    /// <summary>
    /// Returns the enemy to the pool: cancels every invoke, caches references, restores full
    /// health, re-enables a renderer hidden by TurnOffRenderer and deactivates the object. Callers
    /// must call Init after reactivating it.
    /// </summary>
    public void Reset()
    {
        shouldStopLooking = false;
        CancelInvoke();

        // The player transform is looked up once and kept across later resets.
        if (GameController.SharedController().player != null && playerTransform == null)
        {
            playerTransform = GameController.SharedController().player.transform;
        }

        state = Constants.EnemyState.kEnemyFree;
        PlayIdleAnimation();

        health = maxHealth;
        inAirTime = 0;
        isGrounded = true;
        collider.isTrigger = false;

        myTransform = transform;
        myRigidbody = rigidbody;
        typeNumber = GameController.SharedController().GetEnemyTypeNumber(type);

        animation[runningAnimName].speed = runAnimSpeed;
        myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;

        float y = 0;
        if (isSmall)
        {
            y = (collider.bounds.extents.y / 2) * smallColliderMultiplier;
        }
        else
        {
            y = -(collider.bounds.extents.y / 2);
        }

        if (gameObject.GetComponentInChildren<Renderer>())
        {
            if (!gameObject.GetComponentInChildren<Renderer>().enabled)
            {
                gameObject.GetComponentInChildren<Renderer>().enabled = true;
            }
        }

        // Puts lineCastEnd at the same height as the linecast start, so CheckInFront casts level.
        lineCastEnd.position = new Vector3(lineCastEnd.position.x, collider.bounds.center.y + y, lineCastEnd.position.z);
        
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Activates a placed enemy: zero rotation, a tag by type, idle state and a full green health
    /// bar. The removal check repeats every 5 s, or 2 s for attackers; only Reset or OnDestroy
    /// cancels it.
    /// </summary>
    public void Init()
    {
        shouldStopLooking = false;

        isSafe = true;
        myTransform.eulerAngles = Vector3.zero;
        gameObject.tag = GameController.SharedController().GetEnemyTag(type);

        state = Constants.EnemyState.kEnemyIdle;

        energyBar.gameObject.SetActive(true);
        energyBar.SetValueMax(maxHealth);
        energyBar.SetValueCurrent(health);

        EnergyBarToolkit.FilledRenderer3D fillRenderer = energyBar.gameObject.GetComponent<EnergyBarToolkit.FilledRenderer3D>();
        fillRenderer.textureBarColor = Color.green;
        int safetyValue = 5;
        if (canAttack)
        {
            safetyValue = 2;
        }
        InvokeRepeating("CheckForRemoval", safetyValue, safetyValue);
    }

    public void BecomeSafe()
    {
        // Only running or attacking enemies calm down; the idle cycle restarts and the player
        // stops facing it.
        if (state == Constants.EnemyState.kEnemyRunning || state == Constants.EnemyState.kEnemyAttacking)
        {
            isSafe = true;
            state = Constants.EnemyState.kEnemyIdle;
            PlayIdleAnimation();
            StopLooking();
        }
    }

    /// <summary>
    /// Ignored once dead. Health at or below 0 kills and records stats; at or below 35 the bar
    /// turns red. With maxHealth 80, a hit of 50 leaves 30 and turns the bar red.
    /// </summary>
    public void ApplyDamage(int playerDamage)
    {
        if (state != Constants.EnemyState.kEnemyDead)
        {
            health -= playerDamage;
            energyBar.SetValueCurrent(health);

            if (health <= 0)
            {
                Die(true);
                UpdateStats();
            }
            else if (health <= 35)
            {
                EnergyBarToolkit.FilledRenderer3D fillRenderer = energyBar.gameObject.GetComponent<EnergyBarToolkit.FilledRenderer3D>();
                if (fillRenderer.textureBarColor != Color.red)
                {
                    fillRenderer.textureBarColor = Color.red;
                }
            }
        }
    }

    /// <summary>
    /// Only dead enemies are handed to the controller and deactivated; calls in other states do
    /// nothing.
    /// </summary>
    public void Remove()
    {
        if (state == Constants.EnemyState.kEnemyDead)
        {
            GameController.SharedController().ReduceEnemies(gameObject.GetComponent<Enemy>());
            gameObject.SetActive(false);
        }
    }

    public bool CanProvoke()
    {
        if (state == Constants.EnemyState.kEnemyIdle)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Free means pooled and available for placement; GetEnemyToAdd picks only these.
    /// </summary>
    public bool IsFree()
    {
        if (state == Constants.EnemyState.kEnemyFree)
        {
            return true;
        }

        return false;
    }

    public bool IsSafe
    {
        set { isSafe = value; }
        get { return isSafe; }
    }

    public Constants.EnemyType Type
    {
        get { return type; }
    }
}
