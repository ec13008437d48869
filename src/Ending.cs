using UnityEngine;

/// <summary>
/// AutoPilot is 0, the default for an unset field.
/// </summary>
public enum Ending {
	AutoPilot, // enemy controlled
	Sequence, // direct take over
	Flashy // the end trigger's flash
}
