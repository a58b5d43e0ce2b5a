/*
 * Returns a pooled particle effect to BoardItems on the first frame its system and children are no
 * longer alive.
 */
using PathologicalGames;
using UnityEngine;

public class TokenMatchScript : MonoBehaviour
{
	private ParticleSystem particle;

	public void Awake()
	{
		particle = gameObject.GetComponent<ParticleSystem>();
	}
	public void Update()
	{
		if (!particle.IsAlive(true))
		{
			particle.Stop(true);
			PoolManager.Pools["BoardItems"].Despawn(transform);
		}
	}
}
