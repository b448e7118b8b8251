/*
 * Decides where the opponent places each dispensed block in this puzzle. ChooseSlotToPlace
 * collects every empty BlockSlot line with its thread index, then tries a per-type list of fixed
 * thread/line positions in priority order and returns the first one without a block. Only Continue
 * looks at neighbouring lines, choosing a slot that precedes a Restart. Anything not placed by
 * these lists goes to the first gathered empty slot, or null when none remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class AzazelPuzzle4AI : DispensingBlockPuzzle
{
    protected override CodeLine ChooseSlotToPlace(CodeBlock block)
    {
        Dictionary<CodeLine, int> emptySlots = new Dictionary<CodeLine, int>();

        foreach (List<CodeLine> thread in program.threads)
        {
            foreach (CodeLine line in thread)
            {
                if (line.type == CodeLine.LineType.BlockSlot && line.currentBlock == null)
                {
                    emptySlots.Add(line, program.threads.IndexOf(thread));
                }
            }
        }

        switch (block.type)
        {
            case CodeBlock.BlockType.LeftShift:
                if (program.threads[2][1].currentBlock == null)
                {
                    return program.threads[2][1];
                }
                if (program.threads[2][2].currentBlock == null)
                {
                    return program.threads[2][2];
                }
                if (program.threads[1][2].currentBlock == null)
                {
                    return program.threads[1][2];
                }
                if (program.threads[1][6].currentBlock == null)
                {
                    return program.threads[1][6];
                }
                break;
            case CodeBlock.BlockType.RightShift:
                if (program.threads[0][4].currentBlock == null)
                {
                    return program.threads[0][4];
                }
                if (program.threads[1][7].currentBlock == null)
                {
                    return program.threads[1][7];
                }
                if (program.threads[1][1].currentBlock == null)
                {
                    return program.threads[1][1];
                }
                if (program.threads[1][2].currentBlock == null)
                {
                    return program.threads[1][2];
                }
                if (program.threads[1][3].currentBlock == null)
                {
                    return program.threads[1][3];
                }
                if (program.threads[2][7].currentBlock == null)
                {
                    return program.threads[2][7];
                }
                break;
            case CodeBlock.BlockType.Continue:
                // Takes the first empty slot whose following line is a Restart line or holds a
                // Restart block. The Count test keeps index + 1 in range, so a slot on a thread's
                // last line is never chosen here.
                foreach (KeyValuePair<CodeLine, int> pair in emptySlots)
                {
                    var threadIndex = pair.Value;
                    var index = program.threads[threadIndex].IndexOf(pair.Key);
                    if (program.threads[threadIndex].Count > index + 1) // Make sure we aren't at the end of the list before we check the next item!
                    {
                        CodeLine nextLine = program.threads[threadIndex][index + 1];
                        if (nextLine.currentBlock != null && nextLine.currentBlock.type == CodeBlock.BlockType.Restart)
                        {
                            return pair.Key;
                        }
                        else if (nextLine.type == CodeLine.LineType.Restart)
                        {
                            return pair.Key;
                        }
                    }
                }
                if (program.threads[2][7].currentBlock == null)
                {
                    return program.threads[2][7];
                }
                break;
            case CodeBlock.BlockType.Restart:
                if (program.threads[0][4].currentBlock == null)
                {
                    return program.threads[0][4];
                }
                if (program.threads[1][7].currentBlock == null)
                {
                    return program.threads[1][7];
                }
                if (program.threads[1][2].currentBlock == null)
                {
                    return program.threads[1][2];
                }
                if (program.threads[1][3].currentBlock == null)
                {
                    return program.threads[1][3];
                }
                if (program.threads[1][5].currentBlock == null)
                {
                    return program.threads[1][5];
                }
                if (program.threads[1][6].currentBlock == null)
                {
                    return program.threads[1][6];
                }
                break;
        }
        // Used after a break or for a block type with no case: the first gathered empty slot, else
        // null.
        foreach (KeyValuePair<CodeLine, int> pair in emptySlots)
        {
            return pair.Key;
        }
        return null;
    }
}
