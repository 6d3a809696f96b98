/*
 * Plays a copy of a child particle system at a given world position and destroys that copy once it
 * has finished, so the child found in Awake is only ever cloned and never played itself.
 */
using UnityEngine;

public class HunterDestroyerAnimation : MonoBehaviour
{
    ParticleSystem particleSystem;

    private void Awake()
    {
        this.particleSystem = this.GetComponentInChildren<ParticleSystem>(true);
    }

    public void animate(Vector2 position)
    {
        // With worldPositionStays false the clone is parented under this transform, and the next
        // line then moves it to the requested world position.
        ParticleSystem particleSystem = GameObject.Instantiate<ParticleSystem>(this.particleSystem, this.transform, false);
        particleSystem.transform.position = position;
        particleSystem.gameObject.SetActive(true);

        particleSystem.Play();
        // The copy's lifetime is the effect duration plus the start lifetime, so the last
        // particles emitted can still fade out before it is destroyed.
        Destroy(particleSystem.gameObject, particleSystem.main.duration + particleSystem.main.startLifetimeMultiplier);
    }
}
