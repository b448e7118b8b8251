/*
 * Runs the opponent's choice of where to drop each dispensed block in this puzzle's program.
 * ChooseSlotToPlace first gathers every empty BlockSlot line along with the index of its thread.
 * It then walks a fixed priority list of thread/line positions picked by the block's type and
 * returns the first position whose line holds no block. When that list runs out, or the type has
 * no case, it returns the first empty slot the dictionary yields, or null when the program has
 * none.
 */
using UnityEngine;
using System.Collections.Generic;

public class AzazelPuzzle3AI : DispensingBlockPuzzle
{
    /// <summary>
    /// The fixed positions index program.threads directly, so thread 2 must have at least seven
    /// lines and threads 0 and 1 enough lines for their indexes, or indexing throws.
    /// </summary>
    protected override CodeLine ChooseSlotToPlace(CodeBlock block)
    {
        // Maps each empty BlockSlot line to its thread index. The Continue case needs that index
        // to find the following line, and the final fallback takes any entry.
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
                if (program.threads[2][5].currentBlock == null)
                {
                    return program.threads[2][5];
                }
                if (program.threads[1][3].currentBlock == null)
                {
                    return program.threads[1][3];
                }
                if (program.threads[2][1].currentBlock == null)
                {
                    return program.threads[2][1];
                }
                if (program.threads[2][2].currentBlock == null)
                {
                    return program.threads[2][2];
                }
                break;
            case CodeBlock.BlockType.RightShift:
                if (program.threads[0][5].currentBlock == null)
                {
                    return program.threads[0][5];
                }
                if (program.threads[1][3].currentBlock == null)
                {
                    return program.threads[1][3];
                }
                if (program.threads[2][1].currentBlock == null)
                {
                    return program.threads[2][1];
                }
                if (program.threads[2][2].currentBlock == null)
                {
                    return program.threads[2][2];
                }
                break;
            case CodeBlock.BlockType.Continue:
                // Prefers a slot that sits just before a Restart, whether the next line already
                // holds a Restart block or is itself a fixed Restart line.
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
                if (program.threads[2][1].currentBlock == null)
                {
                    return program.threads[2][1];
                }
                if (program.threads[2][2].currentBlock == null)
                {
                    return program.threads[2][2];
                }
                break;
            case CodeBlock.BlockType.Restart:
                if (program.threads[1][4].currentBlock != null)
                {
                var t = -1;
                if (program.threads[1][4].currentBlock.type == CodeBlock.BlockType.LeftShift)
                {
                    t = 0;
                }
                else if (program.threads[1][4].currentBlock.type == CodeBlock.BlockType.RightShift)
                {
                    t = 2;
                }
                if (t != -1) // Thread found
                {
                    if (program.threads[t][4].currentBlock == null)
                    {
                        return program.threads[t][4];
                    }
                    if (program.threads[t][5].currentBlock == null)
                    {
                        return program.threads[t][5];
                    }
                    if (program.threads[t][6].currentBlock == null)
                    {
                        return program.threads[t][6];
                    }
                }
                }
                if (program.threads[1][2].currentBlock == null)
                {
                    return program.threads[1][2];
                }
                if (program.threads[1][3].currentBlock == null)
                {
                    return program.threads[1][3];
                }
                if (program.threads[1][4].currentBlock == null)
                {
                    return program.threads[1][4];
                }
                break;
        }
        // Reached after a break or for an unlisted block type: returns the first entry enumerated,
        // or null when no empty slot exists anywhere.
        foreach (KeyValuePair<CodeLine, int> pair in emptySlots)
        {
            return pair.Key;
        }
        return null;
    }
}
