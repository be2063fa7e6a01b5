/*
 * Player controller that reads input each frame to run, jump, dash on the ground, slam in the air,
 * and punch on the ground or kick in the air. It moves its parent under scaled gravity and clamps
 * it to x in [-8, 8] and y >= 0. Alarm timers drive attack windows, input lockouts, a cooldown
 * shared by dash and slam, and invulnerability after a hit. The current attack is kept in
 * m_attackInfo and read by each Blob through getAttackInfo; Tom in turn takes damage from any blob
 * hitbox in Spawner's list that overlaps its own. Start builds a health row and a cooldown bar
 * parented to the main camera.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// None must stay the first value: it makes a default AttackInfo mean no attack, which both Blob
/// and Tom check.
/// </summary>
public enum AttackType {
    None,
    Dash,
    Slam,
    Arm,
    Leg
}

/// <summary>
/// Bounds and direction only mean something when type is not None.
/// </summary>
public struct AttackInfo {

   
    public Bounds bounds;
    public Vector2 direction;
    public AttackType type;
}



public class Tom : MonoBehaviour
{


    // Properties
    private int m_flash;

    // Acceleration
    private float m_hAcceleration = 40.0f;
    private bool m_grounded;

    // Deceleration
    private float m_hDeceleration = 90.0f;

    // Max horizontal speed
    private float m_hSpeed = 10.0f;

    /// <summary>
    /// Scales both acceleration and deceleration while airborne, for example 40 × 0.25 = 10
    /// units/s².
    /// </summary>
    private float m_inAirFactor = 0.25f;

    // Jump speed
    private float m_jumpSpeed = 25.0f;
    private float m_slamSpeed = 30.0f;

    // Time we stop for jumping/slamming
    private float m_slamPauseDuration = 0.15f;

    // Cooldown timer for slam
    private float m_slamCooldownDuration = 1.5f;

    // Gravity and factor so jumping is not so floaty
    private float m_gravity = 9.81f;
    private float m_gravityFactor = 7.0f;

    // Dash properties
    private float m_dashSpeed = 30.0f;
    private float m_dashDuration = 0.25f;
    // Maximum speed on start of a dash attack
    private float m_dashStartMaximumSpeed = 10.0f;

    /// <summary>
    /// Also sets the number of health squares; each hit hides the square at the new health index.
    /// </summary>
    private int m_health = 10;
    private float m_recoveryDuration = 1.0f;

    // Grab hit duration
    private float m_armHitDuration = 0.1f;
    private float m_legHitDuration = 0.2f;

    // Body state
    private Vector2 m_currentSpeed = Vector2.zero;
    /// <summary>
    /// Always ±1. It changes only when the input agrees with the sign of the current speed.
    /// </summary>
    private float m_facingDirection = 1.0f;

    /// <summary>
    /// The type is cleared only when input isn't locked, and each attack locks input, so an attack
    /// lasts as long as its lockout.
    /// </summary>
    private AttackInfo m_attackInfo = new AttackInfo();

    // Alarms

    // Alarm to when input is possible
    private Alarm m_inputPause = new Alarm();

    // Dash timer
    private Alarm m_dashAlarm = new Alarm();

    // Arm attack timer
    private Alarm m_hitAlarmArm = new Alarm();

    // Leg attack timer
    private Alarm m_hitAlarmLeg = new Alarm();

    // Whether we suffered hit, are flashing and invincible
    private Alarm m_recovery = new Alarm();

    // Cooldown timer for slam attack
    private Alarm m_slamCooldown = new Alarm();

    // Children
    public GameObject m_arm; 
    public GameObject m_leg;

    /// <summary>
    /// One square per starting health point, parented to the camera so they stay on screen.
    /// </summary>
    private GameObject[] m_healthSquares;
    public GameObject m_healthPrefab;
    public GameObject m_slamBar;
    public Spawner m_spawner;

    private Transform m_root;
    public Animator m_animator;

    public Transform m_visual;
    public SpriteRenderer m_sprite;

    public AudioClip m_attack;
    public AudioClip m_dash;
    public AudioClip m_slam;
    public AudioSource m_audioSource;

    public Text m_endText;

    /// <summary>
    /// Both boxes are rebuilt at the start of every Update.
    /// </summary>
    private Bounds m_standingHitBox = new Bounds();
    private Bounds m_dashingHitBox = new Bounds();

    void Start()
    {
        m_root = transform.parent;
        m_arm.SetActive(false);
        m_leg.SetActive(false);

        m_healthSquares = new GameObject[m_health];
        float orthoSize = Camera.main.orthographicSize;
        float cameraY = Camera.main.transform.position.y;
        // A fixed 16:9 ratio gives the horizontal half-extent as orthoSize × aspect. Squares start
        // 1 unit in from the left edge, 0.5 apart, and 0.5 below the top.
        float aspectRatio = 1920.0f/1080.0f;
        for (int i = 0; i < m_health; i++)
        {
            m_healthSquares[i] = Instantiate(m_healthPrefab);
            m_healthSquares[i].transform.parent = Camera.main.transform;
            m_healthSquares[i].transform.position = new Vector3(((-orthoSize * aspectRatio)+1.0f) + (i * 0.5f), orthoSize-0.5f +cameraY);
        
        }

        // Replaces the prefab reference with the instance, so later code moves the spawned bar.
        m_slamBar = Instantiate(m_slamBar);
        m_slamBar.transform.parent = Camera.main.transform;
        m_slamBar.transform.position = new Vector3((orthoSize*aspectRatio)-1.0f, orthoSize-0.5f + cameraY);
        
        // A short initial cooldown lets the bar fill almost at once.
        m_slamCooldown.start(0.01f);
    }

    // Update is called once per frame
    void Update()
    {
        // Subtracting localPosition gives the parent's origin. The standing box is 0.5 × 2 and
        // centred 1 above that point; the dashing box is 0.5 × 0.5 and centred 0.25 above it.
        m_standingHitBox = new Bounds(transform.position - transform.localPosition + new Vector3(0,1), new Vector3(0.5f, 2));
        m_dashingHitBox = new Bounds(transform.position - transform.localPosition + new Vector3(0, 0.25f), new Vector3(0.5f, 0.5f));

        // Restart game
        if (Input.GetButtonDown("Restart"))
        {
            Application.LoadLevel(0);
        }

        // Step alarms
        m_inputPause.step();
        m_dashAlarm.step();
        m_hitAlarmArm.step();
        m_hitAlarmLeg.step();
        m_recovery.step();

        m_slamCooldown.step();
        // Bar width runs from 0 to 10 as the cooldown progresses; the clamp holds it at 10 once
        // ready.
        m_slamBar.transform.localScale = new Vector3(Mathf.Clamp01(m_slamCooldown.m_age / m_slamCooldown.m_duration) * 10.0f, 1.0f);

        // Recovery
        if (m_recovery.isRunning())
        {
            m_flash = (m_flash + 1) % 10;
            if (m_flash > 4)
            {
                m_sprite.enabled = false;
            }
            else
            {
                m_sprite.enabled = true;
            }
        }
        else
        {
            m_sprite.enabled = true;
        }

        /* Handle input */
        bool inputPaused = m_inputPause.isRunning();

        if (!inputPaused)
        {
            m_attackInfo.type = AttackType.None;
        }
        
        float movementDirection = 0.0f;
        // Get the x input
        movementDirection = Input.GetAxisRaw("horizontal");
        // Raw axis values are snapped to -1, 0 or 1 with a 0.25 dead zone.
        if (movementDirection < -0.25f)
        {
            movementDirection = -1;
        }
        else if (movementDirection > 0.25f)
        {
            movementDirection = 1;
        }
        else
        {
            movementDirection = 0.0f;
        }
        // No movement input while paused or dead
        if ((inputPaused && !m_hitAlarmLeg.isRunning()) || m_health <= 0)
        {
            movementDirection = 0.0f;
        }

        if (!inputPaused || m_hitAlarmLeg.isRunning())
        {
            if (Input.GetButton("Left") && m_health > 0)
            {
                movementDirection -= 1.0f;
            }
        }
        if (!inputPaused || m_hitAlarmLeg.isRunning())
        {
            if (Input.GetButton("Right") && m_health > 0)
            {
                movementDirection += 1.0f;
            }
        }

        // Mathf.Sign returns 1 for zero, so a resting Tom counts as moving right.
        float direction = Mathf.Sign(m_currentSpeed.x);

        float deceleration = 1.0f;
        
        // Only change facing direction if we are not decelerating
        if (direction == movementDirection)
        {
            m_facingDirection = movementDirection;
        }
        
        // Check if we are in air
        if (!m_grounded)
        {
            deceleration = m_inAirFactor;
        }
        if (movementDirection != 0.0f)
        {
            if (direction == 0 || direction == movementDirection)
            {
                m_currentSpeed.x += m_hAcceleration * movementDirection * deceleration * Time.deltaTime;
            }
            else
            {
                // Turning uses the higher rate: at 90 units/s², a grounded speed of 10 reverses to
                // zero in about 0.11 s.
                m_currentSpeed.x += m_hDeceleration * movementDirection * deceleration * Time.deltaTime;

            }
        }
        else
        {
            m_currentSpeed.x += m_hDeceleration * deceleration * -direction * Time.deltaTime;
            // Stop if we "cross over" zero
            if (direction != Mathf.Sign(m_currentSpeed.x))
            {
                m_currentSpeed.x = 0;
            }
        }
        // Limit maximum horizontal speed
        if (!m_dashAlarm.isRunning() && Mathf.Abs(m_currentSpeed.x) > m_hSpeed)
        {
            m_currentSpeed.x = Mathf.Sign(m_currentSpeed.x) * m_hSpeed;
        }

        // Jump
        if (!inputPaused && Input.GetButtonDown("Jump") && m_grounded && m_health > 0)
        {
            m_currentSpeed.y = m_jumpSpeed;
            m_grounded = false;

            m_animator.Play("jump");
        }

        // Dash/Slamdown
        if (!inputPaused && Input.GetButtonDown("Dash") && m_health > 0)
        {
            // Slam by default in air
            if (!m_grounded)
            {
                // A slam needs vertical speed of at most 10, so it is only available near the apex
                // or while falling. It shares the 1.5 s cooldown with dash.
                if (!m_slamCooldown.isRunning() && m_currentSpeed.y <= m_dashStartMaximumSpeed)
                {
                    // Set speed
                    m_currentSpeed.y = -m_slamSpeed;

                    // Stop horizontal motion
                    m_currentSpeed.x = 0;

                    // Stop behavoiur
                    m_inputPause.start(m_slamPauseDuration);


                    m_attackInfo.type = AttackType.Slam;
                    m_slamCooldown.start(m_slamCooldownDuration);


                    m_animator.Play("slam");

                    m_audioSource.clip = m_slam;
                    m_audioSource.volume = 1.0f;
                    m_audioSource.Play();
                }
            }
            else
            {
                // A dash needs nonzero horizontal speed because its direction comes from that
                // sign. Input is locked during the dash, so the no-input deceleration of 90
                // units/s² acts on it: 30 falls to about 7.5 over 0.25 s.
                if (!m_slamCooldown.isRunning() && m_currentSpeed.x != 0.0f)
                {
            // Start dash mode
            m_dashAlarm.start(m_dashDuration);
            m_inputPause.start(m_dashDuration);
            m_currentSpeed.x = Mathf.Sign(m_currentSpeed.x) * m_dashSpeed;
            m_attackInfo.type = AttackType.Dash;

                    m_slamCooldown.start(m_slamCooldownDuration);



                    m_animator.Play("dash");
                    m_audioSource.clip = m_dash;
                    m_audioSource.volume = 1.0f;
                    m_audioSource.Play();
                }

            }
        }

        // Effective gravity is about 68.67 units/s².
        m_currentSpeed.y += -m_gravity * m_gravityFactor * Time.deltaTime;

        m_root.position +=  new Vector3(m_currentSpeed.x,m_currentSpeed.y)  * Time.deltaTime;

        // Jump reset
        if(m_root.position.y < 0.0 ) {
            m_root.position = new Vector3(m_root.position.x, 0.0f);
            m_currentSpeed.y = 0.0f;

            m_grounded = true;

            if (m_hitAlarmLeg.isRunning())
            {
                m_hitAlarmLeg.stop();
                m_inputPause.stop();
            }

            if (!m_inputPause.isRunning() && !isAnimatorPlaying("run") && !isAnimatorPlaying("slam") 
                && !isAnimatorPlaying("dash"))
            {
                m_animator.Play("idle");
            }

        }

        // Left side bound check
        if(m_root.position.x < -8.0f) {
            m_root.position = new Vector3(-8.0f, m_root.position.y);
        }

        // Right side bound check
        if(m_root.position.x > 8.0f) {
            m_root.position = new Vector3(8.0f, m_root.position.y);
        }

        /* Attack input */
        if (!inputPaused && Input.GetButtonDown("Attack") && m_health > 0)
        {
            // Arm attack if ground
            if (m_grounded && !m_hitAlarmArm.isRunning())
            {
                m_arm.SetActive(true);

                Vector3 armPosition = m_arm.transform.localPosition;
                m_hitAlarmArm.start(m_armHitDuration);
                // The arm hitbox is placed 0.875 units ahead in the facing direction.
                m_arm.transform.localPosition = new Vector3(0.875f * m_facingDirection, armPosition.y, armPosition.z);
                m_inputPause.start(m_armHitDuration);

              
                m_attackInfo.type = AttackType.Arm;

                m_animator.Play("attack_arm");
                m_audioSource.clip = m_attack;
                m_audioSource.volume = 0.5f;
                m_audioSource.Play();
            }
            // Leg attack if in air
            else if (!m_grounded && !m_hitAlarmLeg.isRunning())
            {
                m_leg.SetActive(true);

                Vector3 legPosition = m_leg.transform.localPosition;
                m_hitAlarmLeg.start(m_legHitDuration);
                // The leg hitbox is placed 1 unit ahead, and movement input stays active during
                // the kick.
                m_leg.transform.localPosition = new Vector3(1.0f * m_facingDirection, legPosition.y, legPosition.z);
                m_inputPause.start(m_legHitDuration);

                m_attackInfo.type = AttackType.Leg;

                m_animator.Play("attack_leg");
                m_audioSource.clip = m_attack;
                m_audioSource.volume = 0.5f;
                m_audioSource.Play();
            }
        }


        // Hitbox objects are hidden as soon as their alarms stop running.
        if (!m_hitAlarmArm.isRunning())
        {
            m_arm.SetActive(false);
        }

        if (!m_hitAlarmLeg.isRunning())
        {
            m_leg.SetActive(false);
        }


        /* Attacked by blob */
        if (m_health > 0 && !m_recovery.isRunning() && !m_inputPause.isRunning())
        {
           Bounds tomBounds = m_standingHitBox;


            // The smaller box is used while kicking or while the dash animation plays.
            if (m_hitAlarmLeg.isRunning() || isAnimatorPlaying("dash"))
            {
                tomBounds = m_dashingHitBox;
            }

            List<Blob> blobs = m_spawner.getBlobs();

            for (int i = 0; i < blobs.Count; i++)
            {
                
              
                // The blob returns type None while it is dead or recovering.
                AttackInfo hitBox = blobs[i].getHitBox();

                // Recovery isn't rechecked inside the loop, so several overlapping blobs in one
                // frame can each take a point. The m_health > 0 check keeps the index from going
                // below zero.
                if (m_health > 0 && hitBox.type != AttackType.None && hitBox.bounds.Intersects(tomBounds))
                {
                    m_health--;
                    // For example, health 10 drops to 9 and hides square 9, the rightmost one.
                    m_healthSquares[m_health].SetActive(false);
                    m_recovery.start(m_recoveryDuration);

                    // Knockback is 100 times the horizontal offset, so a blob 0.3 units to the
                    // left gives +30. The speed cap trims this to 10 on the next frame.
                    m_currentSpeed.x += (transform.position.x - hitBox.bounds.center.x) * 100;
                    m_currentSpeed.y += 10;
                    m_grounded = false;
                }
            }
        }

        // Update animation

        if (!isAnimatorPlaying("attack_arm") && !isAnimatorPlaying("dash") && !isAnimatorPlaying("slam"))
        {
            // Idle or run is chosen only when no arm, dash or slam animation is playing.
            if (m_grounded && Mathf.Abs(m_currentSpeed.x) < 0.1f)
            {
                m_animator.Play("idle");
            }
            else if (m_grounded)
            {
                m_animator.Play("run");
            }
        }

        
        // The scale sign is opposite to facing: facing right (1) gives a negative x scale.
        m_visual.localScale = new Vector3(Mathf.Abs(m_visual.localScale.x) * m_facingDirection * -1, m_visual.localScale.y);

        // Game Over! 
        if (m_health <= 0)
        {
            // The end text is shown while health is zero or below and hidden otherwise.
            m_endText.enabled = true;
        }
        else
        {
            m_endText.enabled = false;
        }

    }

    public bool isAnimatorPlaying(string animation)
    {
        // Only the current state of animator layer 0 is checked.
        return m_animator.GetCurrentAnimatorStateInfo(0).IsName(animation);
    }

    // Get what we hit this frame/animation
    public AttackInfo getAttackInfo()
    {
        switch (m_attackInfo.type)
        {
            case AttackType.Slam:
                                 m_attackInfo.bounds = new Bounds(transform.position , transform.localScale);
                                 m_attackInfo.direction = new Vector2(0, -1);
                                 break;
            case AttackType.Dash:
                                 m_attackInfo.bounds = new Bounds(transform.position, transform.localScale);
                                 m_attackInfo.direction = new Vector2(Mathf.Sign(m_currentSpeed.x), 0);
                                 break;
            case AttackType.Arm:
                                 m_attackInfo.bounds = new Bounds(m_arm.transform.position, m_arm.transform.localScale);
                                 m_attackInfo.direction = new Vector2(m_facingDirection, 0);
                                 break;
            case AttackType.Leg:
                                 m_attackInfo.bounds = new Bounds(m_leg.transform.position, m_leg.transform.localScale);
                                 m_attackInfo.direction = new Vector2(m_facingDirection, 0);
                                 break;
        }

        return m_attackInfo;
    }
    

    /// <summary>
    /// This draws the same boxes used in Update, except that only a kick selects the small box. It
    /// calls getAttackInfo, which also writes the stored bounds.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;

        Bounds tomBounds = m_standingHitBox;
        if (m_hitAlarmLeg.isRunning())
        {
            tomBounds = m_dashingHitBox;
        }
        Gizmos.DrawWireCube(tomBounds.center, tomBounds.size);

        AttackInfo info = getAttackInfo();

        if (info.type != AttackType.None)
        {
            
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(info.bounds.center, info.bounds.size);
        }
    }
}
