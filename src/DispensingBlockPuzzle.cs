/*
 * Runs a code-block puzzle in which the daemon cursor competes with the player for blocks from a
 * dispenser. Static CodeBlock events are subscribed while the puzzle is enabled. When the player
 * grabs a slotted block or places the dispensed block, the daemon takes the dispenser's current
 * block and another is dispensed 0.4 seconds later. While the program is paused, Update steers the
 * daemon to put held blocks in the first free slot, or to gather unslotted blocks once the
 * dispenser is empty. When the program unpauses every block is locked, and the reset button and
 * program restarts reload the save.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DispensingBlockPuzzle : MonoBehaviour 
{
    [SerializeField]
    protected DaemonCursor daemon;

    [SerializeField]
    protected CodeProgram program;

    [SerializeField]
    protected CodeBlockDispenser dispenser;

    protected CodeBlock lastPlayerGrabbedBlock;
    protected bool puzzleUnpaused = true;

    /// <summary>
    /// These handlers hang on static events, so OnDisable must remove them; otherwise a disabled or
    /// destroyed puzzle would still receive block events.
    /// </summary>
    protected virtual void OnEnable()
    {
        CodeBlock.OnBlockGrabbed += OnBlockGrabbed;
        CodeBlock.OnBlockPlaced += OnBlockPlaced;

        CodeProgram.OnProgramRestart += OnPuzzleReset;
    }

    protected virtual void OnDisable()
    {
        CodeBlock.OnBlockGrabbed -= OnBlockGrabbed;
        CodeBlock.OnBlockPlaced -= OnBlockPlaced;

        CodeProgram.OnProgramRestart -= OnPuzzleReset;
    }

    protected virtual void OnButtonPress(GameObject button)
    {
        if (button.name == "ResetButton")
        {
            ScreenEffects.instance.Flash();
            daemon.currentBehaviour = DaemonCursorBehaviour.Idle;
            program.Restart(false);
            Reset();
        }
    }

    protected virtual void OnBlockGrabbed(CodeBlock block)
    {
        // A grab counts as the player's when the block is nearer the player cursor than the
        // daemon; equal distances count as the daemon's.
        bool playerGrabbed = Vector2.Distance(block.transform.position, Cursor.instance.transform.position) < Vector2.Distance(block.transform.position, daemon.transform.position);
        if (playerGrabbed)
        {
            lastPlayerGrabbedBlock = block;

            // The block still in the dispenser is excluded, so taking a fresh block does not set
            // off the daemon, while taking one that is already slotted does.
            if (block != dispenser.currentBlock && block.slotted)
            {
                DaemonGrab(false);
            }
        }
    }

    protected virtual void OnBlockPlaced(CodeBlock block, CodeLine slot)
    {
        // When the player places the dispensed block they grabbed last, a new block is dispensed
        // first and the daemon grabs it.
        if (block == lastPlayerGrabbedBlock && block == dispenser.currentBlock)
        {
            DaemonGrab(true);
        }

        //final block
        if (slot.lockingBlockSlot)
        {
            block.enabled = false;
            block.GetComponent<SpriteRenderer>().color = Color.black;
            slot.GetComponent<BlinkingText>().Stop(false);
        }
    }

    protected void DaemonGrab(bool dispenseFirst)
    {
        if (dispenseFirst)
            dispenser.DispenseNextBlock();

        if (dispenser.currentBlock != null)
            daemon.GrabBlock(dispenser.currentBlock);

        // Stopping the earlier dispense keeps only one pending, so rapid grabs never queue extra
        // blocks.
        StopCoroutine("WaitThenDispense");
        StartCoroutine("WaitThenDispense");
    }

    protected IEnumerator WaitThenDispense()
    {
        yield return new WaitForSeconds(0.4f);

        dispenser.DispenseNextBlock();
    }

    protected virtual void Update()
    {
        if (PauseMenu.paused)
            return;

        // The flag is cleared every frame and set again only in the daemon cases below, so this
        // component keeps grabbing disabled only while one of those cases holds.
        CodeBlock.grabbingDisabled = false;

        if (program.paused)
        {
            // puzzleUnpaused records that a pause was seen. This makes the branch below call
            // OnPuzzleUnpaused once per change from paused to running, not on every frame.
            puzzleUnpaused = false;

            CodeBlock block;

            switch (daemon.currentBehaviour)
            {
                case DaemonCursorBehaviour.PlaceBlock:
                case DaemonCursorBehaviour.HoldingBlock:
                    CodeBlock.grabbingDisabled = true;

                    // The held block is found among the daemon's children. When ChooseSlotToPlace
                    // returns null because no slot is free, no placement is ordered.
                    block = daemon.GetComponentInChildren<CodeBlock>();
                    CodeLine slot = ChooseSlotToPlace(block);
                    if (slot != null)
                        daemon.PlaceBlockInSlot(slot);

                    break;

                case DaemonCursorBehaviour.Idle:
                    daemon.GoToPosition(new Vector2(4f, -1.75f));

                    // Once the dispenser is empty, GrabBlock is called for each unslotted program
                    // block in turn, all in the same frame.
                    if (dispenser.IsEmpty())
                    {
                        CodeBlock.grabbingDisabled = true;

                        foreach (CodeBlock check in program.blocks)
                        {
                            if (!check.slotted)
                                daemon.GrabBlock(check);
                        }
                    }

                    break;
            }
        }
        else if (!puzzleUnpaused)
        {
            puzzleUnpaused = true;
            OnPuzzleUnpaused();
        }
    }

    protected void OnPuzzleUnpaused()
    {
        // Disabling each block and turning it black freezes the whole arrangement once the program
        // runs.
        foreach (CodeBlock check in program.blocks)
        {
            check.enabled = false;
            check.GetComponent<SpriteRenderer>().color = Color.black;
        }

        ScreenEffects.instance.Glitch(0.2f, true);
    }

    protected void OnPuzzleReset()
    {
        // The 0.4-second wait, then the 0.2-second gap after the flash, let the restart and flash
        // show before the save reloads.
        StartCoroutine(WaitThenReset());
    }

    protected IEnumerator WaitThenReset()
    {
        yield return new WaitForSeconds(0.4f);

        program.Restart(false);

        ScreenEffects.instance.Flash();

        yield return new WaitForSeconds(0.2f);

        Reset();
    }

    protected void Reset()
    {
        // Reset reloads the saved game, returning the puzzle to its saved state.
        SaveManager.LoadGame();
    }

    protected virtual CodeLine ChooseSlotToPlace(CodeBlock block)
    {
        // Threads are scanned in order, and lines in order within each thread, so the first empty
        // BlockSlot of the earliest thread wins. For example, a free slot in thread 0 beats any
        // slot in thread 1.
        List<CodeLine> availableSlots = new List<CodeLine>();

        foreach (List<CodeLine> thread in program.threads)
        {
            foreach (CodeLine line in thread)
            {
                if (line.type == CodeLine.LineType.BlockSlot && line.currentBlock == null)
                    availableSlots.Add(line);
            }
        }

        return availableSlots.Count > 0 ? availableSlots[0] : null;
    }
}
