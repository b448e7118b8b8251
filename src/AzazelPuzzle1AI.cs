/*
 * Drives an opponent cursor in a puzzle each frame, but does nothing while the pause menu is open.
 * While the code program is paused and the cursor is idle, it grabs the unslotted block farthest
 * from the player's cursor. While it holds a block, it places that block into an empty block slot.
 * While the program runs, it moves to a fixed point.
 */
using UnityEngine;
using System.Collections.Generic;

public class AzazelPuzzle1AI : MonoBehaviour
{
    [SerializeField]
    private DaemonCursor daemon;

    [SerializeField]
    private CodeProgram program;

    void Update()
    {
        if (PauseMenu.paused)
            return;

        if (program.paused)
        {
            switch (daemon.currentBehaviour)
            {
                case DaemonCursorBehaviour.Idle:
                    CodeBlock farthestBlock = null;
                    // Starts at float.MinValue so that the first unslotted block always wins. If
                    // every block is slotted, farthestBlock stays null and null is what GrabBlock
                    // receives.
                    float farthestDist = float.MinValue;

                    foreach (CodeBlock block in program.blocks)
                    {
                        float dist = Vector2.Distance(Cursor.instance.transform.position, block.transform.position);

                        if (!block.slotted && dist > farthestDist)
                        {
                            farthestDist = dist;
                            farthestBlock = block;
                        }
                    }

                    daemon.GrabBlock(farthestBlock);
                    break;
                case DaemonCursorBehaviour.HoldingBlock:
                    // The loops do not stop after a call, so PlaceBlockInSlot is called for every
                    // empty slot found in this frame's scan.
                    foreach (List<CodeLine> thread in program.threads)
                    {
                        foreach (CodeLine line in thread)
                        {
                            if (line.type == CodeLine.LineType.BlockSlot && line.currentBlock == null)
                            {
                                daemon.PlaceBlockInSlot(line);
                            }
                        }
                    }
                    break;
            }
        }
        else
        {
            daemon.GoToPosition(new Vector2(4f, -1.75f));
        }
    }
}
