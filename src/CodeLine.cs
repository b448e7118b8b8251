using UnityEngine;

public class CodeLine : MonoBehaviour {
    public enum LineType { Nothing, ChangeVar, BlockSlot, Conditional, CodeEvent, SuccessLock, Restart, Empty, Switch, SwitchGate }
    public enum ConditionType { Equal, NotEqual, GreaterThan, LessThan }

    public CodeProgram program;
    public LineType type;
    public bool actIIIGraphics = false;

    //Values for LineType.BlockSlot
    public CodeBlock currentBlock;

    //Variables for LineType.Conditional and LineType.ChangeVar
    public CodeVariable variable;
    /// <summary>
    /// For a ChangeVar line with resetVariable set, this becomes the variable's new value rather
    /// than an increment.
    /// </summary>
    public int variableMod; //If Conditional, then it is the check value. If ChangeVar, then it is the mod value.
    public bool resetVariable;

    //Extra Variables for LineType.Conditional
    public ConditionType conditionType;
    public bool conditionTrue;

    //Variables for LineType.CodeEvent
    public string eventID;

    //Variables for LineType.SuccessLock
    public int successIterations;

    //Variables for LineType.Switch 
    public int switchID;

    //Variables for LineType.SwitchGate 
    public bool gateOpen; //Open Gates can do stuff, but closed ones shut down your programs

    public Sprite openSprite; //If Act III, SpriteRenderer sprite will equal this sprite when gate is open
    public Sprite closedSprite; //If Act III, Sprite sprite will equal this sprite when gate is closed

    //Variables for LineType.Swtich
    public bool switchIsOn;
    public CodeLine switchGate; //Switches can turn a gate on, which then will Open the gate.

    public Sprite onSprite; //If Act III, Sprite sprite will equal this sprite when switch is on
    public Sprite offSprite; //If Act III, Sprite sprite will equal this sprite when switch is off

    //Determines wherether or not the pointer will stop at this line if it cannot process it.
    public bool lockingBlockSlot;

    void Start() {
        //If this line is a BlockSlot, set the text color to clear and initialize blinking text script
        if (type == LineType.BlockSlot && !actIIIGraphics) {
            // Alpha 0 hides the slot sprite; BlinkingText then takes over its visibility.
            GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
            BlinkingText b = gameObject.AddComponent<BlinkingText>();
            b.interval = 0.5f;
            b.onRatio = 1.5f;
            b.sound = false;
        }
        //Start switch off
        if (type == LineType.Switch) {
            // Switches always start off, which also closes their paired gate through SetSwitchOn.
            SetSwitchOn(false);
        }
        if (type == LineType.SwitchGate) {
            SetGateOpen(false);
        }
    }

    //Evaluates the condition in a Conditional line, and spits out true if the condition is met, false if it is not.
    public bool EvaluateCondition() {
        switch (conditionType) {
            case ConditionType.Equal: 
                // Only Equal honours conditionTrue, where false inverts the test; GreaterThan and
                // LessThan ignore it.
                return variable.value == variableMod && conditionTrue || variable.value != variableMod && !conditionTrue;
            case ConditionType.NotEqual: 
                return variable.value != variableMod;
            case ConditionType.GreaterThan: 
                return variable.value > variableMod;
            case ConditionType.LessThan: 
                return variable.value < variableMod;
        }
        return false;
    }

    public void SetGateOpen(bool open) {
        gateOpen = open;
        if (actIIIGraphics) {
            GetComponent<SpriteRenderer>().sprite = open ? openSprite : closedSprite;
        }
    }

    public void SetSwitchOn(bool on) {
        switchIsOn = on;
        // Requires switchGate to be set; CodeProgram.Awake pairs each Switch with the last
        // SwitchGate sharing its switchID, and an unpaired switch fails here.
        switchGate.SetGateOpen(on);
        if (actIIIGraphics) {
            GetComponent<SpriteRenderer>().sprite = on ? onSprite : offSprite;
        }
    }
}
