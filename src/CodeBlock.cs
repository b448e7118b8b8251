using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A code block the player drags with the mouse. Dropped near a free BlockSlot line of its program
/// it becomes that line's current block; dropped elsewhere it stays loose where it fell.
/// </summary>
public class CodeBlock : MonoBehaviour
{
	public enum BlockType { Continue, Restart, LeftShift, RightShift, Teleport, Split, LeftSplit, RightSplit }

	/// <summary>
	/// How close to a free slot a dropped block must be to drop into it.
	/// </summary>
	private const float SLOT_DISTANCE = 1f;

	public static CodeBlock currentDragging;
	public static bool grabbingDisabled;

	public static event System.Action<CodeBlock> OnBlockGrabbed;
	public static event System.Action<CodeBlock, CodeLine> OnBlockPlaced;

	public BlockType type;
	public bool slotted;
	public CodeProgram program;
	public CodeBlock teleportPartner;
	public bool actIIIGraphics;

	/// <summary>
	/// The block's colour as built; the program tints its pointers with it.
	/// </summary>
	[HideInInspector]
	public Color originalColor;

	private Vector2 grabOffset;

	void Start()
	{
		originalColor = GetComponent<SpriteRenderer>().color;
	}

	void OnMouseDown()
	{
		if (!enabled || grabbingDisabled || Camera.main == null) return;
		Unslot();
		currentDragging = this;
		grabOffset = (Vector2)transform.position - MousePosition();
		if (OnBlockGrabbed != null)
		{
			OnBlockGrabbed(this);
		}
	}

	void Update()
	{
		if (currentDragging != this) return;
		Vector2 position = MousePosition() + grabOffset;
		transform.position = new Vector3(position.x, position.y, transform.position.z);
	}

	void OnMouseUp()
	{
		if (currentDragging != this) return;
		ForceRelease();
		PlaceInSlot();
	}

	/// <summary>
	/// Lets go of the block where it is, without slotting it.
	/// </summary>
	public void ForceRelease()
	{
		if (currentDragging == this)
		{
			currentDragging = null;
		}
	}

	/// <summary>
	/// Drops the block into the nearest free slot, if it is close enough.
	/// </summary>
	public void PlaceInSlot()
	{
		CodeLine slot = program.GetClosestBlockSlotLine(transform.position, true);
		if (slot == null || Vector2.Distance(slot.transform.position, transform.position) > SLOT_DISTANCE) return;
		slot.currentBlock = this;
		slotted = true;
		transform.position = new Vector3(slot.transform.position.x, slot.transform.position.y, transform.position.z);
		if (OnBlockPlaced != null)
		{
			OnBlockPlaced(this, slot);
		}
	}

	/// <summary>
	/// Takes the block out of the line that holds it, leaving the slot empty.
	/// </summary>
	public void Unslot()
	{
		foreach (List<CodeLine> thread in program.threads)
		{
			foreach (CodeLine line in thread)
			{
				if (line.currentBlock == this)
				{
					line.currentBlock = null;
				}
			}
		}
		slotted = false;
	}

	public bool IsSplitBlock()
	{
		return type == BlockType.Split || type == BlockType.LeftSplit || type == BlockType.RightSplit;
	}

	private Vector2 MousePosition()
	{
		return Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}
}
