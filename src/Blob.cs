/*
 * An enemy that hops toward the player transform each time it is grounded and its jump pause has
 * elapsed. It falls under scaled gravity and moves its parent, which is clamped to x in [-8, 8]
 * and y >= 0. Start picks a random health of 1 to 3 and sizes the blob from it. Each Update it
 * polls Tom's attack info; on overlap it loses health by attack type, is knocked back and flashes
 * while recovering. At zero health it takes a random red-blue tint, slides to a stop and carries a
 * spawned effect.
 */
using UnityEngine;

public class Blob : MonoBehaviour
{
    //Properties
    private float m_direction;
    private float m_hAcceleration = 40.0f;
    private float m_hDeceleration = 10.0f;
    private float m_hSpeed = 10.0f;
    private float m_jumpSpeed = 20.0f;
    private float m_jumpIntervalDuration = 0.5f;
    private float m_gravity = 9.81f;
    private float m_gravityFactor = 7.0f;
 
    private int m_health = 3;
    private float m_recoveryDuration = 0.3f;



    /// <summary>
    /// Set on landing and cleared when a hop starts; the jump check below needs it.
    /// </summary>
    public bool m_grounded;
    public Vector2 m_currentSpeed = Vector2.zero;
    /// <summary>
    /// Guards the one-time tinting that happens after death.
    /// </summary>
    public bool m_firstTime = true;
    /// <summary>
    /// Gates both hopping and horizontal acceleration. Landing restarts it, and so does being hit.
    /// </summary>
    private Alarm m_jumpPause = new Alarm();
    /// <summary>
    /// Window after a hit during which the blob blinks, ignores further attacks and reports no
    /// hitbox.
    /// </summary>
    private Alarm m_recovery = new Alarm();

    // Children
    public Transform m_tom;
    private Transform m_root;
    private Tom m_tomComponent;
    private bool m_dead;
    /// <summary>
    /// Frame counter cycling 0 to 9 that drives the blink.
    /// </summary>
    private int m_flash;
    private Renderer m_renderer;
    public Material m_material;
    /// <summary>
    /// Holds the effect prefab until death, then the spawned instance that follows the blob.
    /// </summary>
    public GameObject m_ps;
    // Use this for initialization
    void Start () {

        // Movement is applied to this parent root, so the blob itself stays at its local offset.
        m_root = transform.parent;
        // m_tom must already be assigned here; Spawner sets it right after instantiating the blob.
        m_tomComponent = m_tom.GetComponentInChildren<Tom>();

        m_renderer = GetComponent<Renderer>();
        // A one-second pause before the first hop.
        m_jumpPause.start(1.0f);

        // The integer overload excludes the upper bound, so health is 1, 2 or 3, giving sizes
        // 0.75, 1.25 and 2.0.
        m_health = Random.Range(1, 4);
        float size = 0.75f;
        if (m_health == 2)
        {
            size = 1.25f;
        }
        else if (m_health == 3)
        {
            size = 2.0f;
        }
        transform.localScale = new Vector3(size, size, 1.0f);
        float randomZ = Random.Range(-0.1f,0.1f);
        // Half the size as local y puts the bottom of the box on the root. The same random value
        // nudges y and z by up to 0.1.
        transform.localPosition = new Vector3(0.0f, size * 0.5f + randomZ, randomZ);


    }
	
