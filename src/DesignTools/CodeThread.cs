/*
 * Serializable plain data describing a code puzzle: each thread holds an ordered list of line
 * entries, and each line entry carries a line type, its text and a group of parameters for each
 * kind of line. Separate entries describe blocks by type and slot, and variables by ID and
 * starting value. No methods act on this data here; the enum values come from CodeLine and
 * CodeBlock.
 */
using DesignTools;
using UnityEngine;
using System.Collections.Generic;

namespace DesignTools {
    [System.Serializable]
    public class CodeThread {

        [HideInInspector]
        public string tname;
        public bool isStartThread;
        public List<CodeLineEntry> codeLines;

    }

	[System.Serializable]
	public class CodeLineEntry {

        [HideInInspector]
        public string lname;
        [HideInInspector]
        public int threadIndex;

		public CodeLine.LineType lineType;
        public string lineText;

		public int switchID;

		//Other parameters aka super fields
        public CodeEventLine codeEventParameters = new CodeEventLine();
        public VariableLine changeVarParameters = new VariableLine();
        public ConditionalLine conditionalParameters = new ConditionalLine();
	}

    [System.Serializable]
    public class CodeBlockEntry {

        [HideInInspector]
        public string bname;
        [HideInInspector]
        public int slotIndex;
        [HideInInspector]
        public string slotName;

        public CodeBlock.BlockType blockType;
    }

    [System.Serializable]
    public class CodeVariableEntry {

        public string variableID;
        public int initialValue;
    }

    [System.Serializable]
    public class VariableLine {
        public string variableName;
        public int variableMod;
        public bool resetVariable;
    }

    [System.Serializable]
    public class ConditionalLine {
        public string variableName;
        public int conditionValue;
        public bool proceedWhenConditionMet;
        public CodeLine.ConditionType conditionType;
    }

    [System.Serializable]
    public class CodeEventLine {
        public string eventName;
    }
}
