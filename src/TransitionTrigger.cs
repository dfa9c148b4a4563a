/*
 * Pressing F10 fires the animator's Start trigger and clears it one second later. WaitForSeconds
 * uses scaled time, so the reset waits while timeScale is 0.
 */
using System.Collections;
using UnityEngine;

public class TransitionTrigger : MonoBehaviour
{
    public Animator transition; 
    void LoadTransition()
    {
        StartCoroutine(Transition());
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F10))
        {
            LoadTransition();
        }
    }

    IEnumerator Transition()
    {
        transition.SetTrigger("Start");
        yield return new WaitForSeconds(1);
        transition.ResetTrigger("Start");
    }
}
