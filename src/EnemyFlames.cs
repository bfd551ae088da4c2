/*
 * Enemy variant that gathers its child particle systems in Awake and, on death, stops each one
 * that still exists before running the base death sequence.
 */
using UnityEngine;

public class EnemyFlames : Enemy
{
    ParticleSystem[] flame;
	public EnemyFlames()
	{

	}

	public override void Awake()
	{
		base.Awake();
		flame = GetComponentsInChildren<ParticleSystem>();
	}

	public override void Destroy(Vector3 direction = default(Vector3))
	{
        if (flame.Length > 0)
        {
            for (int i = 0; i < flame.Length; i++)
                if (flame[i])
                    flame[i].Stop();
        }
		base.Destroy(direction);
	}
}
