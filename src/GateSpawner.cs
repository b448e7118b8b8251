using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The jumping game. Sits on the game screen above the pony, sends gates at it from the right,
/// and shortens the wait between gates by waitStep for every gate the pony clears; once the wait is
/// down to goalMin the run is won. A gate or enemy reported by the pony ends the run on the
/// GameOver screen, with the wave and the pony reset. Each visit to the screen starts a fresh run.
/// </summary>
public class GateSpawner : MonoBehaviour
{
	public float waitMin = 2f;
	public float goalMin = 1f;

	[SerializeField] private GameObject gatePrefab;
	[SerializeField] private float waitStep = 0.1f;
	[SerializeField] private float waitRandom = 0.5f;
	[SerializeField] private float gateSpeed = 8f;
	[SerializeField] private float spawnX = 10f;

	private float startWaitMin;
	private List<GameObject> gates = new List<GameObject>();
	private List<GameObject> clearedGates = new List<GameObject>();
	private bool running;

	void Awake()
	{
		startWaitMin = waitMin;
	}

	void OnEnable()
	{
		waitMin = startWaitMin;
		running = true;
		StartCoroutine(SpawnGates());
	}

	void OnDisable()
	{
		ClearGates();
	}

	private IEnumerator SpawnGates()
	{
		while (running)
		{
			yield return new WaitForSeconds(waitMin + Random.Range(0f, waitRandom));
			GameObject gate = Instantiate(gatePrefab);
			gate.SetActive(true);
			gate.transform.parent = transform;
			gate.transform.position = new Vector2(spawnX, gatePrefab.transform.position.y);
			gates.Add(gate);
		}
	}

	void Update()
	{
		if (PauseMenu.paused || !running)
			return;

		foreach (GameObject gate in gates.ToArray())
		{
			gate.transform.position += new Vector3(-gateSpeed * Time.deltaTime, 0f, 0f);
			// A gate is cleared once it is behind the pony.
			if (!clearedGates.Contains(gate) && gate.transform.position.x < Pony.instance.transform.position.x - 1f)
			{
				clearedGates.Add(gate);
				waitMin = Mathf.Max(goalMin, waitMin - waitStep);
				if (waitMin <= goalMin)
				{
					EndRun();
					GameManager.instance.OnPonyJumpingSuccess();
					return;
				}
			}
			if (gate.transform.position.x < -spawnX)
			{
				gates.Remove(gate);
				clearedGates.Remove(gate);
				Destroy(gate);
			}
		}
	}

	void OnCollisionMessage(GameObject other)
	{
		string otherName = other.name.ToLower();
		if (running && (otherName.Contains("gate") || otherName.Contains("enemy")))
		{
			EndRun();
			// The wave and the pony start clean on the next run, as after a success.
			if (EnemySpawner.instance != null) EnemySpawner.instance.Reset();
			Pony.instance.Reset();
			ScreenSwitcher.instance.SwitchToScreen("GameOver");
		}
	}

	private void EndRun()
	{
		running = false;
		StopAllCoroutines();
		ClearGates();
	}

	private void ClearGates()
	{
		foreach (GameObject gate in gates)
		{
			Destroy(gate);
		}
		gates.Clear();
		clearedGates.Clear();
	}
}
