using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out its blocks one at a time at its position. The blocks wait hidden until dispensed;
/// currentBlock is the one handed out last, and null once none is left.
/// </summary>
public class CodeBlockDispenser : MonoBehaviour
{
	[HideInInspector]
	public CodeBlock currentBlock;

	[SerializeField]
	private List<CodeBlock> blocks = new List<CodeBlock>();

	private int nextBlock;

	void Awake()
	{
		foreach (CodeBlock block in blocks)
		{
			block.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The first block waits in the dispenser for the player.
	/// </summary>
	void Start()
	{
		DispenseNextBlock();
	}

	public void DispenseNextBlock()
	{
		if (IsEmpty())
		{
			currentBlock = null;
			return;
		}
		currentBlock = blocks[nextBlock];
		nextBlock++;
		currentBlock.transform.position = new Vector3(transform.position.x, transform.position.y, currentBlock.transform.position.z);
		currentBlock.gameObject.SetActive(true);
	}

	public bool IsEmpty()
	{
		return nextBlock >= blocks.Count;
	}
}
