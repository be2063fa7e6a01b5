/*
 * Spawns blobs from up to three spawn points on a repeating timer and caps how many are kept. The
 * first spawn fires on the first Update, then one follows every 5 seconds. Every 30 seconds
 * another spawn point opens, up to three. Each point's material fades from blue to black as the
 * next spawn nears. Every spawned blob receives the player's transform and is stored in a list
 * that Tom reads through getBlobs. When the list grows past 25 minus the open-point count, the
 * oldest blobs are destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spawner : MonoBehaviour
{
    public GameObject m_tomRoot;
    public GameObject m_blob;

    // Child properties
    public Transform m_spawn_1;
    public Transform m_spawn_2;
    public Transform m_spawn_3;

    private Material m_mat1;
    private Material m_mat2;
    private Material m_mat3;

    // Max alive blobs
    private int m_maxBlob = 25;

    // Time between spawn
    private float m_spawnInterval = 5.0f;

    // Interval that increase spawn count
    private float m_increaseIntervalDuration = 30.0f;


    // Alarm for spawning
    private Alarm m_spawnAlarm = new Alarm();

    // Alarm detemining when to increase spawn count
    private Alarm m_increaseSpawn = new Alarm();

    // Number of open spawn points
    private int m_spawnCount = 1;

    // All our blobs
    private List<Blob> m_blobs = new List<Blob>();

    // Use this for initialization
    void Start()
    {
        // A zero duration makes isFinished true on the first Update, so the first spawn is
        // immediate.
        m_spawnAlarm.start(0);
        m_increaseSpawn.start(m_increaseIntervalDuration);

        // Reading .material gives each renderer its own material, which is recoloured every frame.
        m_mat1 = m_spawn_1.GetComponent<Renderer>().material;
        m_mat2 = m_spawn_2.GetComponent<Renderer>().material;
        m_mat3 = m_spawn_3.GetComponent<Renderer>().material;
        
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
            Application.Quit();

        m_spawnAlarm.step();
        m_increaseSpawn.step();


        // Multiple spawn points add up over the time
        if (m_spawnCount < 3 && m_increaseSpawn.isFinished())
        {
            m_spawnCount++;
            m_increaseSpawn.start(m_increaseIntervalDuration);

            if (m_spawnCount  == 2)
            {
                m_spawn_2.gameObject.SetActive(true);
            }

            if (m_spawnCount == 3)
            {
                m_spawn_3.gameObject.SetActive(true);
            }


        }

        // Spawn indicators
        float factor = 1.0f - Mathf.Clamp01(m_spawnAlarm.m_age / m_spawnAlarm.m_duration);
        Color targetColor = new Color(0, 139.0f/255.0f, 1);
        m_mat1.color = factor * targetColor;
        m_mat2.color = factor * targetColor;
        m_mat3.color = factor * targetColor;

        //Blob spawning
        if (m_spawnAlarm.isFinished())
        {
            GetComponent<AudioSource>().Play();
            // Spawn 1 (always)
            GameObject blobGO = Instantiate(m_blob);
            blobGO.transform.position = m_spawn_1.position;
            // Blob sits on a child of the prefab root, and it moves that parent.
            Blob b = blobGO.GetComponentInChildren<Blob>();

            // Blob.Start reads m_tom, so it must be set before that runs.
            b.m_tom = m_tomRoot.transform;
            m_blobs.Add(b);

            // After spawning, the point moves to a random x in [-7, 7] at height 5, so its
            // indicator marks where the next blob appears.
            m_spawn_1.position = new Vector3(Random.Range(-7.0f,7.0f), 5.0f);
            // Second spawn
            if(m_spawnCount > 1) {
                m_spawn_2.gameObject.SetActive(true);
                GameObject blob2GO = Instantiate(m_blob);
                blob2GO.transform.position = m_spawn_2.position;
                Blob b2 = blob2GO.GetComponentInChildren<Blob>();

                b2.m_tom = m_tomRoot.transform; 
                m_blobs.Add(b2);

                m_spawn_2.position = new Vector3(Random.Range(-7.0f,7.0f), 5.0f);
            }

            // Third spawn 
            if(m_spawnCount > 2) {
                m_spawn_3.gameObject.SetActive(true);
                GameObject blob3GO = Instantiate(m_blob);
                blob3GO.transform.position = m_spawn_3.position;
                Blob b3 = blob3GO.GetComponentInChildren<Blob>();

                b3.m_tom = m_tomRoot.transform;
                m_blobs.Add(b3);

                m_spawn_3.position = new Vector3(Random.Range(-7.0f,7.0f), 5.0f);
            }

            // Restarting after the spawn also resets the indicator fade to full colour.
            m_spawnAlarm.start(m_spawnInterval);
        }

        // Kill blobs if they are too many and reduce blob count next

        if (m_blobs.Count > m_maxBlob - m_spawnCount)
        {
            for (int i = 0; i < m_spawnCount; ++i)
            {
                // Index 0 is always the oldest remaining blob. Its material and its root object
                // are destroyed before the entry is removed.
                Destroy(m_blobs[0].m_material);
                Destroy(m_blobs[0].transform.parent.gameObject);
                m_blobs.RemoveAt(0);
            }
        }

    }

    // Get all our blobs
    public List<Blob> getBlobs()
    {
        // Tom iterates this live list every frame to test blob hitboxes.
        return m_blobs;
    }
}
