/*
 * On enable, turns off emission on every particle system here and in children, then one frame
 * later turns emission back on and replays each one with its children.
 */
using System.Collections;
using UnityEngine;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
    /// <summary>
    /// Filled in OnEnable and read again by WaitFrame.
    /// </summary>
    private ParticleSystem[] systems;

    void OnEnable ()
    {
            systems = GetComponentsInChildren<ParticleSystem>();
            foreach(ParticleSystem system in systems)
            {
                system.enableEmission = false;
            }

            StartCoroutine("WaitFrame");
    }

    IEnumerator WaitFrame ()
    {
        yield return null;
        foreach(ParticleSystem system in systems)
        {
            system.enableEmission = true;
            system.Play(true);
        }
    }
}
