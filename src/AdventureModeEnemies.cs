/*
 * Runs a scripted list of enemy events keyed to level progress. The level calls
 * ProgressEnemySequence each frame, and the front entry fires once progress passes its threshold,
 * then is removed. Events either configure and toggle the flying spawner or instantiate projectile
 * enemies. Those enemies are tracked so Reset can destroy them and restore the list copied in
 * Start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class EnemySpawnEntry
{
	[HideInInspector] public string ename;
	public SpawnEntryType entryType;

	/// <summary>
	/// Only the front entry is checked, so an entry with a lower value placed after a higher one
	/// waits until the earlier one has fired.
	/// </summary>
	public float levelProgress;
}

public class AdventureModeEnemies : MonoBehaviour
{
	[Header("References")]
	[SerializeField] EnemySpawner flyingEnemySpawner;
	[SerializeField] GameObject projectileEnemyPrefab;
    [SerializeField] GameObject movingProjectileEnemyPrefab;

	[Header("Spawn Sequence")]
	public List<EnemySpawnEntry> spawnSequence = new List<EnemySpawnEntry>();

	List<EnemySpawnEntry> cachedSequence;

	List<GameObject> spawnedEnemies = new List<GameObject>();

	void Start()
	{
		cachedSequence = new List<EnemySpawnEntry>(spawnSequence);
	}

	public void Reset()
	{
		flyingEnemySpawner.Reset();
		flyingEnemySpawner.enabled = false;
		// Stays null if Reset runs before Start, in which case the current list is kept.
		if (cachedSequence != null)
			spawnSequence = new List<EnemySpawnEntry>(cachedSequence);

		foreach (GameObject g in spawnedEnemies)
			Destroy(g);

		spawnedEnemies.Clear();
	}

	public void ProgressEnemySequence(float progress)
	{
		if (spawnSequence.Count > 0)
		{
			// At most one entry fires per call: with two thresholds of 0.2 and progress 0.3, the
			// first fires now and the second on the next call.
			if (progress > spawnSequence[0].levelProgress)
			{
				switch (spawnSequence[0].entryType)
				{
					case SpawnEntryType.GlitchedEnemiesStart:
						flyingEnemySpawner.SetGlitchedSpawnChance(0.5f);
						flyingEnemySpawner.enabled = true;
						break;
					case SpawnEntryType.MoreGlitchedEnemiesStart:
						flyingEnemySpawner.SetGlitchedSpawnChance(0.75f);
						flyingEnemySpawner.enabled = true;
						break;
					case SpawnEntryType.AllGlitchedEnemiesStart:
						flyingEnemySpawner.SetGlitchedSpawnChance(1f);
						flyingEnemySpawner.enabled = true;
						break;
					case SpawnEntryType.FlyingEnemyStart:
						flyingEnemySpawner.SetGlitchedSpawnChance(0f);
						flyingEnemySpawner.enabled = true;
						break;
					case SpawnEntryType.FlyingEnemyStop:
						flyingEnemySpawner.enabled = false;
						break;
					case SpawnEntryType.FlyingEnemyReset:
						flyingEnemySpawner.Reset();
						break;
					case SpawnEntryType.ProjectileEnemySpawn:
						GameObject projectileEnemy = Instantiate(projectileEnemyPrefab);
						// Placed at x = 10, keeping the prefab's own y.
						projectileEnemy.transform.position = new Vector2(10, projectileEnemy.transform.position.y);
						projectileEnemy.transform.parent = transform.parent;
						spawnedEnemies.Add(projectileEnemy);
						break;
					case SpawnEntryType.MovingProjEnemySpawn:
						GameObject movingProjectileEnemy = Instantiate(movingProjectileEnemyPrefab);
						movingProjectileEnemy.transform.position = new Vector2(10, movingProjectileEnemy.transform.position.y);
						movingProjectileEnemy.transform.parent = transform.parent;
						spawnedEnemies.Add(movingProjectileEnemy);
						break;
				}

				spawnSequence.RemoveAt(0);
			}
		}
	}
}
