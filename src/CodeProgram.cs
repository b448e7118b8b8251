using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CodeProgram : MonoBehaviour {
    public static event System.Action OnProgramRestart; //Event for the GameManager
    public static event System.Action OnProgramPause; //Event for the GameManager
    public static event System.Action OnProgramResume; //Event for the GameManager
    public static event System.Action<CodeLine> OnProgramProcessLine; //Event for the GameManager

    private const float POINTER_SCALE = 2.5f;

    [HideInInspector]
    public List<CodePointer> pointers = new List<CodePointer>();
    public bool createStartMarker = true;
    public bool actIIIGraphics = false;
    public bool overrideActIIIGraphicsForBlockPulls = false;
    public bool pointersLerpToTarget = false;

    public float executeTime = 0.5f; //How quickly does the pointers progress?
    private float timer; //The timer for the next update

    private bool initialized = false;

    public bool paused = false;

    public List<List<CodeLine>> threads = new List<List<CodeLine>>();
    public Transform pointer;
    public List<CodeVariable> variables = new List<CodeVariable>();
    public List<CodeBlock> blocks = new List<CodeBlock>();
    public List<BinaryColumn> binary = new List<BinaryColumn>();
    public float pointerOffset = -0.5f; //How offset are the pointers from the center of the thread?

    public int startThreadIndex; //What index does the starting thread start at?

    /*
     * Initialization
     */

    void Awake() {
        //Gets all the code lines in the thread folders
        int currentThread = 0;
        // Only active children whose name contains "Thread" become threads, in child order, so
        // thread index follows hierarchy order rather than the number in the name.
        for (int i = 0; i < transform.childCount; i++) {
            if (transform.GetChild(i).gameObject.activeInHierarchy && transform.GetChild(i).name.Contains("Thread")) {
                threads.Add(new List<CodeLine>());
                for (int c = 0; c < transform.GetChild(i).transform.childCount; c++) {
                    // Every child of a thread folder must carry a CodeLine; the line index equals
                    // the child index.
                    threads[currentThread].Add(transform.GetChild(i).GetChild(c).GetComponent<CodeLine>());
                    threads[currentThread][c].program = this;
                }
                currentThread++;
            }
        }

        //Set program on each block too
        foreach (CodeBlock b in blocks) {
            b.program = this;
        }

        //Search for gates for all switches
        foreach (List<CodeLine> thread in threads) {
            foreach (CodeLine codeLine in thread) {
                if (codeLine.type == CodeLine.LineType.Switch) {
                    foreach (List<CodeLine> thread2 in threads) {
                        foreach (CodeLine codeLine2 in thread2) {
                            // No break, so if several gates share a switchID the last one found
                            // wins.
                            if (codeLine2.type == CodeLine.LineType.SwitchGate && codeLine.switchID == codeLine2.switchID) {
                                codeLine.switchGate = codeLine2;
                            }
                        }
                    }
                }
            }
        }

        //Set Main Pointer
        pointers.Add(new CodePointer(pointer, false, pointersLerpToTarget));
        pointers[0].threadIndex = startThreadIndex;
        // The x comes from the child named "Thread" + (index + 1), so folder names must be
        // numbered from 1 in the same order as the threads list.
        pointers[0].Position = new Vector2(transform.FindChild("Thread" + (startThreadIndex + 1)).position.x + pointerOffset, threads[pointers[0].threadIndex][pointers[0].lineIndex].transform.position.y);
        pointers[0].pointerObject.transform.localScale = new Vector2(POINTER_SCALE, POINTER_SCALE);
        pointers[0].pointerObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Art/CodePuzzle/key_pointer");
        if (pointers[0].pointerObject.GetComponent<RedBlueEffect>()) {
            pointers[0].pointerObject.GetComponent<RedBlueEffect>().UpdateEffect();
        }

        //Set glitch graphics behind code events: Act II Graphics only
        if (!actIIIGraphics) {
            for (int t = 0; t < threads.Count; t++) {
                for (int p = 0; p < threads[t].Count; p++) {
                    if (threads[t][p].type == CodeLine.LineType.CodeEvent && !threads[t][p].GetComponent<Renderer>().enabled) {
                        GameObject hole = new GameObject();
                        SpriteRenderer holeRend = hole.AddComponent<SpriteRenderer>();
                        holeRend.sprite = Resources.Load<Sprite>("Art/CodePuzzle/key_hole");
                        // Holes take the start thread's first line colour, except the variable
                        // colour, which is swapped for white.
                        holeRend.color = threads[startThreadIndex][0].GetComponent<TextMesh>().color;
                        if (holeRend.color == MaterialHandler.instance.codeVariable) {
                            holeRend.color = Color.white;
                        }
                        hole.transform.position = new Vector2(transform.FindChild("Thread" + (t + 1)).position.x + pointerOffset, threads[t][p].transform.position.y);
                        hole.transform.localScale = new Vector2(POINTER_SCALE, POINTER_SCALE);
                        RedBlueEffect r = hole.AddComponent<RedBlueEffect>();
                        r.scaleEffect = true;
                        hole.transform.parent = transform;
                        // Shifts the event line 0.2 right to leave room for the hole drawn at the
                        // pointer column.
                        threads[t][p].transform.position = (Vector2)threads[t][p].transform.position + new Vector2(0.2f, 0);
                    }
                }
            }
        }

        //Set Start Marker
        if (createStartMarker) {
            GameObject start = new GameObject();
            SpriteRenderer startRend = start.AddComponent<SpriteRenderer>();
            if (actIIIGraphics) {
                startRend.sprite = Resources.Load<Sprite>("Art/CodePuzzle/ActIII/ActIII_Puzzle_StartMarker");
                start.transform.position = new Vector2(transform.FindChild("Thread" + (startThreadIndex + 1)).position.x + pointerOffset, threads[startThreadIndex][0].transform.position.y + 2.35f);
                start.transform.localScale = new Vector2(5.0f, 5.0f);
            }
            else {
                startRend.sprite = Resources.Load<Sprite>("Art/OS Elements/arrow_pointer");
                startRend.color = threads[startThreadIndex][0].GetComponent<TextMesh>().color;
                if (startRend.color == MaterialHandler.instance.codeVariable) {
                    startRend.color = Color.white;
                }
                start.transform.position = new Vector2(transform.FindChild("Thread" + (startThreadIndex + 1)).position.x + pointerOffset, threads[startThreadIndex][0].transform.position.y + 0.5f);
                start.transform.localScale = new Vector2(4.0f, 4.0f);
                start.transform.rotation = Quaternion.Euler(0, 0, -90); //-90
                start.AddComponent<RedBlueEffect>();
            }
            start.transform.parent = transform;
        }

        // Guards OnEnable, which can run before Awake finishes setting up threads and pointers.
        initialized = true;
    }

    //This is called when a code event, failed restart, or a restart block is triggered. No, there is no restart button!
    public void Restart(bool fireEvent) {
        Restart(pointers[0], fireEvent);
    }

    //Restart, but for a specific pointer. Fire Event just specified whether or not to call the OnProgramRestart action
    //(Useful for if you just want to do a check back to the start, when the pointers haven't actually updated yet.)
    public void Restart(CodePointer codePointer, bool fireEvent) {
        codePointer.threadIndex = startThreadIndex;
        // Set to -1 because the next step increments first, so the pointer lands on line 0.
        codePointer.lineIndex = -1;
        if (OnProgramRestart != null && fireEvent) {
            OnProgramRestart();
        }
    }

    //Calls SetPaused at the beginning of level, when all the GameObjects and scripts are disabled then re-enabled
    void OnEnable() {
        if (initialized) {
            // Reapplies effects, audio volume and column colours for the current pause state after
            // re-enable.
            SetPaused(paused);
        }
    }

    //Reset color when disabled
    void OnDisable() {
        if (Cursor.instance) {
            Cursor.instance.ResetColor();
        }
    }

    //Pause the program
    public void SetPaused(bool paused) {

        this.paused = paused;

        if (actIIIGraphics) {
            AudioController.Instance.SetLoopVolume(paused ? 0.15f : 1);
        }

        if (paused) {
            if (ScreenEffects.instance && Cursor.instance) {
                if (!actIIIGraphics || overrideActIIIGraphicsForBlockPulls) {
                    ScreenEffects.instance.Glitch(0.2f, true);
                    ScreenEffects.instance.ScreenShake(0.2f);
                    Cursor.instance.ChangeColor(Color.red);
                }
            }
            if (OnProgramPause != null) {
                OnProgramPause();
            }
        }
        else { //Unpause the program
            if (Cursor.instance) {
                Cursor.instance.ResetColor();
            }
            for (int p = 0; p < pointers.Count; p++) {
                CodePointer codePointer = pointers[p];
                // prevThreadIndex and prevLineIndex must name a valid line here; a new pointer
                // starts at 0,0.
                if (threads[codePointer.prevThreadIndex][codePointer.prevLineIndex].type == CodeLine.LineType.BlockSlot) {
                    ReProcessBlock(codePointer);
                }
            }
            if (OnProgramResume != null) {
                OnProgramResume();
            }
        }

        //Color Binary Columns
        foreach (BinaryColumn b in binary) {
            // Binary columns turn grey while paused and take the main pointer's colour while
            // running.
            b.SetColor(paused ? MaterialHandler.instance.grey : pointers[0].originalPointerColor);
        }
    }

    //Find the closest slot line (Line with type BlockSlot)
    public CodeLine GetClosestBlockSlotLine(Vector2 pos, bool closestEmpty) {
        float lowestDist = float.MaxValue;
        CodeLine closestLine = null;
        for (int t = 0; t < threads.Count; t++) { //Search through all threads...
            foreach (CodeLine codeLine in threads[t]) { //for all code lines..
                if (codeLine.type == CodeLine.LineType.BlockSlot) { //If the line is also a BlockSlot...
                    if (closestEmpty) {
                        // With closestEmpty, occupied slots are skipped; returns null when no slot
                        // qualifies.
                        if (codeLine.currentBlock != null) {
                            continue;
                        }
                    }
                    float dist = Vector2.Distance(codeLine.transform.position, pos); //Find its distance from the specified position..
                    if (dist < lowestDist) { //Is the distance the closest so far?
                        lowestDist = dist; //Update the finest distance
                        closestLine = codeLine; //Specify this block as the closest CodeLine
                    }
                }
            }
        }
        return closestLine; //Return the closest line
    }

    /*
     * Processing
     */

    void ProcessLine(CodePointer codePointer, CodeLine line) {
        if (OnProgramProcessLine != null) {
            OnProgramProcessLine(line);
        }

        // The teleport guard survives only while the pointer sits on a teleport block; any other
        // line clears it.
        if (!(line.type == CodeLine.LineType.BlockSlot && line.currentBlock != null && line.currentBlock.type == CodeBlock.BlockType.Teleport)) {
            codePointer.ignoreNextTeleport = false;
        }

        // Each line first resets the tint to the main colour, then the cases below override it.
        codePointer.pointerObject.GetComponent<SpriteRenderer>().color = pointers[0].originalPointerColor;
        switch (line.type) {
            case CodeLine.LineType.ChangeVar:
                codePointer.pointerObject.GetComponent<SpriteRenderer>().color = line.GetComponent<TextMesh>().color;
                AudioController.Instance.PlaySoundAtLimitedFrequency("var_up", 0.1f);
                line.variable.value += line.variableMod;
                if (line.resetVariable) {
                    // Applied after the add, so a reset line ends with variable value equal to
                    // variableMod whatever the add gave.
                    line.variable.value = line.variableMod;
                }
                line.variable.UpdateText();
                break;
            case CodeLine.LineType.BlockSlot:
                if (actIIIGraphics) {
                    AudioController.Instance.PlaySoundWithPitch("tingle", 0.9f, 0.5f);
                }
                else {
                    AudioController.Instance.PlaySoundAtLimitedFrequency("block_hit", 0.1f);
                }
                // Split blocks act a step later, in Update, when the pointer leaves this line;
                // here they only tint the pointer.
                if (line.currentBlock.IsSplitBlock()) {
                    codePointer.pointerObject.GetComponent<SpriteRenderer>().color = line.currentBlock.originalColor;
                }
                else {
                    ProcessBlock(codePointer, line.currentBlock);
                }
                break;
            case CodeLine.LineType.Conditional:
                codePointer.pointerObject.GetComponent<SpriteRenderer>().color = line.GetComponent<TextMesh>().color;
                if (line.EvaluateCondition()) {
                    AudioController.Instance.PlaySound("block_hit");
                }
                else {
                    Restart(codePointer, true);
                    AudioController.Instance.PlaySound("glitch");
                }
                break;
            case CodeLine.LineType.CodeEvent:
                GameManager.instance.CodeEvent(line.eventID);
                if (actIIIGraphics && !line.eventID.Contains("SecretPath")) {
                    // Disabling this component stops Update, so the program halts after an Act III
                    // success event; "SecretPath" events keep it running.
                    enabled = false;
                    codePointer.pointerObject.FindChild("Butterfly/success_particles").GetComponent<ParticleSystem>().Play();
                    AudioController.Instance.PlaySound("happymenu_3");
                }
                break;
            case CodeLine.LineType.Restart:
                Restart(codePointer, true);
                ScreenEffects.instance.Glitch(0.2f, true);
                codePointer.pointerObject.GetComponent<SpriteRenderer>().color = MaterialHandler.instance.cyan;
                break;
            case CodeLine.LineType.SwitchGate:
                // A closed gate restarts the pointer; an open one lets it pass with no further
                // effect.
                if (!line.gateOpen) {
                    Restart(codePointer, true);
                    if (!actIIIGraphics) {
                        ScreenEffects.instance.Glitch(0.2f, true);
                        codePointer.pointerObject.GetComponent<SpriteRenderer>().color = MaterialHandler.instance.cyan;
                    }
                }
                break;
        }
    }

    void ProcessSwitch(CodeLine switchLine) {
        AudioController.Instance.PlaySound("tap");
        // Switches turned on here last only for one step; Update turns every switch off at the
        // start of each step.
        switchLine.SetSwitchOn(true);
    }

    void ProcessBlock(CodePointer codePointer, CodeBlock block) {
        if (!block.IsSplitBlock()) {
            codePointer.pointerObject.GetComponent<SpriteRenderer>().color = block.originalColor;
        }
        switch (block.type) {
            case CodeBlock.BlockType.Continue:
                //Do nothing!
                break;
            case CodeBlock.BlockType.Restart:
                Restart(codePointer, true);
                break;
            case CodeBlock.BlockType.RightShift:
                if (codePointer.threadIndex < threads.Count - 1) {
                    // Shifting drops lineIndex by one, so the next increment lands on the same row
                    // in the neighbouring thread. On the edge thread the shift does nothing.
                    codePointer.lineIndex--;
                    codePointer.threadIndex++;
                }
                break;
            case CodeBlock.BlockType.LeftShift:
                if (codePointer.threadIndex > 0) {
                    codePointer.lineIndex--;
                    codePointer.threadIndex--;
                }
                break;
            case CodeBlock.BlockType.Teleport:
                if (!codePointer.ignoreNextTeleport) {
                    if (block.teleportPartner.slotted) {
                        // The destination is the slot nearest the partner block, so the partner
                        // must be close to its own slot.
                        CodeLine closestTeleportLine = GetClosestBlockSlotLine(block.teleportPartner.transform.position, false);
                        int teleThread = -1;
                        int teleLine = -1;
                        for (int i = 0; i < threads.Count; i++) {
                            if (threads[i].Contains(closestTeleportLine)) {
                                teleThread = i;
                                teleLine = threads[i].IndexOf(closestTeleportLine);
                                break;
                            }
                        }
                        codePointer.threadIndex = teleThread;
                        // One less than the target, so the next increment lands on the partner
                        // slot; ignoreNextTeleport stops it bouncing straight back.
                        codePointer.lineIndex = teleLine - 1;
                        codePointer.ignoreNextTeleport = true;
                    }
                }
                else { //Reset white color
                    // The second visit to a teleport block only clears the guard and tints white;
                    // ReProcessBlock treats white as "nothing to redo".
                    codePointer.pointerObject.GetComponent<SpriteRenderer>().color = Color.white;
                    codePointer.ignoreNextTeleport = false;
                }
                break;
            case CodeBlock.BlockType.RightSplit:
                if (codePointer.threadIndex < threads.Count - 1) {
                    SplitCursor(codePointer, 1);
                }
                break;
        }
    }

    //Is this pointer already a child of another pointer? Then create another clone....
    void SplitCursor(CodePointer codePointer, int threadDirection) {
        bool child = true;
        foreach (CodePointer p in pointers) {
            // If any pointer was on the line above, one thread to the right, on the last step, no
            // clone is made. This stops a split from re-cloning every step.
            if (p.prevLineIndex == codePointer.lineIndex - 1 && p.prevThreadIndex == codePointer.threadIndex + 1) {
                child = false;
            }
        }
        if (child) {
            //Instantiate a bunch of variables and components
            GameObject clone = Instantiate(Resources.Load("Prefabs/CodePuzzleGeneration/Pointer" + (actIIIGraphics ? "_ActIII" : string.Empty))) as GameObject;
            clone.transform.parent = transform;
            clone.transform.localScale = new Vector2(POINTER_SCALE, POINTER_SCALE);
            clone.GetComponent<SpriteRenderer>().color = pointers[0].originalPointerColor;
            var newPointer = new CodePointer(clone.transform, true, pointersLerpToTarget);
            pointers.Add(newPointer);
            // Starts two lines back on the new thread. With the increment and the follow-on step
            // it ends up level with the split's source row.
            newPointer.lineIndex = codePointer.lineIndex - 2;
            newPointer.threadIndex = codePointer.threadIndex + threadDirection;
            // Spawns at the source line, clamped at row 0, so the clone slides in from the split
            // point.
            clone.transform.position = threads[codePointer.threadIndex][Mathf.Max(codePointer.lineIndex - 1, 0)].transform.position;
            if (actIIIGraphics) {
                clone.transform.GetChild(0).GetComponent<SpriteRenderer>().color = MaterialHandler.instance.red;
                clone.GetComponentInChildren<ParticleSystem>().startColor = MaterialHandler.instance.red;
            }
            else {
                clone.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Art/CodePuzzle/key_pointer_clone");
                clone.GetComponent<RedBlueEffect>().UpdateEffect();
            }
            StartCoroutine(SplitCursorEffect(codePointer));
        }
    }

    //Cursor Swap Effect for Act III
    private IEnumerator SplitCursorEffect(CodePointer codePointer) {
        if (actIIIGraphics) {
            GameObject cloneEffect = GameObject.Find("CloneEffect");
            if (cloneEffect) {
                CodeBlock block = threads[codePointer.prevThreadIndex][codePointer.prevLineIndex].currentBlock;
                if (block) {
                    AudioController.Instance.PlaySound("glitch");
                    cloneEffect.transform.position = block.transform.position;
                    cloneEffect.GetComponent<SpriteRenderer>().enabled = true;
                    // Time.timeScale also slows WaitForSeconds, so the 0.01 s wait lasts about 0.2
                    // s of real time.
                    Time.timeScale = 0.05f;
                    yield return new WaitForSeconds(0.01f);
                    Time.timeScale = 1;
                    cloneEffect.GetComponent<SpriteRenderer>().enabled = false;
                }
            }
            else {
                yield break;
            }
        }
        else {
            yield break;
        }
    }

    //From unpausing, reprocess pulling a block (Happens when there was nothing in the way
    //during unpause)
    void ReProcessBlock(CodePointer codePointer) { 
        // A white tint marks a finished teleport or a reset, so the pulled block isn't replayed
        // for that pointer.
        if (codePointer.pointerObject.GetComponent<SpriteRenderer>().color != Color.white) {
            // Resetting the timer gives a full step after resuming before pointers move again.
            timer = 0;
            codePointer.lineIndex = codePointer.prevLineIndex;
            codePointer.threadIndex = codePointer.prevThreadIndex;
            codePointer.ignoreNextTeleport = false;
            // A pointer resumed on a slot needs a block there; the empty-slot check only unpauses
            // once every slot is filled.
            CodeBlock b = threads[codePointer.threadIndex][codePointer.lineIndex].currentBlock;
            if (b.IsSplitBlock()) {
                if (!actIIIGraphics) {
                    codePointer.pointerObject.GetComponent<SpriteRenderer>().color = MaterialHandler.instance.splitBlock;
                }
            }
            else {
                ProcessBlock(codePointer, b);
            }
        }
    }

    void Update() {

        if (PauseMenu.paused) {
            return;
        }

        if (PIDebug.SkipCommandPressed()) {
            foreach (List<CodeLine> thread in threads) { //Search through all threads...
                foreach (CodeLine codeLine in thread) { //for all code lines..
                    if (codeLine.type == CodeLine.LineType.CodeEvent) { //If the line is also a code event..
                        GameManager.instance.CodeEvent(codeLine.eventID); //fire the event!
                        // This skips the puzzle by firing every code event at once and stopping
                        // further updates.
                        enabled = false;
                    }
                }
            }
        }

        //Pause the program if the pointer is processing an empty block slot...
        bool emptyBlockSlot = false;
        for (int t = 0; t < threads.Count; t++) {
            foreach (CodeLine codeLine in threads[t]) {
                // Any empty slot anywhere pauses the whole program, not only the slot a pointer is
                // on.
                if (codeLine.type == CodeLine.LineType.BlockSlot && codeLine.currentBlock == null) {
                    emptyBlockSlot = true;
                }
                else if (codeLine.type == CodeLine.LineType.Conditional) {
                    if (codeLine.EvaluateCondition()) {
                        codeLine.GetComponent<TextMesh>().color = MaterialHandler.instance.continueBlock;
                    }
                    else {
                        codeLine.GetComponent<TextMesh>().color = MaterialHandler.instance.restartBlock;
                    }
                }
            }
        }
        // Calls SetPaused only on a change, so the pause effects and events fire once per
        // transition.
        if (paused != emptyBlockSlot) {
            SetPaused(emptyBlockSlot);
        }

        //If the program is paused, stop doing stuff!
        if (paused) {
            return;
        }

        //Increment Pointers
        timer += Time.deltaTime; //Increment timer
        //If the timer goes above the execute time, then execute code lines and reset the timer
        if (timer > executeTime + (pointers.Count - 1) * 0.05f) {
            timer = 0;
            List<CodePointer> pointersToRemove = new List<CodePointer>();

            //Randomize the binary columns
            foreach (BinaryColumn b in binary) {
                b.RandomizeText();
            }

            //Turn all switches off...
            foreach (List<CodeLine> thread in threads) { //Search through all threads...
                foreach (CodeLine codeLine in thread) { //for all code lines..
                    if (codeLine.type == CodeLine.LineType.Switch) {
                        // Switches are cleared before pointers look ahead, so a switch stays on
                        // only while a pointer is just above it.
                        codeLine.SetSwitchOn(false);
                    }
                }
            }

            //Search through pointer's next line and see if they are switch lines. If they are, turn them on!
            for (int c = 0; c < pointers.Count; c++) {
                CodePointer codePointer = pointers[c]; //Create temporary codePointer(Just for organizational purpoeses!)
                //Skip a pointer that reaches the end of a thread!
                if (codePointer.lineIndex + 1 >= threads[codePointer.threadIndex].Count) {
                    continue;
                }
                CodeLine nextCodeLine = threads[codePointer.threadIndex][codePointer.lineIndex + 1]; //Create temporary nextCodeLine (It's the next code line on from the pointer!)
                if (nextCodeLine.type == CodeLine.LineType.Switch) { //If the next code line is a switch...
                    ProcessSwitch(nextCodeLine); //Turn on the switch and the assigned gate!
                }
            }

            //Increment pointers...
            for (int c = 0; c < pointers.Count; c++) {
                CodePointer codePointer = pointers[c]; //Create temporary codePointer(Just for organizational purposes!)
                if (!codePointer.destroyAfterUpdate) { //Destroy upon completion has to wait for the next increment to destroy itself, so dont move these pointers.
                    codePointer.lineIndex++;
                    // Past the end, the pointer restarts to -1 and is bumped to 0, landing on the
                    // start thread's first line in the same step.
                    if (codePointer.lineIndex >= threads[codePointer.threadIndex].Count) { //If code pointer has reached the end of a thread...
                        Restart(codePointer, true); //Send code pointer to the start
                        codePointer.lineIndex++;
                    }
                    //There are a total of three ways to destroy a clone pointer and two ways to destroy the main pointer.
                    //1. Repeating: This is where the clone pointer has reached the main thread and the line it's on.
                    //In that case, it just goes away. mm.
                    if (codePointer.isDuplicate && codePointer.threadIndex == startThreadIndex && codePointer.lineIndex <= 0) {
                        //Destroy after update is basically a fancy-schmancy way of telling RedBlueEffect to fade away and
                        //then destroy itself on the next update. Why do this!? Because this way all pointers can move at the
                        //same time! Or, more specifically, the order of pointers are being made to move one after another, 
                        //from command block to command block, which is nice when showing player cause and effect.
                        if (codePointer.pointerObject.GetComponent<LerpPosition>()) {
                            // Sends the clone up to y = 7 as it fades out, before it is destroyed.
                            codePointer.pointerObject.GetComponent<LerpPosition>().intendedPos = new Vector2(codePointer.pointerObject.transform.position.x, 7);
                        }
                        codePointer.destroyAfterUpdate = true;
                    }
                    else {
                        codePointer.Position = new Vector2(transform.FindChild("Thread" + (codePointer.threadIndex + 1)).position.x + pointerOffset,
                                                                                        threads[codePointer.threadIndex][Mathf.Max(codePointer.lineIndex, 0)].transform.position.y);

                        //If the pointer is coming from a split block...
                        CodeLine prevLine = threads[codePointer.prevThreadIndex][codePointer.prevLineIndex];
                        // A split fires here, as the pointer leaves the split slot, with the
                        // pointer already on its next line.
                        if (prevLine.type == CodeLine.LineType.BlockSlot && prevLine.currentBlock != null
                    && prevLine.currentBlock.IsSplitBlock()) {
                            ProcessBlock(codePointer, prevLine.currentBlock);
                        }
                        // Recorded before ProcessLine so a shift, teleport or restart done there
                        // is picked up on the next step.
                        codePointer.prevLineIndex = codePointer.lineIndex;
                        codePointer.prevThreadIndex = codePointer.threadIndex;
                        ProcessLine(codePointer, threads[codePointer.threadIndex][Mathf.Max(codePointer.lineIndex, 0)]);
                    }

                }
                else {
                    //For destroying after update, we make a list of pointers to destroy and destroy them after they have been upadted!
                    pointersToRemove.Add(codePointer);
                }
            }

            //Finally remove all the pointers that need to be destroyed
            //(Again, we cant remove them beforehand as it will mess up the time execution order
            //(and also pointers cant update)
            //(If you were confused about that previous statement, too bad. The simple version is, remove duplicates
            //after I do the last things I need to do.)
            foreach (CodePointer pointerToRemove in pointersToRemove) {
                // The one second delay gives the fade time to finish; removing from the list after
                // the loop keeps the indices steady while pointers update.
                Destroy(pointerToRemove.pointerObject.gameObject, 1);
                pointers.Remove(pointerToRemove);
            }
        }
    }
}