	// Update is called once per frame
	void Update () {

        // RECOVER Step
        if (m_recovery.isRunning())
        {
            // Frames 5 to 9 of each ten-frame cycle are hidden and frames 0 to 4 are shown.
            m_flash = (m_flash + 1) % 10;
            if (m_flash > 4)
            {
                m_renderer.enabled = false;
            }
            else
            {
                m_renderer.enabled = true;
            }
        }
        else
        {
            m_renderer.enabled = true;
        }
        // Alarms are stepped before any isFinished or isRunning check in this frame.
        m_jumpPause.step();
        m_recovery.step();
        float direction;

        
        if (!m_dead)
        {
            // Because of short-circuit evaluation, isFinished is only evaluated while grounded, so
            // a pause that ends in mid-air is not consumed until landing.
            if(m_grounded && m_jumpPause.isFinished()) {
            
                m_direction = Mathf.Sign(m_tom.position.x - m_root.position.x);
                // Hop height scales with size: 0.75 gives 15, 1.25 gives 25, and the largest blob
                // uses 1.75 for a speed of 35.
                m_currentSpeed.y = m_jumpSpeed * ((transform.localScale.x != 2.0f) ? transform.localScale.x : 1.75f);
                m_grounded = false;
            }

            // At 40 units/s² the 10 units/s cap is reached in 0.25 s.
            if (!m_jumpPause.isRunning())
            {
                m_currentSpeed.x += m_direction * m_hAcceleration * Time.deltaTime;
            
                if (Mathf.Abs(m_currentSpeed.x) > m_hSpeed)
                {
                    m_currentSpeed.x = Mathf.Sign(m_currentSpeed.x) * m_hSpeed;
                }
            }
        }
        else
        {
            if (m_firstTime)
            {
                m_material = m_renderer.material;
                float factor = Random.Range(0.25f, 0.75f);
                m_material.color = factor * Color.red + (1.0f - factor) * Color.blue;

                m_firstTime = false;
            }

            // Mathf.Sign returns 1 for zero, so a resting dead blob is pushed slightly negative
            // and the sign check below resets it to zero.
            direction = Mathf.Sign(m_currentSpeed.x);
            m_currentSpeed.x += m_hDeceleration * -direction * Time.deltaTime;

            if (Mathf.Sign(m_currentSpeed.x) != direction)
            {
                m_currentSpeed.x = 0;
            }
        }

        // Effective gravity is about 68.67 units/s².
        m_currentSpeed.y += -m_gravity * m_gravityFactor * Time.deltaTime;

        m_root.position +=  new Vector3(m_currentSpeed.x,m_currentSpeed.y)  * Time.deltaTime;
        // Jump reset
        if(m_root.position.y < 0.0 ) {
            m_root.position = new Vector3(m_root.position.x, 0.0f);
            m_grounded = true;

            if (!m_dead)
            {
                m_currentSpeed.x = 0.0f;
            }
            m_currentSpeed.y = 0.0f;

            if (!m_jumpPause.isRunning())
            {
                m_jumpPause.start(m_jumpIntervalDuration);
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
        // Hits are checked while alive, or while dead but airborne, so a dead blob can still be
        // struck in the air.
        if (!m_dead || !m_grounded)
        {
            if (!m_recovery.isRunning())
            {
                AttackInfo tomAttack = m_tomComponent.getAttackInfo();
                if (tomAttack.type != AttackType.None)
                {
                    // Box centred on the blob with a size equal to its local scale, the same box
                    // getHitBox reports.
                    Bounds blobBounds = new Bounds(transform.position, transform.localScale);

                    // If tom overlaps us, we hurt
                    if (tomAttack.bounds.Intersects(blobBounds))
                    {
                        m_recovery.start(m_recoveryDuration);
                        // Restarting the jump pause stops acceleration, so the knockback speed set
                        // below is not overridden next frame.
                        m_jumpPause.start(m_jumpIntervalDuration);
                        GetComponent<AudioSource>().Play();
                        switch (tomAttack.type)
                        {
                            case AttackType.Slam:
                                                m_health -= 3;
                                                // get the horizontal distance to tom 
                                                float distance = (transform.position.x - tomAttack.bounds.center.x) / (tomAttack.bounds.size.x * 0.5f);
                                                m_currentSpeed.x = 10 * distance;
                                                m_currentSpeed.y = 25;
                                                break;
                            case AttackType.Dash:
                                                m_health -= 2;
                                                m_currentSpeed.x = tomAttack.direction.x * 25.0f;
                                                m_currentSpeed.y = 0.0f;
                                                break;
                            case AttackType.Arm:
                                                m_health -= 1;
                                                m_currentSpeed.x = tomAttack.direction.x * 5.0f;
                                                m_currentSpeed.y = 10;
                                                break;
                            case AttackType.Leg:
                                                m_health -= 1;
                                                m_currentSpeed.x = tomAttack.direction.x * 15.0f;
                                                m_currentSpeed.y = 15;
                                                break;
                        }

                        // The !m_dead check means only the first lethal hit spawns the effect;
                        // m_ps is replaced by the instance and parented to the blob.
                        if (m_health <= 0 && !m_dead)
                        {
                            m_dead = true;
                            m_ps = Instantiate(m_ps);
                            m_ps.transform.parent = transform;
                        }

                    }
                }
            }
        }

        // Keeps the effect on the blob, offset by -1 in z.
        if (m_health <= 0)
        {
            m_ps.transform.position = transform.position + new Vector3(0, 0, -1);
        }
    }

    /// <summary>
    /// A fresh AttackInfo has type None, because None is the enum's first value, so a dead or
    /// recovering blob reports no hitbox.
    /// </summary>
    public AttackInfo getHitBox()
    {
        AttackInfo info = new AttackInfo();
        if (!m_dead && !m_recovery.isRunning())
        {
            info.bounds = new Bounds(transform.position, transform.localScale);
            info.type = AttackType.Slam;
        }
        return info;
    }

    /// <summary>
    /// Draws the same box used for hits and for getHitBox.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, transform.localScale);
    }
}
