/*
 * Frame-driven countdown: start sets a duration and zeroes the age, step adds Time.deltaTime while
 * started, and isRunning is true until the age reaches the duration. isFinished reports true only
 * once per start.
 */
using UnityEngine;

public class Alarm
{

    // Properties
    public float m_duration;
    public bool m_isStarted;

    public float m_age;

    // Constructors

    public Alarm()
    {
    }


    // Methods

    public void start(float duration)
    {
        m_duration = duration;
        m_age = 0;
        m_isStarted = true;
    }

    public void step()
    {
        if (m_isStarted)
        {
            m_age += Time.deltaTime;
        }
    }

    public bool isFinished()
    {
        bool finished = false;

        if (m_isStarted && 
            m_age >= m_duration)
        {
            // Clearing the flag makes finishing a one-shot event until start is called again.
            m_isStarted = false;
            finished = true;
        }

       
        return finished;
    }

    public bool isRunning()
    {
        return m_isStarted && m_age < m_duration;
    }

    public void stop()
    {
        m_isStarted = false;
    }
}
