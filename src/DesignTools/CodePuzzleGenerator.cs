/*
 * Builds a code puzzle from the inspector lists of threads, variables and blocks, creating scene
 * objects under this object and filling the sibling CodeProgram's lists with them. BuildPuzzle
 * first clears earlier output: binary columns are kept unless resetBinary is set, and the
 * Variables, Blocks and Thread containers lose only their children unless resetPositions is set.
 * It then rebuilds variables, optional binary columns, each thread's code lines and the blocks,
 * and adds a pointer last. The order matters: lines look up variables by name in
 * program.variables, and blocks find their slots by GameObject name. Both reset flags are cleared
 * when a build finishes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DesignTools
{
    [RequireComponent(typeof(CodeProgram))]
    public class CodePuzzleGenerator : MonoBehaviour
    {
        private const string PREFABS_PATH = "Prefabs/CodePuzzleGeneration/";
        private const string BLOCK_SPRITE_PATH = "Art/CodeBlocks/codeblock_";
        private const string ACTIII_BLOCK_SPRITE_PATH = "Art/CodeBlocks/ActIII/codeblock_";

        /// <summary>
        /// Offset of a thin divider column from its thread's origin; its x part also places the
        /// first thick column.
        /// </summary>
        private readonly Vector2 DIVIDER_OFFSET = new Vector2(-0.9f, -1.5f);

        /// <summary>
        /// Half-width of a reference variable's text, used to scale each outline box to its own
        /// text.
        /// </summary>
        private const float BASE_VAR_WIDTH = 2.05f;

        [Header("DisplayParameters")]
        public bool actIIIGraphics = false;
        public float pointerOffset = -0.5f;
        public float puzzleWidth = 5f;
        public float lineSpacing = 0.5f;
        public Color lineColor = Color.white;
        public Vector2 spareBlocksPosition = new Vector2(4.5f, 2f);

        [Header("Threads")]
        public List<CodeThread> threads;

        [Header("Variables")]
        public List<CodeVariableEntry> variables;

        [Header("Code Blocks")]
        public List<CodeBlockEntry> blocks;

        [HideInInspector]
        public bool resetBinary = false;
        [HideInInspector]
        public bool resetPositions = false;

        private CodeVariable FindVariableByName(string name)
        {
            // Linear search by exact varName, returning null when nothing matches. Because
            // program.variables is cleared at the start of a build, only variables built in the
            // current build can be found.
            foreach(CodeVariable v in GetComponent<CodeProgram>().variables)
            {
                if (v.varName == name) return v;
            }
            return null; //hopefully won't get here
        }

        private void AddChildrenToList(Transform parent, List<GameObject> l)
        {
            // Direct children only; grandchildren are destroyed along with their parents.
            for (int i = 0; i < parent.childCount; i++)
                l.Add(parent.GetChild(i).gameObject);
        }

        public void BuildPuzzle()
        {
            // If resetPositions destroys one of these below, Unity's overloaded equality makes the
            // reference compare equal to null, so the later null checks recreate it.
            Transform variablesObj = transform.FindChild("Variables");
            Transform blocksObj = transform.FindChild("Blocks");
            List<Transform> threadParents = new List<Transform>();

            List<GameObject> toDestroy = new List<GameObject>();
            for(int i = 0; i < transform.childCount; i++)
            {
                // Tests run in order. Children whose name contains "Column" (such as
                // BinaryColumns) are kept whole unless resetBinary is set. Containers are emptied
                // but kept unless resetPositions is set. Everything else is destroyed. For
                // example, "Thread2" with resetPositions false keeps its transform but loses its
                // lines.
                if (transform.GetChild(i).name.Contains("Column") && !resetBinary) continue;
                else if (transform.GetChild(i) == variablesObj && !resetPositions) AddChildrenToList(variablesObj, toDestroy);
                else if (transform.GetChild(i) == blocksObj && !resetPositions) AddChildrenToList(blocksObj, toDestroy);
                else if (transform.GetChild(i).name.Contains("Thread") && !resetPositions)
                {
                    threadParents.Add(transform.GetChild(i));
                    AddChildrenToList(transform.GetChild(i), toDestroy);
                }
                else toDestroy.Add(transform.GetChild(i).gameObject);
            }
            // Destroying only after the loop keeps childCount and the GetChild indices stable
            // while scanning.
            foreach (GameObject go in toDestroy) DestroyImmediate(go);

            MaterialHandler m = FindObjectOfType<MaterialHandler>();
            CodeProgram program = GetComponent<CodeProgram>();
            //Clear current data
            program.threads.Clear();
            program.blocks.Clear();
            program.variables.Clear();
            // The binary list is cleared only when the columns themselves are rebuilt, so kept
            // columns stay registered.
            if (resetBinary) program.binary.Clear();
            program.pointerOffset = pointerOffset;
            program.actIIIGraphics = actIIIGraphics;

            if (variablesObj == null)
            {
                variablesObj = new GameObject().transform;
                variablesObj.name = "Variables";
                variablesObj.parent = transform;
                // A new Variables container starts a quarter of the puzzle width right of centre.
                variablesObj.localPosition = new Vector2(puzzleWidth / 4f, 0f);
            }

            //Rebuild variables
            foreach (CodeVariableEntry variable in variables)
            {
                GameObject newVariable = (GameObject)Instantiate(Resources.Load(PREFABS_PATH + "CodeVariable"));
                newVariable.GetComponent<CodeVariable>().varName = variable.variableID;
                newVariable.GetComponent<CodeVariable>().value = variable.initialValue;
                // The display text is upper-cased, while varName keeps the entry's own case, which
                // is what FindVariableByName compares against.
                newVariable.GetComponent<TextMesh>().text = variable.variableID.ToUpper() + " = " + variable.initialValue;
                program.variables.Add(newVariable.GetComponent<CodeVariable>());
                newVariable.transform.parent = variablesObj;
                // Variables stack upward 1.5 line spacings apart: with lineSpacing 0.5, the
                // variable at index 2 sits at y 1.5.
                newVariable.transform.localPosition = new Vector2(0, 1.5f * lineSpacing * program.variables.IndexOf(newVariable.GetComponent<CodeVariable>()));
                //instantiate outline box
                GameObject outline = (GameObject)Instantiate(Resources.Load(PREFABS_PATH + "OutlineBox"));
                outline.transform.parent = newVariable.transform;
                outline.transform.position = (Vector2)newVariable.transform.position + new Vector2(newVariable.GetComponent<Renderer>().bounds.extents.x, 0f);
                // Ratio of this text's half-width to the reference. For example, extents of 4.1
                // give 2, doubling the box's width.
                float varSizeMod = newVariable.GetComponent<Renderer>().bounds.extents.x / BASE_VAR_WIDTH;
                // Scale is set before Resize so the resize works on the box at its final scale.
                outline.transform.localScale = new Vector2(10f, 10f);
                OutlineBox box = outline.GetComponent<OutlineBox>();
                box.Resize(box.boxDimensions.x * varSizeMod, box.boxDimensions.y);
            }

            // Threads are spread evenly across the width: with width 5 and two threads the step is
            // 5/3, giving thread x positions of about -0.83 and 0.83.
            float threadX = -puzzleWidth / 2f;
            float threadXOffset = puzzleWidth / (threads.Count + 1);

            //add in binary columns
            GameObject binaryParent = null;
            if (resetBinary)
            {
                binaryParent = new GameObject();
                binaryParent.name = "BinaryColumns";
                binaryParent.transform.parent = transform;
                binaryParent.transform.localPosition = Vector2.zero;
                for (int i = 0; i < 2; i++)
                {
                    GameObject newBinary = (GameObject)Instantiate(Resources.Load(PREFABS_PATH + "ThickBinaryColumn"));
                    newBinary.transform.parent = binaryParent.transform;
                    // The first thick column sits at the first thread's x plus the divider offset,
                    // and the second at 0.6 of the width. With width 5 and two threads, that gives
                    // about -1.73 and 3.
                    newBinary.transform.localPosition = new Vector2(i == 0 ? threadX + threadXOffset + DIVIDER_OFFSET.x : ((puzzleWidth * 0.6f)), 0f);
                    newBinary.GetComponent<TextMesh>().color = lineColor;
                    program.binary.Add(newBinary.GetComponent<BinaryColumn>());
                }
            }

            //rebuild threads
            for (int i = 0; i < threads.Count; i++)
            {
                GameObject thread;
                // An existing thread container is reused at its current position. A new one is
                // placed using thread 0's line count for every thread: with six lines and spacing
                // 0.5, y = 1.5 - 0.5 = 1.0.
                if (!transform.FindChild("Thread" + (i + 1)))
                {
                    thread = new GameObject();
                    thread.name = "Thread" + (i + 1);
                    thread.transform.parent = transform;
                    thread.transform.localPosition = new Vector2(threadX + threadXOffset * (i + 1), threads[0].codeLines.Count * lineSpacing / 2f - lineSpacing);
                }
                else
                {
                    thread = transform.FindChild("Thread" + (i + 1)).gameObject;
                }
                // One empty list per thread, with matching index; no CodeLine is added to it in
                // this method.
                program.threads.Add(new List<CodeLine>()); //don't save to file, just for adding text
                // If several threads are marked as the start thread, the last one wins; if none
                // is, startThreadIndex keeps its previous value.
                if (threads[i].isStartThread) program.startThreadIndex = i;

                //add divider between threads
                if (i > 0 && resetBinary)
                {
                    // Only threads after the first get a divider, so n threads get n-1. Parenting
                    // to the thread first makes DIVIDER_OFFSET relative to that thread. Moving the
                    // divider under BinaryColumns then keeps that world position.
                    GameObject newBinary = (GameObject)Instantiate(Resources.Load(PREFABS_PATH + "ThinBinaryColumn"));
                    newBinary.transform.parent = thread.transform;

                    newBinary.transform.localPosition = DIVIDER_OFFSET;
                    newBinary.transform.parent = binaryParent.transform;
                    newBinary.GetComponent<TextMesh>().color = lineColor;
                    program.binary.Add(newBinary.GetComponent<BinaryColumn>());
                }

                //add codelines and material objects (render queue is from highest to lowest)
                for (int j = 0; j < threads[i].codeLines.Count; j++)
                {
                    CodeLineEntry codeLineStuff = threads[i].codeLines[j];
                    GameObject newLine;
                    Vector2 scale = Vector2.zero;
                    // Only BlockSlot lines shift right; every other type, including Restart's
                    // hole, sits at x 0 of the thread.
                    float slotOffset = 0f;
                    switch (codeLineStuff.lineType)
                    {
                        case CodeLine.LineType.BlockSlot:
                            newLine = (GameObject)Instantiate(Resources.Load(PREFABS_PATH + "BlockSlotCodeLine" + (actIIIGraphics ? "_ActIII" : string.Empty)));
                            newLine.GetComponent<SpriteRenderer>().color = lineColor;
                            newLine.GetComponent<CodeLine>().actIIIGraphics = actIIIGraphics;
                            slotOffset = 0.333f;
                            scale = new Vector2(4f, 4f);
                            break;
                        case CodeLine.LineType.Restart:
                            // A Restart line also gets a CodeHole at the same spot, which is then
                            // moved to this object's root with its world position kept and is
                            // named after the thread and line.
                            GameObject newCodeHole = (GameObject)Instantiate(Resources.Load(PREFABS_PATH + "CodeHole"));
                            newCodeHole.transform.parent = thread.transform;
                            newCodeHole.transform.localPosition = new Vector2(slotOffset, -lineSpacing * j);
                            newCodeHole.name = "HOLE: T" + (i + 1) + " / " + codeLineStuff.lname;
                            newCodeHole.transform.parent = transform;

                            newLine = (GameObject)Instantiate(Resources.Load(PREFABS_PATH + "CodeLine" + (actIIIGraphics ? "_ActIII" : string.Empty)));
                            newLine.GetComponent<TextMesh>().color = lineColor;
                            scale = new Vector2(0.35f, 0.3f);
                            break;
                        case CodeLine.LineType.Switch:
                            newLine = (GameObject)Instantiate(Resources.Load(PREFABS_PATH + "Switch" + (actIIIGraphics ? "_ActIII" : string.Empty)));
                            newLine.GetComponent<CodeLine>().actIIIGraphics = actIIIGraphics;
                            newLine.GetComponent<CodeLine>().switchID = codeLineStuff.switchID;
                            // The sprite suffix comes from switchID: 0 gives no suffix and 3 gives
                            // "_3". These sprites load whether or not actIIIGraphics is set.
                            newLine.GetComponent<CodeLine>().offSprite = Resources.Load<Sprite>("Art/CodePuzzle/ActIII/ActIII_Switch_Off" + (codeLineStuff.switchID > 0 ? "_" + codeLineStuff.switchID.ToString() : string.Empty));
                            newLine.GetComponent<CodeLine>().onSprite = Resources.Load<Sprite>("Art/CodePuzzle/ActIII/ActIII_Switch_On" + (codeLineStuff.switchID > 0 ? "_" + codeLineStuff.switchID.ToString() : string.Empty));
                            scale = new Vector2(4f, 4f);
                            break;
                        case CodeLine.LineType.SwitchGate:
                            newLine = (GameObject)Instantiate(Resources.Load(PREFABS_PATH + "SwitchGate" + (actIIIGraphics ? "_ActIII" : string.Empty)));
                            newLine.GetComponent<CodeLine>().actIIIGraphics = actIIIGraphics;
                            newLine.GetComponent<CodeLine>().switchID = codeLineStuff.switchID;
                            newLine.GetComponent<CodeLine>().openSprite = Resources.Load<Sprite>("Art/CodePuzzle/ActIII/ActIII_SwitchGate_Open" + (codeLineStuff.switchID > 0 ? "_" + codeLineStuff.switchID.ToString() : string.Empty));
                            newLine.GetComponent<CodeLine>().closedSprite = Resources.Load<Sprite>("Art/CodePuzzle/ActIII/ActIII_SwitchGate_Closed" + (codeLineStuff.switchID > 0 ? "_" + codeLineStuff.switchID.ToString() : string.Empty));
                            scale = new Vector2(4f, 4f);
                            break;
                        default:
                            newLine = (GameObject)Instantiate(Resources.Load(PREFABS_PATH + "CodeLine" + (actIIIGraphics ? "_ActIII" : string.Empty)));
                            newLine.GetComponent<TextMesh>().color = lineColor;
                            newLine.GetComponent<CodeLine>().actIIIGraphics = actIIIGraphics;
                            scale = new Vector2(0.1f, 0.1f);
                            break;
                    }
                    newLine.transform.parent = thread.transform;
                    newLine.transform.localPosition = new Vector2(slotOffset, -lineSpacing * j);
                    newLine.transform.localScale = scale;
                    // Blocks later locate their slots with GameObject.Find on this name, so a
                    // block's slotName must match "Thread<n> / <lname>".
                    newLine.name = "Thread" + (i + 1) + " / " + codeLineStuff.lname;

                    //set slots to correct parent; it makes instantiating this easier to place the line on the thread
                    if (codeLineStuff.lineType == CodeLine.LineType.BlockSlot)
                    {
                        newLine.transform.parent = null; //temporarily remove the parent to avoid unholy scaling
                        newLine.transform.localScale = scale; //set scale (it wasn't set before)
                        newLine.transform.parent = thread.transform; //put it back in place
                    }

                    //assign code line values
                    CodeLine line = newLine.GetComponent<CodeLine>();
                    line.type = codeLineStuff.lineType;
                    // Every line gets an eventID from its codeEventParameters, whatever its type.
                    line.eventID = codeLineStuff.codeEventParameters.eventName;
                    if(actIIIGraphics && codeLineStuff.lineType == CodeLine.LineType.CodeEvent)
                    {
                        line.GetComponentInChildren<SpriteRenderer>().sprite = Resources.Load<Sprite>("Art/CodePuzzle/ActIII/ActIII_Puzzle_GoalMarker");
                        line.GetComponentInChildren<SpriteRenderer>().sortingOrder = 1;
                    }

                    //change var
                    if(!string.IsNullOrEmpty(codeLineStuff.changeVarParameters.variableName))
                    {
                        // A name that matches no variable leaves line.variable null.
                        line.variable = FindVariableByName(codeLineStuff.changeVarParameters.variableName);
                        line.variableMod = codeLineStuff.changeVarParameters.variableMod;
                        line.resetVariable = codeLineStuff.changeVarParameters.resetVariable;
                        newLine.GetComponent<TextMesh>().color = m.codeVariable;
                    }

                    //conditional
                    if(!string.IsNullOrEmpty(codeLineStuff.conditionalParameters.variableName))
                    {
                        // This runs after the change-variable step, so if both names are set, the
                        // conditional's variable and value replace the earlier ones.
                        line.variable = FindVariableByName(codeLineStuff.conditionalParameters.variableName);
                        line.variableMod = codeLineStuff.conditionalParameters.conditionValue;
                        line.conditionTrue = codeLineStuff.conditionalParameters.proceedWhenConditionMet;
                        line.conditionType = codeLineStuff.conditionalParameters.conditionType;
                    }

                    //set code line text
                    if (codeLineStuff.lineType != CodeLine.LineType.Empty && codeLineStuff.lineType != CodeLine.LineType.BlockSlot
                        && codeLineStuff.lineType != CodeLine.LineType.Restart && codeLineStuff.lineType != CodeLine.LineType.Switch && 
                        codeLineStuff.lineType != CodeLine.LineType.SwitchGate)
                    {
                        // Only text-bearing line types get text here, and a missing text shows the
                        // placeholder "<NULL>". CodeEvent lines get their text, but it is not
                        // rendered.
                        string startText = string.Empty;
                        if (string.IsNullOrEmpty(codeLineStuff.lineText))
                        {
                            startText = "<NULL>";
                        }
                        else
                        {
                            startText = codeLineStuff.lineText;
                        }
                        newLine.GetComponent<TextMesh>().text = startText;
                        if(codeLineStuff.lineType == CodeLine.LineType.CodeEvent)
                        {
                            newLine.GetComponent<Renderer>().enabled = false;
                        }
                    }
                    else if(newLine.GetComponent<TextMesh>())
                    {
                        // Other types that carry a TextMesh are blanked so no prefab text shows.
                        newLine.GetComponent<TextMesh>().text = string.Empty;
                    }
                }
            }

            //rebuild blocks
            if (blocksObj == null)
            {
                blocksObj = new GameObject().transform;
                blocksObj.name = "Blocks";
                blocksObj.parent = transform;
                blocksObj.localPosition = Vector2.zero;
            }
            // The first Teleport block is kept here, and each later Teleport is paired with it.
            // The first block's partner is overwritten each time, so with three teleports the
            // first ends up paired with the third.
            CodeBlock teleporter = null;
            for (int i = 0; i < blocks.Count; i++)
            {
                CodeBlockEntry block = blocks[i];
                GameObject newBlock = (GameObject)Instantiate(Resources.Load(PREFABS_PATH + "CodeBlock" + (actIIIGraphics ? "_ActIII" : string.Empty)));
                newBlock.name = block.bname;
                newBlock.transform.parent = blocksObj;
                newBlock.GetComponent<CodeBlock>().actIIIGraphics = actIIIGraphics;

                // A non-zero slotIndex marks the block as slotted. It is moved onto the slot only
                // if a GameObject with slotName exists in the scene.
                if (block.slotIndex != 0)
                {
                    newBlock.GetComponent<CodeBlock>().slotted = true;
                    GameObject foundSlot = GameObject.Find(block.slotName);
                    if (foundSlot)
                    {
                        foundSlot.GetComponent<CodeLine>().currentBlock = newBlock.GetComponent<CodeBlock>();
                        newBlock.transform.position = foundSlot.transform.position;
                    }
                }
                else
                {
                    // Spare blocks are scattered around spareBlocksPosition. Integer Random.Range
                    // excludes its maximum, so each offset lies between -0.50 and 0.49.
                    newBlock.transform.localPosition = spareBlocksPosition + new Vector2(Random.Range(-50,50) * .01f,Random.Range(-50,50) * .01f);
                }
                newBlock.transform.localScale = new Vector2(4f, 4f);
                newBlock.GetComponent<CodeBlock>().program = program;
                // The sprite name is the lower-cased enum name, for example LeftShift gives
                // "codeblock_leftshift".
                newBlock.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(BLOCK_SPRITE_PATH + block.blockType.ToString().ToLower());
                if (actIIIGraphics)
                {
                    newBlock.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(ACTIII_BLOCK_SPRITE_PATH + block.blockType.ToString().ToLower() + "_ActIII");
                }
                newBlock.GetComponent<CodeBlock>().type = block.blockType;

                if (block.blockType == CodeBlock.BlockType.Teleport)
                {
                    if (teleporter == null) teleporter = newBlock.GetComponent<CodeBlock>();
                    else
                    {
                        newBlock.GetComponent<CodeBlock>().teleportPartner = teleporter;
                        teleporter.teleportPartner = newBlock.GetComponent<CodeBlock>();
                    }
                }

                // Block types not listed below stay white.
                Color c = Color.white;
                switch(block.blockType)
                {
                    case CodeBlock.BlockType.Continue:
                        c = m.continueBlock;
                        break;
                    case CodeBlock.BlockType.Restart:
                        c = m.restartBlock;
                        break;
                    case CodeBlock.BlockType.LeftShift:
                    case CodeBlock.BlockType.RightShift:
                        c = m.shiftBlock;
                        break;
                    case CodeBlock.BlockType.Teleport:
                        c = m.teleportBlock;
                        break;
                    case CodeBlock.BlockType.Split:
                    case CodeBlock.BlockType.LeftSplit:
                    case CodeBlock.BlockType.RightSplit:
                        c = m.splitBlock;
                        break;
                }
                newBlock.GetComponent<SpriteRenderer>().color = c;
                program.blocks.Add(newBlock.GetComponent<CodeBlock>());
            }

            //final pointer
            GameObject pointer = (GameObject)Instantiate(Resources.Load(PREFABS_PATH + "Pointer" + (actIIIGraphics ? "_ActIII" : string.Empty)));
            pointer.transform.parent = transform;
            // The pointer is parked at world (10,10) until the program places it.
            pointer.transform.position = new Vector2(10f, 10f);
            pointer.GetComponent<SpriteRenderer>().color = lineColor;
            program.pointer = pointer.transform;

            //preserve binary columns but don't let them be de-parented
            resetPositions = false;
            resetBinary = false;
            Transform binColumnsTransform = transform.FindChild("BinaryColumns");
            GameObject returnBinColumns = binColumnsTransform != null ? binColumnsTransform.gameObject : null;
            if(returnBinColumns != null)
            {
                // Detaching and reattaching moves BinaryColumns to the end of this object's
                // children.
                returnBinColumns.transform.parent = null;
                returnBinColumns.transform.parent = transform;
            }
        }
    }
}
