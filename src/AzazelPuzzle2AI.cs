/*
 * Overrides ChooseSlotToPlace to pick where an opponent puts a dispensed block in a two-thread
 * program. It first collects each empty block slot together with the index of its thread. It then
 * applies rules by block type: right shifts and restarts prefer slots paired with a particular
 * block at the same line index in the other thread, and continues go to fixed positions. If no
 * rule applies, the first open slot is used, or null when none remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class AzazelPuzzle2AI : DispensingBlockPuzzle
{
    protected override CodeLine ChooseSlotToPlace(CodeBlock block)
    {
        // Maps each empty slot to its thread index. Dictionary.Add throws if the same CodeLine
        // object appears twice across threads.
        Dictionary<CodeLine, int> openSlots = new Dictionary<CodeLine, int>();

        foreach (List<CodeLine> thread in program.threads)
        {
            foreach (CodeLine line in thread)
            {
                if (line.type == CodeLine.LineType.BlockSlot && line.currentBlock == null)
                {
                    openSlots.Add(line, program.threads.IndexOf(thread));
                }
            }
        }

        switch (block.type)
        {
            case CodeBlock.BlockType.RightShift:
                // If there's an open slot in the second thread, put it there
                foreach (KeyValuePair<CodeLine, int> entry in openSlots)
                {
                    int threadNum = entry.Value;

                    if (threadNum == 1 && entry.Key.currentBlock == null)
                    {
                        return entry.Key;
                    }
                }

                // If there's an open slot in the first thread behind a continue, put it there
                foreach (KeyValuePair<CodeLine, int> entry in openSlots)
                {
                    int threadNum = entry.Value;

                    // This is the slot's index within its own thread, and it is used to read the
                    // line at the same index in the second thread, so the threads are treated as
                    // aligned row by row. For example, an open slot at index 2 of thread 0 is
                    // compared against threads[1][2].
                    int index = program.threads[threadNum].IndexOf(entry.Key);

                    CodeLine matchLine = program.threads[1][index];

                    if (threadNum == 0 && matchLine.currentBlock != null && matchLine.currentBlock.type == CodeBlock.BlockType.Continue)
                    {
                        return entry.Key;
                    }
                }

                break;
            case CodeBlock.BlockType.Continue:
                if (program.threads[0][3].currentBlock == null)
                {
                    return program.threads[0][3];
                }
                else if (program.threads[1][1].currentBlock == null)
                {
                    return program.threads[1][1];
                }

                break;
            case CodeBlock.BlockType.Restart:
                // If there's an open slot in the second thread behind a right shift, put it there
                foreach (KeyValuePair<CodeLine, int> entry in openSlots)
                {
                    int threadNum = entry.Value;

                    int index = program.threads[threadNum].IndexOf(entry.Key);

                    // This mirrors the right-shift rule: an open slot in thread 1 is taken when
                    // thread 0 holds a right shift at the same index.
                    CodeLine matchLine = program.threads[0][index];

                    if (threadNum == 1 && matchLine.currentBlock != null && matchLine.currentBlock.type == CodeBlock.BlockType.RightShift)
                    {
                        return entry.Key;
                    }
                }

                if (program.threads[0][1].currentBlock == null)
                {
                    return program.threads[0][1];
                }
                else if (program.threads[1][3].currentBlock == null)
                {
                    return program.threads[1][3];
                }

                break;
        }

        // Just return the first available place otherwise
        foreach (KeyValuePair<CodeLine, int> entry in openSlots)
        {
            return entry.Key;
        }

        return null;
    }
}
