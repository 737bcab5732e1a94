/*
 * Sets a flag half a second after the component is enabled, which a polling caller reads before
 * moving on to the unofficial results; re-enabling clears the flag and restarts the count.
 */
using UnityEngine;

public class VSMultiplayerPostRace : MonoBehaviour
{
    float m_time_passed = 0f;
    bool m_should_go_to_unofficial_results = false;

    const float WAIT_TIMEOUT_LENGTH = 0.5f;

    public bool ShouldGoToUnoffficialResults() { return m_should_go_to_unofficial_results; }

    void OnEnable()
    {
        m_should_go_to_unofficial_results = false;
        m_time_passed = 0f;
    }

    void Update()
    {
        m_time_passed += Time.deltaTime;

        if(m_time_passed >= WAIT_TIMEOUT_LENGTH) {
            m_should_go_to_unofficial_results = true;
        }
    }
}
